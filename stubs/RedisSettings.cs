// Stand-in for the outside type xBei.Redis.Extension.RedisSettings, which no registry here serves; no line reads a member of it.
namespace xBei.Redis.Extension {
    public class RedisSettings {
    }
}
