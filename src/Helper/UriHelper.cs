/*
 * Extension methods that read and rewrite the query part of Uri, UriBuilder, string and
 * QueryString values, with path encoding and a default-port check. The AddQuery overloads parse
 * the existing query and append pairs, so a repeated key appears twice. The SetQuery overloads go
 * through GetQuery, which decodes the query into a QueryCollection. They then replace or add keys
 * in a new collection and rebuild the query with QueryString.Create. EncodePath uses IsDefaultPort
 * to drop a port equal to its scheme's default.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

using Newtonsoft.Json;

using System.Collections;
using System.Web;

namespace net.xBei.Helper {
    public static class UriHelper {
        #region Uri - QueryString
        /// <summary>
        /// 为路径添加queryString的键值
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Uri AddQuery(this Uri uri, string key, string value) {
            // The result is a new Uri with scheme, host, path and fragment kept and only the query
            // changed. For example, ?id=1 plus key user and value "a b" yields ?id=1&user=a%20b.
            QueryString queryString = QueryString.FromUriComponent(uri);
            UriBuilder uriBuilder = new(uri) { Query = queryString.AddQuery(key, value).ToString() };
            return uriBuilder.Uri;
        }
        /// <summary>
        /// 为路径添加queryString的键值
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="dict"></param>
        /// <returns></returns>
        public static Uri AddQuery(this Uri uri, IDictionary<string, string> dict) {
            QueryString queryString = QueryString.FromUriComponent(uri);
            UriBuilder uriBuilder = new(uri) { Query = queryString.AddQuery(dict).ToString() };
            return uriBuilder.Uri;
        }
        public static UriBuilder AddQuery(this UriBuilder builder, string key, string value) {
            // This changes the builder passed in and returns it for chaining, unlike the Uri
            // overloads, which leave their input alone.
            var query = QueryString.FromUriComponent(builder.Uri).AddQuery(key, value);
            builder.Query = query.ToString();
            return builder;
        }
        public static UriBuilder AddQuery(this UriBuilder builder, IDictionary<string, string> dict) {
            builder.Query = QueryString.FromUriComponent(builder.Uri).AddQuery(dict).ToString();
            return builder;
        }
        /// <summary>
        /// 添加queryString的键值
        /// </summary>
        /// <param name="qs">queryString</param>
        /// <example qs="id=xavier" key="user" value="king">updata => id=xavier&user=king</example>
        /// <returns></returns>
        public static QueryString AddQuery(this QueryString qs, string key, string value) {
            // Appending never checks for an existing key: adding user=king to ?user=x gives
            // ?user=x&user=king.
            qs += QueryString.Create(key, value);
            return qs;
        }
        /// <summary>
        /// URI 
        /// </summary>
        /// <param name="uriStr">url 路径</param>
        /// <param name="query">添加或替换的key</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static string SetQuery(this string uriStr, IEnumerable<KeyValuePair<string, string>> query) {
            // Relative or unparsable input throws, because the later steps read the scheme and
            // query components, which only an absolute Uri exposes.
            if (!Uri.TryCreate(uriStr, UriKind.RelativeOrAbsolute, out var uri) || !uri.IsAbsoluteUri) {
                throw new ArgumentException("无效的地址", nameof(uriStr));
            }
            return uri.SetQuery(query).AbsoluteUri;
        }
        /// <summary>
        /// URI 中添加或替换多个键值对
        /// </summary>
        /// <param name="uri">url 路径</param>
        /// <param name="query">添加或替换的键值对</param>
        /// <returns></returns>
        public static Uri SetQuery(this Uri uri, IEnumerable<KeyValuePair<string, string>> query) {
            // Every key in query replaces all earlier values of that key, so ?a=1&a=2 with {a: 3}
            // becomes ?a=3. Untouched keys are decoded and re-encoded, so their escaping can
            // change.
            var qc = uri.GetQuery().SetQuery(query);
            var uriBuilder = new UriBuilder(uri) { Query = QueryString.Create(qc).ToString() };
            return uriBuilder.Uri;
        }
        /// <summary>
        /// URI 中添加或替换一个键值对
        /// </summary>
        /// <param name="uri">url 路径</param>
        /// <param name="key">添加或替换的key</param>
        /// <param name="value">添加或替换的value</param>
        /// <returns></returns>
        public static Uri SetQuery(this Uri uri, string key, string value) {
            // This is the single-pair form of the overload above, with the same replace-all-values
            // rule.
            var qc = uri.GetQuery().SetQuery(key, value);
            var uriBuilder = new UriBuilder(uri) { Query = QueryString.Create(qc).ToString() };
            return uriBuilder.Uri;
        }
        public static QueryCollection GetQuery(this Uri uri) {
            var qs = QueryString.FromUriComponent(uri);
            // The leading '?' is dropped before splitting; an empty query gives no pairs. A pair
            // without '=' gets an empty value, and all after the first '=' is the value.
            var param = (qs.Value?.StartsWith("?") ?? false ? qs.Value[1..] : qs.Value)!
                .Split("&", StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Split("=", 2));
            var paramDic = new Dictionary<string, StringValues>();
            foreach (var d in param) {
                // Key and value are unescaped only after the split, so an escaped '&' or '='
                // inside a value stays in that value. UnescapeDataString leaves '+' as '+' and
                // does not turn it into a space.
                var key = Uri.UnescapeDataString(d[0]);
                var value = d.Length > 1 ? Uri.UnescapeDataString(d[1]) : string.Empty;
                // A repeated key collects its values in order, so ?a=1&a=2&b gives a = [1, 2] and
                // b = [""]. Keys match case-sensitively.
                if (!paramDic.ContainsKey(key)) {
                    paramDic.Add(key, value);
                    continue;
                }
                paramDic[key] = StringValues.Concat(paramDic[key], value);
            }
            return new QueryCollection(paramDic);
        }

        #endregion Uri - QueryString

        #region QueryCollection extension
        /// <summary>
        /// 添加或更改 QueryCollection 值
        /// </summary>
        /// <param name="qc"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static QueryCollection SetQuery(this QueryCollection qc, string key, StringValues value) {
            // Copying into a fresh dictionary leaves the source collection unchanged. The default
            // comparer is case-sensitive, so setting ID next to id adds a second key rather than
            // replacing it.
            var dic = qc.ToDictionary(k => k.Key, k => k.Value);
            if (dic.ContainsKey(key)) {
                dic[key] = value;
            }
            else {
                dic.Add(key, value);
            }
            return new QueryCollection(dic);
        }
        /// <summary>
        /// 添加或更改 QueryCollection 值
        /// </summary>
        /// <param name="qc"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        public static QueryCollection SetQuery(this QueryCollection qc, IEnumerable<KeyValuePair<string, string>> query) {
            // Pairs apply in order and each step builds a new collection, so a key listed twice in
            // query ends with its last value.
            foreach (var kv in query)
                qc = qc.SetQuery(kv.Key, kv.Value);
            return qc;
        }
        #endregion QueryCollection extension

        #region QueryString extension
        /// <summary>
        /// Like the single-pair overload, this appends without looking for keys already present.
        /// </summary>
        public static QueryString AddQuery(this QueryString qs, IDictionary<string, string> dict) {
            qs += QueryString.Create(dict);
            return qs;
        }
        #endregion QueryString extension

        #region Encode
        public static string EncodePath(this string url) {
            // Text that cannot be parsed as an absolute address is returned unchanged.
            if (!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out var uri) || !uri.IsAbsoluteUri)
                return url;
            // LocalPath is already unescaped, so %20 in the input becomes a space before each
            // segment is re-encoded with UrlPathEncode. Splitting at '/' first keeps the
            // separators unencoded. Each '+' is then rejoined as %2b, which UrlPathEncode would
            // not produce.
            var path = ArrayHelper.JoinBy(uri.LocalPath.Split('/')
                                             .Select(pathPart => ArrayHelper.JoinBy(HttpUtility.UrlPathEncode(pathPart).Split('+'), "%2b")),
                                          '/');
            // A port of -1 tells UriBuilder to set no explicit port, so only a non-default port
            // such as 8443 on https is kept. The query and fragment come over from uri.
            var builder = new UriBuilder(uri) { Port = uri.IsDefaultPort(out _) ? -1 : uri.Port, Path = path };
            return builder.ToString();
        }
        #endregion Encode

        #region Port
        /// <summary>
        /// Only ftp, http, https and nntp are known. Any other scheme gives defaultPort -1 and
        /// false, even for ws on 80.
        /// </summary>
        public static bool IsDefaultPort(this Uri uri, out int defaultPort) {
            if (uri.Scheme == Uri.UriSchemeFtp) {
                defaultPort = 21;
                return defaultPort == uri.Port;
            }
            else if (uri.Scheme == Uri.UriSchemeHttp) {
                defaultPort = 80;
                return defaultPort == uri.Port;
            }
            else if (uri.Scheme == Uri.UriSchemeHttps) {
                defaultPort = 443;
                return defaultPort == uri.Port;
            }
            else if (uri.Scheme == Uri.UriSchemeNntp) {
                defaultPort = 119;
                return defaultPort == uri.Port;
            }
            else {
                defaultPort = -1;
                return false;
            }
        }
        #endregion Port
    }
}
