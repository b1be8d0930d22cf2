using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace BRADEZA.SolviMex.Controls.WPF.HelperClasses
{
    /// <summary>
    /// The themes of the program: resource dictionaries (.xaml) in the folder Themes beside the program.
    /// </summary>
    public static class ThemeHelper
    {
        private static ResourceDictionary currentTheme;

        /// <summary>
        /// The paths of the theme files that can be chosen.
        /// </summary>
        public static IEnumerable<string> ThemeFiles
        {
            get
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Themes");
                return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xaml") : Enumerable.Empty<string>();
            }
        }

        /// <summary>
        /// Replaces the theme of the running program by the one of the file; an empty or missing path leaves
        /// the program without a theme.
        /// </summary>
        public static void SwitchTheme(string path)
        {
            var resources = Application.Current?.Resources;
            if (resources == null)
            {
                return;
            }
            resources.MergedDictionaries.Remove(currentTheme);
            currentTheme = null;
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                currentTheme = new ResourceDictionary { Source = new Uri(Path.GetFullPath(path)) };
                resources.MergedDictionaries.Add(currentTheme);
            }
        }
    }
}
