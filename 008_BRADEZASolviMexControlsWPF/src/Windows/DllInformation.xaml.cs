/*
 * Lists the DLLs in the plugins folder with their file version and assembly attributes, and marks
 * each one as usable or not according to the registered plugin metadata. The view model's
 * constructor collects the file paths. LoadData then fills PluginMetaDataCollection through
 * PluginLoader before reading any file, because GetDllInfo looks up each file's plugin in that
 * collection by product name. The window uses the view model as its data context. The Test command
 * flips Usable on the current Dll and copies the new value onto the matching plugin's metadata.
 */
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Core.Attributes;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.PluginSystem;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;

namespace BRADEZA.SolviMex.Controls.WPF.Windows
{
    /// <summary>
    /// Interaction logic for DllInformation.xaml
    /// </summary>
    public partial class DllInformation : Window
    {
        public DllInformation()
        {
            InitializeComponent();
            DataContext = new DllInformationVm();

            // WPF formats bound numbers and dates in en-US unless Language is set, so this makes
            // the window follow the user's culture.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
        }
    }
    public class DllInformationVm : ViewModelBase
    {
        List<string> files;
        ObservableCollection<DllInformationObject> dlls;
        DllInformationObject dll;
        public DllInformationVm()
        {
            Dll = new DllInformationObject();
            files = new List<string>();
            dlls = new ObservableCollection<DllInformationObject>();
            PluginMetaDataCollection = new ObservableCollection<Lazy<IDevicePluginContract, IPluginMetadata>>();
            // The folder is "plugins" beside the entry assembly, where PluginLoader loads from; if
            // it does not exist, GetFiles throws and the view model is not built.
            var dir = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "plugins"));
            // Only files directly in the folder are read, not subfolders, and each is kept as a
            // full path for the loaders below.
            files = dir.GetFiles("*.dll", SearchOption.TopDirectoryOnly).Select(x => x.FullName).ToList();
            LoadData();
        }

        void LoadData()
        {
            // Must run before GetDllInfo, since the Usable lookup there would otherwise find no
            // plugins.
            LoadRegistered();
            GetDllInfo(files);

        }
        public ObservableCollection<Lazy<IDevicePluginContract, IPluginMetadata>> PluginMetaDataCollection { get; set; }
        public void LoadRegistered()
        {
            using (var pl = new PluginLoader())
            {
                // Each entry is a Lazy kept after the loader is disposed; reading .Value later
                // creates the plugin object on first access.
                foreach (var plugin in pl.GetPlugins<IDevicePluginContract>())
                {
                    PluginMetaDataCollection.Add(plugin);
                }

            }
        }
        public ObservableCollection<DllInformationObject> Dlls { get => dlls; set => dlls = value; }
        public void GetDllInfo(IEnumerable<string> files)
        {

            foreach (var file in files)
            {
                var tmp = new DllInformationObject();
                try
                {
                    // The version fields come from the file's Win32 version resource, while the
                    // attributes below come from the loaded assembly. A file that is not a .NET
                    // assembly makes LoadFile throw and is dropped by the catch.
                    var myVersion = FileVersionInfo.GetVersionInfo(file);
                    var assembly = System.Reflection.Assembly.LoadFile(file);
                    tmp.Version = myVersion.ProductVersion;
                    tmp.Copyright = myVersion.LegalCopyright;
                    tmp.Description = myVersion.FileDescription;
                    // The parts are split from the product version, so a product version of 2.1.3
                    // gives major 2, minor 1 and build 3.
                    tmp.VersionMajor = myVersion.ProductMajorPart;
                    tmp.VersionMinor = myVersion.ProductMinorPart;
                    tmp.VersionBuild = myVersion.ProductBuildPart;

                    // Each attribute is optional; a missing one leaves the constructor's empty
                    // string in place.
                    var attribut = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                    if (attribut.Length > 0)
                    {
                        tmp.ProductName = ((AssemblyProductAttribute)attribut[0]).Product;
                    }
                    attribut = assembly.GetCustomAttributes(typeof(GuidAttribute), false);
                    if (attribut.Length > 0)
                    {
                        tmp.ProductId = ((GuidAttribute)attribut[0]).Value;
                    }
                    attribut = assembly.GetCustomAttributes(typeof(AssemblyContactAttribute), false);
                    if (attribut.Length > 0)
                    {
                        tmp.Website = ((AssemblyContactAttribute)attribut[0]).Website;
                    }
                    // Matching is by AssemblyProduct name against the plugin's DllName. A DLL
                    // without that attribute has an empty ProductName, so it only matches a plugin
                    // whose DllName is empty. If several plugins match, the first one is used.
                    var pluginMetaData = PluginMetaDataCollection.Where(x => x.Value.DllName == tmp.ProductName);
                    Console.WriteLine(pluginMetaData.Count());
                    if (pluginMetaData.Any())
                    {
                        tmp.Usable = pluginMetaData.First().Value.Usable;




                    }
                }
                catch
                {
                    // Any failure while reading a file leaves that file out of the list entirely
                    // rather than showing partial data.
                    continue;

                }
                dlls.Add(tmp);
            }
            // Sorting uses the default string comparer, so entries with an empty ProductName come
            // first.
            dlls = new ObservableCollection<DllInformationObject>(dlls.OrderBy(i => i.ProductName));
        }

        public override bool ModelHasError()
        {
            return false;
        }

        /// <summary>
        /// The constructor puts a blank object here, so Test never sees null before another Dll is
        /// assigned.
        /// </summary>
        public DllInformationObject Dll
        {
            get => dll; set
            {
                dll = value;

                NotifyPropertyChanged(nameof(Dll));

            }
        }

        /// <summary>
        /// A new Command is built on every read of this property.
        /// </summary>
        public Command Test => new Command((() =>
        {
            // The Usable setter raises PropertyChanged, so a bound view updates right away.
            Dll.Usable = !Dll.Usable;

            var pluginMetaData = PluginMetaDataCollection.Where(x => x.Value.DllName == Dll.ProductName);
            Console.WriteLine(pluginMetaData.Count());
            if (pluginMetaData.Any())
            {
                // Only the first matching plugin gets the new value, which is the same one
                // GetDllInfo reads from.
                pluginMetaData.First().Value.Usable = Dll.Usable;




            }


        }), true);
    }
    /// <summary>
    /// Plain data holder that raises change notification only for Usable. Strings start empty so the grid shows blanks,
    /// but Description is not initialised and stays null until set.
    /// </summary>
    public class DllInformationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public DllInformationObject()
        {
            Version = string.Empty;
            ProductName = string.Empty;
            Copyright = string.Empty;
            CompanyName = string.Empty;
            Fon = string.Empty;

            Email = string.Empty;
            website = string.Empty;
            productId = string.Empty;
            versionMajor = 0;
            versionMinor = 0;
            versionBuild = 0;
            usable = false;
        }
        bool usable;
        string version;
        string productName;
        string copyright;
        string companyName;
        string fon;

        string email;
        string description;
        string website;

        public string Version
        {
            get => version; set
            {
                version = value;
            }
        }
        public string ProductName
        {
            get => productName; set
            {
                productName = value;
            }
        }
        public string Copyright
        {
            get => copyright; set
            {
                copyright = value;
            }
        }
        public string CompanyName
        {
            get => companyName; set
            {
                companyName = value;
            }
        }
        public string Fon
        {
            get => fon; set
            {
                fon = value;
            }
        }


        public string Email
        {
            get => email; set
            {
                email = value;
            }
        }
        public string Website
        {
            get => website; set
            {
                website = value;
            }
        }

        string productId;
        public string ProductId
        {
            get => productId; set
            {
                productId = value;
            }
        }


        int versionMajor;
        int versionMinor;
        int versionBuild;


        public int VersionMinor { get => versionMinor; set => versionMinor = value; }
        public int VersionMajor { get => versionMajor; set => versionMajor = value; }
        public int VersionBuild { get => versionBuild; set => versionBuild = value; }
        public string Description { get => description; set => description = value; }
        public bool Usable { get => usable; set { usable = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Usable))); } }
    }
}
