// Stand-in for the maker's framework package GALREVAN.Framework.Configuration: settings read from
// a configuration section named by a key.
using Microsoft.Extensions.Configuration;

namespace GALREVAN.Framework.Configuration
{
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// The settings bound from the section named by the key, or null where there is no such
        /// section.
        /// </summary>
        public static T? GetSetting<T>(this IConfiguration configuration, string key) where T : class
        {
            var section = configuration.GetSection(key);
            return section.Exists() ? section.Get<T>() : null;
        }
    }
}
