/*
 * Lists the UI languages that have a satellite resource assembly and switches the application
 * culture when the user picks one. The constructor makes the control its own DataContext, reads
 * the current culture from CultureManager, then scans for languages. The scan looks for a Language
 * folder beside the entry assembly and keeps each subfolder that is named by an IETF tag and holds
 * "<exe name>.resources.dll". It adds "en", sorts the list by native name and preselects the entry
 * whose two-letter language matches the current culture. A selection updates both ResourceHandler
 * and CultureManager.
 */
using Infralution.Localization.Wpf;
using BRADEZA.SolviMex.Core.ResourceAccess;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace BRADEZA.SolviMex.Controls.WPF
{
    /// <summary>
    ///     Interaktionslogik für LanguageSelector.xaml
    /// </summary>
    public partial class LanguageSelector : UserControl
    {
        public ObservableCollection<CultureInfo> CultureCollection { get; set; }
        public static readonly DependencyProperty CultureProperty = DependencyProperty.Register("CurrentCulture",
            typeof(CultureInfo), typeof(LanguageSelector),
            new UIPropertyMetadata(CultureInfo.InvariantCulture));
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register("LabelText",
            typeof(string), typeof(LanguageSelector), new PropertyMetadata(""));
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation",
            typeof(Orientation), typeof(LanguageSelector), new PropertyMetadata(Orientation.Vertical));

        public LanguageSelector()
        {
            CultureCollection = new ObservableCollection<CultureInfo>();
            InitializeComponent();
            DataContext = this;
            // Must come before the scan, because GetAvailableCultures uses CurrentCulture to
            // choose the preselected entry.
            CurrentCulture = CultureManager.UICulture;
            GetAvailableCultures();
        }

        public void GetAvailableCultures()
        {
            if (CultureCollection == null) CultureCollection = new ObservableCollection<CultureInfo>();
            CultureCollection.Clear();
            var mainDir = Assembly.GetEntryAssembly();
            var exeName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            // Strips ".vshost" so a run under the debugging host finds the same resource name:
            // "App.vshost.exe" gives "App" and then "App.resources.dll".
            var resourceFileName = Path.GetFileNameWithoutExtension(exeName).Replace(".vshost", "") + ".resources.dll";
            var mainDirString = mainDir.Location;
            // Keeps only the directory part of the assembly path, cut at its last backslash.
            mainDirString = mainDirString.Substring(0, mainDirString.LastIndexOf('\\'));
            var mainInfo = new DirectoryInfo(mainDirString);
            // With no Language folder the collection stays empty, without even the "en" entry.
            var infos = mainInfo.GetDirectories("Language").FirstOrDefault();
            if (infos != null)
            {
                // Matches folder names to culture tags; a "de-DE" folder yields the de-DE culture
                // only if it contains the resource file.
                var dirs = from c in CultureInfo.GetCultures(CultureTypes.AllCultures)
                    join d in infos.GetDirectories() on c.IetfLanguageTag equals d.Name
                    where d.GetFiles(resourceFileName).Any()
                    select c;
                // "en" is added whether or not a folder exists for it.
                CultureCollection.Add(new CultureInfo("en"));
                foreach (var c in dirs) CultureCollection.Add(c);
                // The sorted copy replaces the collection instance rather than reordering it in
                // place.
                CultureCollection = new ObservableCollection<CultureInfo>(from i in CultureCollection
                    orderby i.NativeName
                    select i);

                // Matching is by language only, so a current culture of de-AT selects a "de" or
                // "de-DE" entry. Setting SelectedItem raises SelectionChanged, which applies the
                // culture.
                if (CultureCollection.Any(x => x.TwoLetterISOLanguageName == CurrentCulture.TwoLetterISOLanguageName))
                    LanguageCombo.SelectedItem =
                        CultureCollection.Where(x => x.TwoLetterISOLanguageName == CurrentCulture.TwoLetterISOLanguageName).First();
            }
        }

        /// <summary>
        /// Applies the selected culture to both ResourceHandler and CultureManager; a null
        /// selection changes nothing.
        /// </summary>
        private void LanguageCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LanguageCombo.SelectedItem != null)
            {
                ResourceHandler.SwitchCulture(((CultureInfo)LanguageCombo.SelectedItem).IetfLanguageTag);
                CultureManager.UICulture = (CultureInfo)LanguageCombo.SelectedItem;
            }
        }

        #region DependencyProperties

        public CultureInfo CurrentCulture
        {
            get => (CultureInfo) GetValue(CultureProperty);
            set => SetValue(CultureProperty, value);
        }

        public string LabelText
        {
            get => (string) GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public Orientation Orientation
        {
            get => (Orientation) GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        #endregion
    }
}
