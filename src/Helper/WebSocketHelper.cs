using net.xBei.Models.json;

using System.Net.WebSockets;
using System.Text.RegularExpressions;

namespace net.xBei.Helper {
    public static class WebSocketHelper {

        #region Location
        public static bool IsWebSocketLocation(this string location) => !string.IsNullOrWhiteSpace(location) && regLocation.IsMatch(location);
        private static readonly Regex regLocation = new("^ws{1,2}:\\/\\/[\\.a-z0-9:-]+?(:\\d{2,5})?(\\/.+)?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        #endregion Location
    }
}
