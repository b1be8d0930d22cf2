namespace BRADEZA.SolviMex.Protocols.Properties.WZ {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen vorzunehmen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Commands {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Commands() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BRADEZA.SolviMex.Protocols.Properties.WZ.Commands", typeof(Commands).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen unter Verwendung dieser stark typisierten Ressourcenklasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AllModules ähnelt.
        /// </summary>
        public static string AllModules {
            get {
                return ResourceManager.GetString("AllModules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die BuiltNumber ähnelt.
        /// </summary>
        public static string AllModules_BuiltNumber {
            get {
                return ResourceManager.GetString("AllModules_BuiltNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die XX – XXXX ähnelt.
        /// </summary>
        public static string AllModules_Firmware {
            get {
                return ResourceManager.GetString("AllModules_Firmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ManufacturerNumber ähnelt.
        /// </summary>
        public static string AllModules_ManufacturerNumber {
            get {
                return ResourceManager.GetString("AllModules_ManufacturerNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ModulType ähnelt.
        /// </summary>
        public static string AllModules_ModulType {
            get {
                return ResourceManager.GetString("AllModules_ModulType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ActiveDays ähnelt.
        /// </summary>
        public static string WMbus_ActiveDays {
            get {
                return ResourceManager.GetString("WMbus_ActiveDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ActiveMonth ähnelt.
        /// </summary>
        public static string WMbus_ActiveMonth {
            get {
                return ResourceManager.GetString("WMbus_ActiveMonth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die AES-Key ähnelt.
        /// </summary>
        public static string WMbus_Aes {
            get {
                return ResourceManager.GetString("WMbus_Aes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Frequency S ähnelt.
        /// </summary>
        public static string WMbus_FrequenceS {
            get {
                return ResourceManager.GetString("WMbus_FrequenceS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Frequency T ähnelt.
        /// </summary>
        public static string WMbus_FrequenceT {
            get {
                return ResourceManager.GetString("WMbus_FrequenceT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die High Frequency Transmission Power ähnelt.
        /// </summary>
        public static string WMbus_HfTransmissionPower {
            get {
                return ResourceManager.GetString("WMbus_HfTransmissionPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LogOff ähnelt.
        /// </summary>
        public static string WMbus_LogOff {
            get {
                return ResourceManager.GetString("WMbus_LogOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LogOn ähnelt.
        /// </summary>
        public static string WMbus_LogOn {
            get {
                return ResourceManager.GetString("WMbus_LogOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Operation Mode ähnelt.
        /// </summary>
        public static string WMbus_OperatinMode {
            get {
                return ResourceManager.GetString("WMbus_OperatinMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Protocol Format ähnelt.
        /// </summary>
        public static string WMbus_ProtocolFormat {
            get {
                return ResourceManager.GetString("WMbus_ProtocolFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die TransmissionIntervall ähnelt.
        /// </summary>
        public static string WMbus_TransmissionIntervall {
            get {
                return ResourceManager.GetString("WMbus_TransmissionIntervall", resourceCulture);
            }
        }
    }
}
