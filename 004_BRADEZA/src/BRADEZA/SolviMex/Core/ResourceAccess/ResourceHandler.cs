using System;
using System.Globalization;
using System.Resources;

namespace BRADEZA.SolviMex.Core.ResourceAccess
{
    /// <summary>
    /// Reads the texts of a part's .resx, found by its base name in the assembly of the given type.
    /// </summary>
    public class ResourceHandler
    {
        private readonly ResourceManager manager;

        public ResourceHandler(Type type, string resourceNamespace)
            : this(type, resourceNamespace, true)
        {
        }

        public ResourceHandler(Type type, string resourceNamespace, bool ignoreCase)
            : this(type, resourceNamespace, ignoreCase, string.Empty)
        {
        }

        /// <summary>
        /// The base name is <paramref name="resourceNamespace"/>, followed by ".<paramref name="resourceName"/>"
        /// when a resource name is given (namespace "XTool.Resources" and "" read XTool.Resources.resx).
        /// </summary>
        public ResourceHandler(Type type, string resourceNamespace, bool ignoreCase, string resourceName)
        {
            string baseName = string.IsNullOrEmpty(resourceName) ? resourceNamespace : resourceNamespace + "." + resourceName;
            manager = new ResourceManager(baseName, type.Assembly) { IgnoreCase = ignoreCase };
        }

        /// <summary>
        /// The text of the key in the culture chosen by <see cref="SwitchCulture"/>.
        /// </summary>
        public string GetString(string key)
        {
            return manager.GetString(key, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Switches the texts of the whole program, this thread's and those started later, to the
        /// language of the tag ("de", "en").
        /// </summary>
        public static void SwitchCulture(string ietfTag)
        {
            var culture = CultureInfo.GetCultureInfo(ietfTag);
            CultureInfo.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}
