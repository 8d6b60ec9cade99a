/*
 * Pins the behaviour of the Uri and string query helpers. AddQuery keeps existing pairs, SetQuery
 * replaces every value of a key, and GetQuery groups repeated keys. IsDefaultPort depends on the
 * scheme, EncodePath escapes path segments, and WebSocket detection needs a ws or wss scheme.
 */
using net.xBei.Helper;

using Xunit;

namespace net.xBei.Tests {
    public class UriHelperTests {
        [Fact]
        public void AddQuery_KeepsExistingPairsAndAppends() {
            var uri = new Uri("http://example.com/p?id=xavier");
            Assert.Equal("?id=xavier&user=king", uri.AddQuery("user", "king").Query);
            Assert.Equal("?id=xavier&user=king", new UriBuilder(uri).AddQuery("user", "king").Uri.Query);
            // AddQuery never replaces a pair, so adding id again yields two id pairs.
            Assert.Equal("?id=xavier&id=x", uri.AddQuery("id", "x").Query);
            var dict = new Dictionary<string, string> { ["a"] = "1", ["b"] = "2" };
            Assert.Equal("?id=xavier&a=1&b=2", uri.AddQuery(dict).Query);
            Assert.Equal("?id=xavier&a=1&b=2", new UriBuilder(uri).AddQuery(dict).Uri.Query);
        }

        [Fact]
        public void SetQuery_ReplacesKeyWholeOrAdds() {
            var uri = new Uri("http://example.com/p?a=1&a=2&b=x");
            // Both earlier a values are dropped and the single new pair takes the place of the
            // first one. A key that is absent is appended at the end.
            Assert.Equal("?a=9&b=x", uri.SetQuery("a", "9").Query);
            Assert.Equal("?a=1&a=2&b=x&c=3", uri.SetQuery("c", "3").Query);
            var pairs = new[] { KeyValuePair.Create("b", "y") };
            Assert.Equal("http://example.com/p?a=1&a=2&b=y", "http://example.com/p?a=1&a=2&b=x".SetQuery(pairs));
            // The string overload needs an absolute address, and a relative one throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => "rel/x".SetQuery(pairs));
        }

        [Fact]
        public void GetQuery_ParsesPairs() {
            // A key without '=' maps to an empty string. Only the first '=' splits a pair, so t
            // decodes to "x y=z".
            var query = new Uri("http://example.com/p?a=1&a=2&b&t=x%20y=z").GetQuery();
            Assert.Equal(new[] { "1", "2" }, query["a"].ToArray());
            Assert.Equal("", query["b"]);
            Assert.Equal("x y=z", query["t"]);
            Assert.Empty(new Uri("http://example.com/p").GetQuery());
        }

        [Fact]
        public void IsDefaultPort_ByScheme() {
            Assert.True(new Uri("http://example.com/").IsDefaultPort(out var port));
            Assert.Equal(80, port);
            // The out value is the scheme's default port, 443, even when the address uses another
            // port. A ws address gives false with -1.
            Assert.False(new Uri("https://example.com:8443/").IsDefaultPort(out port));
            Assert.Equal(443, port);
            Assert.False(new Uri("ws://example.com/").IsDefaultPort(out port));
            Assert.Equal(-1, port);
        }

        [Fact]
        public void EncodePath_EncodesSegmentsAndDropsDefaultPort() {
            Assert.Equal("http://example.com/a%20b/c%2bd?x=1", "http://example.com/a b/c+d?x=1".EncodePath());
            Assert.Equal("http://example.com:8080/a%20b", "http://example.com:8080/a b".EncodePath());
            // An explicit port equal to the scheme default is removed, while 8080 is kept. Input
            // that is not an absolute address comes back unchanged.
            Assert.Equal("http://example.com/a", "http://example.com:80/a".EncodePath());
            Assert.Equal("a b/c", "a b/c".EncodePath());
        }

        [Fact]
        public void IsWebSocketLocation_NeedsWsScheme() {
            Assert.True("ws://127.0.0.1:8080/chat".IsWebSocketLocation());
            Assert.True("wss://example.com:443".IsWebSocketLocation());
            Assert.True("wss://my-host.example.com/chat".IsWebSocketLocation());
            Assert.False("http://example.com:80".IsWebSocketLocation());
            Assert.False("".IsWebSocketLocation());
        }
    }
}
