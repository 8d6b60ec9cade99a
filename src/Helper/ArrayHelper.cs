/*
 * Joins a sequence of strings with either a string or a single-character separator, passing both
 * straight to string.Join.
 */
namespace net.xBei.Helper {
    public static class ArrayHelper {
        public static string JoinBy(IEnumerable<string> items, string separator) => string.Join(separator, items);
        public static string JoinBy(IEnumerable<string> items, char separator) => string.Join(separator, items);
    }
}
