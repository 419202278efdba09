// Stands in for the host platform: value conversion, embedded resources and settings.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Realisable.Utils
{
    public static class Converter
    {
        public static T ConvertTo<T>(object value)
        {
            if (typeof(T).IsEnum)
                return (T)Enum.Parse(typeof(T), value.ToString(), true);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    public static class ResourceHelper
    {
        /// <summary>Opens the resource that the assembly embeds under the given name.</summary>
        public static Stream GetEmbeddedResource(string name, Assembly assembly)
        {
            Stream stream = assembly.GetManifestResourceStream(name);
            if (stream == null)
                throw new FileNotFoundException("The assembly embeds no resource named " + name + ".", name);
            return stream;
        }
    }

    /// <summary>Settings are read from environment variables.</summary>
    public static class ConfigurationUtil
    {
        public static bool HasConfigSetting(string name)
        {
            return Environment.GetEnvironmentVariable(name) != null;
        }

        public static string ConfigurationSetting(string name)
        {
            return Environment.GetEnvironmentVariable(name);
        }
    }
}
