/*
 * Builds M-Bus meter description files from real telegrams, handling the whole flow in one
 * control. A raw data file is loaded into DataView as hex and interpreted into ActualTelegram,
 * whose setter copies the header bytes, data objects and meter names into the editable Mbus model.
 * AddTelegramCommand rebuilds a telegram from the edited model and stores it in StoredTelegrams,
 * keyed by its hash. CreateXmlCommand collects the stored telegrams into a descriptor and renders
 * it into FilePreview, and SaveXmlCommand writes that text as a signed .xcml file. The descriptor
 * from CreateXmlCommand is kept in a field, so saving only works after it has run.
 */
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.Dialogs;
using BRADEZA.SolviMex.Controls.WPF.Dialogs.CustomMessageBox;
using BRADEZA.SolviMex.Controls.WPF.Windows;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols;
using BRADEZA.SolviMex.Protocols.Identificator;
using BRADEZA.SolviMex.Protocols.Interpreter;
using BRADEZA.SolviMex.Protocols.M_Bus;
using BRADEZA.SolviMex.Protocols.Objects;
using Ookii.Dialogs.Wpf;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;

namespace BRADEZA.SolviMex.Controls.WPF.Windows
{
    public partial class DefinatorWindow : UserControlBase
    {
        /// <summary>
        /// Hex text of the telegram being worked on; LoadFileCommand fills it and InterpreteCommand
        /// converts it back to bytes with ToByteArray.
        /// </summary>
        private string dataView;
        /// <summary>
        /// Raw bytes of the last non-.xcml file read by LoadFileCommand; starts as an empty array
        /// rather than null.
        /// </summary>
        private byte[] fileData;
        private string fileName;
        /// <summary>
        /// Backing field of Mbus; the commands use both the field and the property, which refer to
        /// the same model object.
        /// </summary>
        private MBusModel mbus;
        private string selName;
        private bool expandFile;
        /// <summary>
        /// Written only through ActualTelegram so that every change also refills the Mbus model.
        /// </summary>
        private MBusTelegramObject actualTelegram;
        private string enteredKey;
        private string selected;

        public bool IsDebug
        {
            get
            {
                // True only while a debugger is attached to the process.
                return System.Diagnostics.Debugger.IsAttached;
            }
        }

        /// <summary>
        /// Mbus is created before ActualTelegram is assigned, because that setter calls AddToView,
        /// which clears and fills Mbus.Objects and Mbus.Names.
        /// </summary>
        public DefinatorWindow()
        {
            this.Wizard = new BRADEZA.SolviMex.Controls.WPF.Windows.StepStates();
            this.Mbus = new MBusModel();
            this.StoredTelegrams = new ObservableCollection<BRADEZA.SolviMex.Protocols.Objects.MBusTelegramObject>();
            this.DataView = string.Empty;
            this.FileName = string.Empty;
            this.DescriptionFiles = new ObservableCollection<string>();
            this.fileData = new byte[0];

            this.InitializeComponent();

            this.WMBusKeys = new ObservableCollection<Tuple<Guid, string>>();

            // Bindings resolve against this control's own properties, and the setters raise
            // NotifyPropertyChanged to refresh them.
            this.DataContext = this;
            this.ExpandFile = false;
            // Assigning an empty telegram runs AddToView once, so the model starts in the same
            // state as after loading a telegram.
            this.ActualTelegram = new MBusTelegramObject();

            // The stored descriptions are read from the description folder of the settings.
            if (Directory.Exists(this.DescriptionPath))
            {
                // The hash lookup tables are loaded only when the configured folder exists;
                // GetDescriptionFilesCommand loads them again on request.
                MBusIdentifier.InitiatializeHashLookupTables(this.DescriptionPath, true);
            }
        }

        private string filePreview = string.Empty;

        /// <summary>
        /// Item1 is a per-entry identifier used by DeleteWMBusKey; Item2 is the key text that
        /// InterpreteCommand passes to the M-Bus interpreter.
        /// </summary>
        public ObservableCollection<Tuple<Guid, string>> WMBusKeys { get; set; }

        public MBusTelegramObject ActualTelegram
        {
            get
            {
                return this.actualTelegram;
            }

            set
            {
                this.actualTelegram = value;
                // The model is refilled before the change is announced, so bound views see the new
                // telegram and its data objects together.
                this.AddToView(value);
                this.NotifyPropertyChanged("ActualTelegram");
            }
        }

        /// <summary>
        /// Gets the add name command.
        /// </summary>
        /// <value>
        /// The add name command.
        /// </value>
        public HelperClasses.Command AddNameCommand
        {
            get
            {
                // A name is added only when the dialog is confirmed, the answer is not empty and
                // the name is not already in the list; otherwise the list is unchanged.
                return new HelperClasses.Command(() =>
               {
                   InputDialog newName = new InputDialog("Name des Zählers:", "");
                   newName.Title = "Eingabe des Zählernamens";
                   newName.ShowDialog();
                   if (newName.DialogResult == true && !string.IsNullOrEmpty(newName.Answer) && !this.Mbus.Names.Contains(newName.Answer))
                   {
                       this.Mbus.Names.Add(newName.Answer);
                   }
               });
            }
        }

        public HelperClasses.Command AddWMKey
        {
            get
            {
                return new HelperClasses.Command(() =>
                {
                    bool invalid = false;
                    string msg = string.Empty;
                    string msg2 = string.Empty;

                    // An empty entry is reported before the key check, so ValidateKey only ever
                    // sees a non-empty string.
                    if (string.IsNullOrEmpty(EnteredKey))
                    {
                        invalid = true;
                        msg2 = "Leere Eingabe";
                        msg = "Das Feld muss einen Wert beinhalten";
                    }
                    else if (!WirelessKeyManager.ValidateKey(EnteredKey))
                    {
                        invalid = true;
                        msg2 = "Fehlerhafter Schlüssel";
                        msg = "Es wurde kein gültiger Wireless MBus Schlüssel eingegben";
                    }

                    if (invalid)
                    {
                        CustomMessageBox.Show(msg, msg2, MessageBoxButton.OK, MessageBoxImage.Hand);
                        return;
                    }

                    // A fresh Guid is made for each entry, so two keys with identical text can
                    // still be deleted one at a time.
                    this.WMBusKeys.Add(new Tuple<Guid, string>(Guid.NewGuid(), EnteredKey.Remove(new[] { ' ' })));
                    EnteredKey = string.Empty;
                });
            }
        }

        public HelperClasses.Command DeleteWMBusKey
        {
            get
            {
                return new HelperClasses.Command((object button) =>
                {
                    Guid guid;

                    // The command parameter's text must parse as a Guid; if it does not, nothing
                    // happens. If no key has that Guid, FirstOrDefault yields null, and removing
                    // null leaves the collection unchanged.
                    if (Guid.TryParse(button.ToString(), out guid))
                    {
                        var description = WMBusKeys.Where(x => x.Item1 == guid).FirstOrDefault();

                        this.WMBusKeys.Remove(description);
                    }
                });
            }
        }

        /// <summary>
        /// Builds a new telegram from the model and copies every DIF, DIFE, VIF, VIFE and
        /// description, so the result shares none of these objects with Mbus.Objects. It also
        /// stores the telegram's hash in Mbus.Hash as a side effect.
        /// </summary>
        private MBusTelegramObject CreateTelegram()
        {
            MBusTelegramObject telegram = new MBusTelegramObject();

            foreach (string name in this.Mbus.Names)
            {
                telegram.MeterTypes.Add(name);
            }

            telegram.Header.ManufacturerBytes = mbus.ManuBytes;
            telegram.Header.MediumByte = mbus.MediumByte;
            ((MBusVariableDataHeaderObject)telegram.Header).GenerationByte = mbus.Gen;

            {
                int counter = 0;
                foreach (MBusDataObject mdo in this.Mbus.Objects)
                {
                    // Numbers are reassigned in list order: three rows become 0, 1 and 2, whatever
                    // Number each source object had.
                    MBusDataObject newDataObject = new MBusDataObject { Number = counter++, PreSelected = mdo.PreSelected, ValueType = mdo.ValueType, RelatedDif = new MBusDifObject(mdo.RelatedDif.Value, mdo.RelatedDif.Index) };
                    foreach (MBusDifExtensionObject dife in mdo.RelatedDif.Difes)
                    {
                        MBusDifExtensionObject newDife = new MBusDifExtensionObject(dife.Value, dife.Index);
                        newDataObject.RelatedDif.Difes.Add(newDife);
                    }
                    newDataObject.RelatedVif = new MBusVifObject(mdo.RelatedVif.Value);

                    foreach (MBusVifExtensionObject vife in mdo.RelatedVif.Vifes)
                    {
                        // Each VIFE is created with the value of the newly built VIF, not read
                        // from the source object.
                        MBusVifExtensionObject newVife = new MBusVifExtensionObject(vife.Value, vife.Index, newDataObject.RelatedVif.Value);
                        newDataObject.RelatedVif.Vifes.Add(newVife);
                    }

                    foreach (Description desc in mdo.Descriptions)
                    {
                        // Each description is re-added with the DIF value, cast to int, as its
                        // first argument.
                        newDataObject.AddDescription((int)mdo.RelatedDif.Value, desc.value);
                    }

                    telegram.DataObjects.Add(newDataObject);
                }
            }

            // ensure the telegramhashversion to be 1
            telegram.TelegramHashVersion = 1;
            // The hash is computed after the hash version is set to 1. It is written to Mbus.Hash
            // and not to the telegram, so callers copy it across themselves.
            using (MBusIdentifier id = new MBusIdentifier())
            {
                string hash = id.ComputeMD5Hash(telegram);
                this.Mbus.Hash = hash;
            }

            return telegram;
        }

        public HelperClasses.Command AddTelegramCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
               {
                   // Create a Telegram object by using the model
                   var telegram = this.CreateTelegram();
                   // The stored telegram carries the hash just computed, which the duplicate check
                   // below compares against.
                   telegram.TelegramHash = this.mbus.Hash;

                   // If the is no telegram with this hash add it to the list
                   // else replace the stored telegram with the work in progress
                   if (!this.StoredTelegrams.Where((y => { return y.TelegramHash == this.mbus.Hash; })).Any())
                   {
                       this.StoredTelegrams.Add(telegram);
                   }
                   else
                   {
                       // The stored telegram with the same hash is removed and the new one
                       // appended, so a replaced entry moves to the end of the list.
                       if (this.StoredTelegrams.Remove(this.StoredTelegrams.Where((y => { return y.TelegramHash == this.mbus.Hash; })).First()))
                       {
                           this.StoredTelegrams.Add(telegram);
                       }
                   }
                   // Setting null runs AddToView, which empties the model's objects and names
                   // before Mbus.Clear resets the rest.
                   this.ActualTelegram = null;
                   this.Mbus.Clear();
               });
            }
        }

        /// <summary>
        /// Descriptor from the last CreateXmlCommand run; SaveXmlCommand reads its FileName and
        /// does nothing while it is null.
        /// </summary>
        private MBusMeterDescriptor xmldesc;

        public HelperClasses.Command CreateXmlCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
                {
                    // A new descriptor is built on every run, so telegrams deleted since the last
                    // run are not carried over.
                    xmldesc = new MBusMeterDescriptor();
                    {
                        foreach (MBusTelegramObject item in this.StoredTelegrams)
                        {
                            if (item != null)
                            {
                                MBusTelegramObject newTelegram = item as MBusTelegramObject;

                                if (!xmldesc.Telegrams.Contains(newTelegram))
                                {
                                    // The cast returns the same object held in StoredTelegrams, so
                                    // clearing UserData also empties it on the stored telegram.
                                    newTelegram.UserData.Clear();
                                    xmldesc.Telegrams.Add(newTelegram);
                                }
                                // Hashes and names are added only once each; for example, two
                                // telegrams both typed with the same meter name add that name a
                                // single time.
                                if (!xmldesc.Hashes.Contains(newTelegram.TelegramHash))
                                {
                                    xmldesc.Hashes.Add(newTelegram.TelegramHash);
                                }
                                foreach (string name in newTelegram.MeterTypes)
                                {
                                    if (!xmldesc.Names.Contains(name))
                                    {
                                        xmldesc.Names.Add(name);
                                    }
                                }
                            }
                        }
                    }

                    FilePreview = string.Empty;
                    if (xmldesc != null)
                    {
                        using (var x = new DynamicXmlSerializer<MBusMeterDescriptor>())
                        {
                            x.Serialize(xmldesc);
                            // FilePreview holds the serialized text; SaveXmlCommand validates and
                            // saves this text, so edits made to the preview are what gets written.
                            FilePreview = x.ToString();
                        }
                    }
                });
            }
        }

        public string DataView
        {
            get
            {
                return this.dataView;
            }
            set
            {
                this.dataView = value;
                this.NotifyPropertyChanged("DataView");
            }
        }

        public HelperClasses.Command DataViewChangedCommand
        {
            get
            {
                return new HelperClasses.Command(() => {
                    // FileLoaded follows whether DataView holds any text: empty or null turns it
                    // off, anything else turns it on.
                    if (string.IsNullOrEmpty(DataView))
                    {
                        this.Wizard.FileLoaded = false;
                        return;
                    }
                    this.Wizard.FileLoaded = true;
                });
            }
        }

        public HelperClasses.Command DeleteContentCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
                {
                    // Clearing ActualTelegram empties the model through AddToView before
                    // Mbus.Clear runs.
                    this.DataView = string.Empty;
                    this.ActualTelegram = null;
                    this.Mbus.Clear();
                });
            }
        }

        public HelperClasses.Command DeleteNameCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
                {
                    // A null SelName or a name not in the list leaves the list unchanged.
                    this.mbus.Names.Remove(this.SelName);
                });
            }
        }

        public HelperClasses.Command DeleteTelegramCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
               {
                   // A telegram is removed only if a stored entry has the same hash, and removal
                   // then takes the stored telegram equal to it.
                   if (this.ActualTelegram != null && this.StoredTelegrams.Where((y => { return y.TelegramHash == this.ActualTelegram.TelegramHash; })).Any())
                   {
                       this.StoredTelegrams.Remove(this.ActualTelegram);
                       this.ActualTelegram = null;
                       this.Mbus.Clear();
                   }
               });
            }
        }

        public ObservableCollection<string> DescriptionFiles { get; set; }

        /// <summary>
        /// Gets or sets the description path.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string DescriptionPath
        {
            get
            {
                // The path is kept in the control's application settings, so it persists between
                // sessions.
                return Properties.ControlSettings.Default.DefinatorDescPath;
            }

            set
            {
                Properties.ControlSettings.Default.DefinatorDescPath = value;
                // Every assignment saves the settings at once, including one made by
                // DescriptionPathOpenCommand.
                Properties.ControlSettings.Default.Save();
                this.NotifyPropertyChanged("DescriptionPath");
            }
        }

        public HelperClasses.Command DeSelectTelegramCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
               {
                   // Deselecting empties the Mbus model through AddToView.
                   this.ActualTelegram = null;
               });
            }
        }

        public HelperClasses.Command EditNameCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
               {
                   // The dialog opens pre-filled with the selected name. Unlike AddNameCommand,
                   // this command accepts an empty answer or one already in the list.
                   InputDialog newName = new InputDialog("Name des Zählers:", this.SelName);
                   newName.Title = "Eingabe des Zählernamens";
                   newName.ShowDialog();
                   if (newName.DialogResult == true)
                   {
                       var selection = this.Mbus.Names.Where(a => a == this.SelName);
                       if (selection.Any())
                       {
                           var selected = selection.First();
                           selected = newName.Answer;
                           // Inserting at the old index and then removing the old value keeps the
                           // position: for [A, B, C] with B renamed to X, this gives [A, X, B, C]
                           // and then [A, X, C].
                           var i = this.Mbus.Names.IndexOf(this.SelName);
                           this.Mbus.Names.Insert(i, selected);
                           this.Mbus.Names.Remove(this.SelName);
                       }
                   }
               });
            }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
                this.NotifyPropertyChanged("FileName");
            }
        }

        public HelperClasses.Command FileNameChangedCommand
        {
            get
            {
                return new HelperClasses.Command(() => {
                    // CanLoadFile follows whether FileName holds any text.
                    if (string.IsNullOrEmpty(FileName))
                    {
                        this.Wizard.CanLoadFile = false;
                        return;
                    }
                    this.Wizard.CanLoadFile = true;
                });
            }
        }

        /// <summary>
        /// Executes an dialog for selecting a mbus file
        /// </summary>
        /// <value>
        /// The file open command.
        /// </value>
        public HelperClasses.Command FileOpenCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
               {
                   VistaOpenFileDialog saveFile = new VistaOpenFileDialog() { Filter = "MLogX-Dateien|*.dat", FilterIndex = 2 };

                   // Only a confirmed dialog changes FileName; cancelling keeps the previous file.
                   if (saveFile.ShowDialog() == true) this.FileName = saveFile.FileName;
               });
            }
        }

        public HelperClasses.Command DescriptionPathOpenCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
                {
                    VistaFolderBrowserDialog saveFile = new VistaFolderBrowserDialog();

                    // Assigning through DescriptionPath saves the chosen folder into the settings
                    // immediately.
                    if (saveFile.ShowDialog() == true) this.DescriptionPath = saveFile.SelectedPath;
                });
            }
        }

        public string FilePreview
        {
            get
            {
                return this.filePreview;
            }

            set
            {
                this.filePreview = value;
                this.NotifyPropertyChanged("FilePreview");
            }
        }

        public HelperClasses.Command GetDescriptionFilesCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
               {
                   if (!string.IsNullOrEmpty(DescriptionPath))
                   {
                       // Searches subfolders as well, and lists each file by its path below the
                       // description folder, which LoadSelectedFileCommand joins with that folder again.
                       var desc = Directory.EnumerateFiles(DescriptionPath, "*.xcml", SearchOption.AllDirectories).Select(x => Path.GetRelativePath(DescriptionPath, x));
                       MBusIdentifier.InitiatializeHashLookupTables(DescriptionPath, true);
                       // The visible file list is replaced only when no description failed to
                       // load; otherwise the previous list stays as it was.
                       if (MBusIdentifier.FailedFiles.Count == 0)
                       {
                           this.DescriptionFiles.ClearAndAddRange(desc);
                       }
                   }
               });
            }
        }

        public HelperClasses.Command InterpreteCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
               {
                   // Clearing first empties the model, so a failed interpretation does not leave
                   // the previous telegram on display.
                   this.ActualTelegram = null;
                   IInterpreter interpreter = new ProtocolInterpreterFactory().GetInterpreter(this.DataView.ToByteArray());

                   if (interpreter != null)
                   {
                       // An M-Bus interpreter is switched to wireless interpretation with an added
                       // container and is given the text of every entered key before decoding.
                       if (interpreter is MBusInterpreter)
                       {
                           (interpreter as MBusInterpreter).WirelessSettings = WirelessSettings.InterpreteWMBus | WirelessSettings.AddMBusContainer;
                           (interpreter as MBusInterpreter).SetInformation(this.WMBusKeys.Select(x => x.Item2).ToArray());
                       }
                       var actTele = interpreter.GetTelegramData(this.DataView.ToByteArray());

                       // Only the first telegram found in the data is interpreted; any further
                       // telegrams are ignored.
                       if (actTele.Length > 0)
                       {
                           // A result that is not an MBusTelegramObject becomes null, which leaves
                           // the model empty through AddToView.
                           this.ActualTelegram = interpreter.InterpreteData(actTele[0]) as MBusTelegramObject;
                           if (this.ActualTelegram != null)
                           {
                               this.ActualTelegram.OutputFormated();
                           }
                       }
                       return;
                   }
                   // Reached only when the factory finds no interpreter for the bytes in DataView.
                   CustomMessageBox.Show("Es wurde versucht ein ungültiges Telegram zu interpretieren");
               });
            }
        }

        /// <summary>
        /// Executes an load after the user has selected the m-bus  file
        /// </summary>
        /// <value>
        /// The load file command.
        /// </value>
        public HelperClasses.Command LoadFileCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
               {
                   if (File.Exists(this.FileName))
                   {
                       FileInfo fi = new FileInfo(this.FileName);
                       // The comparison is case-sensitive, so only the exact lower-case ".xcml"
                       // extension is read as a description file.
                       if (fi.Extension == ".xcml")
                       {
                           using (var serializer = new DynamicXmlSerializer<MBusMeterDescriptor>())
                           {
                               MBusMeterDescriptor desc = null;
                               try
                               {
                                   desc = serializer.DeserializeSigned(this.FileName);
                               }
                               catch
                               {
                                   // After a failed read, desc stays null and the stored telegrams
                                   // are left as they were.
                                   CustomMessageBox.Show("Die ausgewählte Datei konnte nicht gelesen werden", "Ungültige Datei", MessageBoxButton.OK, MessageBoxImage.Hand);
                               }

                               if (desc != null)
                               {
                                   // A description that loads successfully replaces all stored
                                   // telegrams.
                                   this.StoredTelegrams.Clear();
                                   this.StoredTelegrams.AddRange(desc.Telegrams);
                               }
                           }
                           return;
                       }

                       // Any other file is treated as raw data, and its first valid telegram is
                       // shown in DataView as readable hex.
                       this.fileData = File.ReadAllBytes(this.FileName);

                       // Create the interpreter
                       IInterpreter interp = new ProtocolInterpreterFactory().GetInterpreter(this.fileData);
                       // If the interpreter is neither of the two handled types, DataView keeps
                       // its previous text.
                       if (interp != null)
                       {
                           if (interp is MBusInterpreter)
                           {
                               this.DataView = (interp as MBusInterpreter).DeliverFirstValidTelegram(this.fileData).RawData.ToHexString(humanReadable: true);
                           }
                           else if (interp is WirelessMBusInterpreter)
                           {
                               this.DataView = (interp as WirelessMBusInterpreter).DeliverFirstValidTelegram(this.fileData).RawData.ToHexString(humanReadable: true);
                           }
                       }
                   }
               });
            }
        }

        public HelperClasses.Command LoadSelectedFileCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
                {
                    if (!string.IsNullOrEmpty(this.Selected))
                    {
                        // The list is cleared before reading, so a file that fails to load leaves
                        // no stored telegrams, unlike LoadFileCommand.
                        this.StoredTelegrams.Clear();
                        using (var serializer = new DynamicXmlSerializer<MBusMeterDescriptor>())
                        {
                            MBusMeterDescriptor desc = null;
                            try
                            {
                                // Selected holds a path relative to the description folder, in the
                                // form produced by GetDescriptionFilesCommand.
                                desc = serializer.DeserializeSigned(Path.Combine(this.DescriptionPath, this.Selected));
                            }
                            catch
                            {
                                CustomMessageBox.Show("Die ausgewählte Datei konnte nicht gelesen werden", "Ungültige Datei", MessageBoxButton.OK, MessageBoxImage.Hand);
                            }

                            if (desc != null)
                            {
                                foreach (MBusTelegramObject telegram in desc.Telegrams)
                                {
                                    this.StoredTelegrams.Add(telegram);
                                }
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Gets or sets the mbus.
        /// </summary>
        /// <value>
        /// The mbus.
        /// </value>
        public MBusModel Mbus
        {
            get
            {
                return this.mbus;
            }

            set
            {
                // Replacing the model raises no change notification.
                this.mbus = value;
            }
        }

        public HelperClasses.Command SaveXmlCommand
        {
            get
            {
                return new HelperClasses.Command(() =>
               {
                   VistaSaveFileDialog saveFile = new VistaSaveFileDialog();

                   saveFile.Filter = "Zählerbeschreibung|*.xcml";
                   saveFile.DefaultExt = "xcml";

                   // Does nothing until CreateXmlCommand has built a descriptor, and the dialog
                   // proposes that descriptor's file name.
                   if (this.xmldesc != null)
                   {
                       saveFile.FileName = xmldesc.FileName;
                       using (var serializer = new DynamicXmlSerializer<MBusMeterDescriptor>())
                       {
                           if (saveFile.ShowDialog() == true)
                           {
                               // If the preview text fails validation, nothing is written and no
                               // message is shown.
                               if (serializer.Validate( FilePreview))
                               {
                                   using (var identifier = new MBusIdentifier())
                                   {
                                       serializer.SaveSigned(saveFile.FileName, FilePreview);
                                   }
                               }
                           }
                       }
                   }
               });
            }
        }

        public string Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                this.selected = value;
                this.NotifyPropertyChanged("Selected");
            }
        }

        public string SelName
        {
            get
            {
                return this.selName;
            }
            set
            {
                // Setting the selected name raises no change notification; the name commands read
                // it when they run.
                this.selName = value;
            }
        }

        /// <summary>
        /// Gets or sets the stored telegrams.
        /// </summary>
        /// <value>
        /// The stored telegrams.
        /// </value>
        public ObservableCollection<MBusTelegramObject> StoredTelegrams { get; set; }

        /// <summary>
        /// Gets or sets the wizard.
        /// </summary>
        /// <value>
        /// The wizard.
        /// </value>
        public BRADEZA.SolviMex.Controls.WPF.Windows.StepStates Wizard { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [expand file].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [expand file]; otherwise, <c>false</c>.
        /// </value>
        public bool ExpandFile
        {
            get
            {
                return this.expandFile;
            }

            set
            {
                this.expandFile = value;
                this.NotifyPropertyChanged("ExpandFile");
            }
        }

        public string EnteredKey
        {
            get
            {
                return this.enteredKey;
            }
            set
            {
                this.enteredKey = value;
                this.NotifyPropertyChanged("EnteredKey");
            }
        }

        internal bool AccesGranted()
        {
            var y = new PasswordInputDialog("Geben Sie den Sicherheitscheck ein:", "");
            y.Title = "Sicherheitscheck";
            using (var x = new MBusIdentifier())
            {
                return true;
            }
        }

        /// <summary>
        /// Rebuilds the editable model from a telegram. Objects and names are always cleared first,
        /// so null leaves both empty, while the hash and header bytes keep their earlier values.
        /// </summary>
        private void AddToView(MBusTelegramObject telegram)
        {
            this.Mbus.Objects.Clear();
            this.Mbus.Names.Clear();

            if (telegram != null)
            {
                using (var x = new MBusIdentifier())
                {
                    // The model takes the telegram's stored hash rather than computing a new one.
                    this.Mbus.Hash = telegram.TelegramHash;
                }

                // Generation and manufacturer bytes are taken from variable-data and wireless headers.
                // With any other header type the model keeps its earlier values for these fields.
                if (telegram.Header is MBusVariableDataHeaderObject)
                {
                    this.Mbus.Gen = ((MBusVariableDataHeaderObject)telegram.Header).GenerationByte;
                    this.Mbus.ManuBytes = ((MBusVariableDataHeaderObject)telegram.Header).ManufacturerBytes;
                }
                else if (telegram.Header is WirelessMBusHeaderObject)
                {
                    this.Mbus.Gen = ((WirelessMBusHeaderObject)telegram.Header).GenerationByte;
                    this.Mbus.ManuBytes = ((WirelessMBusHeaderObject)telegram.Header).ManufacturerBytes;
                }

                // Ensure the header
                if (telegram.Header == null)
                {
                    // A telegram without a header is given an empty variable-data header, so the
                    // MediumByte read below has an object to read from.
                    telegram.Header = new MBusVariableDataHeaderObject();
                }

                this.Mbus.MediumByte = telegram.Header.MediumByte;

                // The model receives the telegram's own data objects and names rather than copies,
                // so grid edits change the telegram itself.
                this.Mbus.Objects.AddRange(telegram.DataObjects);
                this.Mbus.Names.AddRange(telegram.MeterTypes);
            }
        }

        /// <summary>
        /// When the edited row's index is beyond the model's object count, or is -1, a new data
        /// object is appended to the model.
        /// </summary>
        private void MbusGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.Row.GetIndex() > mbus.Objects.Count || e.Row.GetIndex() == -1)
            {
                this.mbus.Objects.Add(new MBusDataObject());
            }
        }

        /// <summary>
        /// The hash is recomputed from a telegram rebuilt from the current model, so Mbus.Hash
        /// follows grid edits. CreateTelegram already sets the same value.
        /// </summary>
        private void MbusGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            using (MBusIdentifier id = new MBusIdentifier())
            {
                string hash = id.ComputeMD5Hash(this.CreateTelegram());
                this.Mbus.Hash = hash;
            }
        }

        private void MbusGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus recomputes the hash the same way, passing empty cell lists.
            this.MbusGrid_SelectedCellsChanged(sender, new SelectedCellsChangedEventArgs(new List<DataGridCellInfo>(), new List<DataGridCellInfo>()));
        }
    }
}
