/*
 * Binds configuration sections to option classes found by reflection. A class is bound when it is
 * concrete, implements the IAutoLoadConfigurations marker interface and carries an
 * AutoLoadConfigurations attribute naming its section. AddAutoLoadConfigurations scans the
 * assemblies loaded at the moment it is called, so types in assemblies loaded later are not picked
 * up.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using System.Reflection;

namespace net.xBei.WebApi.Configurations {
    [AttributeUsage(AttributeTargets.Class)]
    public class AutoLoadConfigurationsAttribute : Attribute {
        public AutoLoadConfigurationsAttribute(string name) => Name = name;
        public string Name { get; }
    }
    public interface IAutoLoadConfigurations {
    }
    public static class AutoLoadConfigurationsExtensions {
        /// <summary>
        /// 把已加载程序集中带 AutoLoadConfigurations 特性的配置类绑定到特性指定的配置节
        /// </summary>
        public static IServiceCollection AddAutoLoadConfigurations(this IServiceCollection services, IConfiguration configuration) {
            // The generic Configure<TOptions>(IServiceCollection, IConfiguration) overload is
            // looked up once. It is then closed over each found type, which has the same effect as
            // writing services.Configure<T>(section).
            var configure = typeof(OptionsConfigurationServiceCollectionExtensions).GetMethod(nameof(OptionsConfigurationServiceCollectionExtensions.Configure), [typeof(IServiceCollection), typeof(IConfiguration)])!;
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                         .Where(t => t.IsClass && !t.IsAbstract && typeof(IAutoLoadConfigurations).IsAssignableFrom(t))) {
                var attribute = type.GetCustomAttribute<AutoLoadConfigurationsAttribute>();
                if (attribute != null) {
                    configure.MakeGenericMethod(type).Invoke(null, [services, configuration.GetSection(attribute.Name)]);
                }
            }
            return services;
        }
    }
}
