/*
 * Holds the JWT settings that the AutoLoadConfigurations attribute binds from the "JwtSettings"
 * section. TokenSecret, AutoRefresh, Redis and TokenService start empty or false, and Expires
 * defaults to 30 * 60 * 1 = 1800.
 */
using net.xBei.WebApi.Configurations;

using StackExchange.Redis;

using RedisExtension = xBei.Redis.Extension;

namespace net.xBei.Configurations {
    [AutoLoadConfigurations(CONFIGURATION_NAME)]
    public class JwtSettings : IAutoLoadConfigurations {
        public const string CONFIGURATION_NAME = "JwtSettings";
        public string? TokenSecret { get; set; } = default;
        /// <summary>
        /// 30分钟*60
        /// </summary>
        public int Expires { get; set; } = 30 * 60 * 1;
        public bool AutoRefresh { get; set; } = default;
        public RedisExtension.RedisSettings? Redis { get; set; }
        public string? TokenService { get; set; }
    }
}
