using System.Reflection;
using System.Runtime.CompilerServices;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// The assembly information of the library (a plug-in) whose code asks, unlike
    /// <see cref="ApplicationAssemblyInformtion"/>, which describes the program.
    /// </summary>
    public static class LibraryAssemblyInformation
    {
        public static string LibraryAssemblyProduct
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Assembly.GetCallingAssembly().GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? string.Empty; }
        }

        public static string LibraryAssemblyTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Assembly library = Assembly.GetCallingAssembly();
                var title = library.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
                return string.IsNullOrEmpty(title) ? library.GetName().Name : title;
            }
        }
    }
}
