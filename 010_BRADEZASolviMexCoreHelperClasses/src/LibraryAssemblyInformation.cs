/*
 * Reads the product and title attributes of whichever assembly calls these getters, falling back
 * to empty text or to the assembly's simple name.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

namespace BRADEZA.SolviMex.Core.HelperClasses
{
    /// <summary>
    /// The assembly information of the library that asks (a plug-in), not of the program.
    /// </summary>
    public static class LibraryAssemblyInformation
    {
        public static string LibraryAssemblyProduct
        {
            // NoInlining keeps this getter as its own stack frame, so GetCallingAssembly reports
            // the caller's assembly rather than one further up.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Assembly.GetCallingAssembly().GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? string.Empty; }
        }

        public static string LibraryAssemblyTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Assembly library = Assembly.GetCallingAssembly();
                string title = library.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
                return string.IsNullOrEmpty(title) ? library.GetName().Name : title;
            }
        }
    }
}
