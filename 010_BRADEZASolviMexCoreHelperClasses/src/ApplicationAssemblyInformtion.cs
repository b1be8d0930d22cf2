using System.Linq;
using System.Reflection;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// The assembly information of the program that runs (the entry assembly), also when a plug-in asks.
    /// </summary>
    public static class ApplicationAssemblyInformtion
    {
        private static Assembly Application
        {
            get { return Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly(); }
        }

        public static string AssemblyTitle
        {
            get
            {
                var title = Application.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
                return string.IsNullOrEmpty(title) ? Application.GetName().Name : title;
            }
        }

        public static string AssemblyProduct
        {
            get { return Application.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? string.Empty; }
        }

        public static string AssemblyCopyright
        {
            get { return Application.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? string.Empty; }
        }

        public static string AssemblyTrademark
        {
            get { return Application.GetCustomAttribute<AssemblyTrademarkAttribute>()?.Trademark ?? string.Empty; }
        }

        /// <summary>
        /// The web site of the core's <c>AssemblyContactAttribute</c> (read by name: that part builds on this one).
        /// </summary>
        public static string AssemblyWebsite
        {
            get
            {
                var contact = Application.GetCustomAttributesData()
                    .FirstOrDefault(a => a.AttributeType.FullName == "BRADEZA.SolviMex.Core.Attributes.AssemblyContactAttribute");
                return contact?.ConstructorArguments[0].Value as string ?? string.Empty;
            }
        }

        /// <summary>
        /// The file version, or the assembly version when none is set.
        /// </summary>
        public static string ApplicationFileVersion
        {
            get
            {
                return Application.GetCustomAttribute<AssemblyFileVersionAttribute>()?.Version
                    ?? Application.GetName().Version?.ToString() ?? string.Empty;
            }
        }
    }
}
