using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Hosting;
using Newtonsoft.Json.Linq;

namespace JalneTia
{
    public static class MauiAppBuilderExtensions
    {
        /// <summary>
        /// Adds the settings of an appsettings.json embedded in the assembly to the builder's
        /// configuration, nested keys joined with ':' (e.g. "Exception:Client"). Without the file
        /// the configuration is left as it is.
        /// </summary>
        public static MauiAppBuilder SetConfiguration(this MauiAppBuilder builder, Assembly assembly)
        {
            var resourceName = assembly.GetManifestResourceNames()
                .FirstOrDefault(name => name.EndsWith("appsettings.json", StringComparison.OrdinalIgnoreCase));
            if (resourceName is null)
            {
                return builder;
            }

            using var reader = new StreamReader(assembly.GetManifestResourceStream(resourceName)!);
            var settings = JObject.Parse(reader.ReadToEnd())
                .Descendants()
                .OfType<JValue>()
                .ToDictionary(value => value.Path.Replace('.', ':').Replace("[", ":").Replace("]", ""), value => value.ToString());
            builder.Configuration.AddInMemoryCollection(settings);

            return builder;
        }
    }
}
