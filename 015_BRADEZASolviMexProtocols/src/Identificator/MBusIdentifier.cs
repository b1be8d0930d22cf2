using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Serialization;
using BRADEZA.SolviMex.Protocols.Objects;

namespace BRADEZA.SolviMex.Protocols.Identificator
{
    /// <summary>
    /// Identifies the meter type of a telegram by the structural hash of its header and DIF/VIF
    /// sequence, and takes descriptions and value types from the stored meter descriptions
    /// (.xcml files) with the same hash.
    /// </summary>
    public partial class MBusIdentifier : IDisposable
    {
        private static readonly object lockObject = new object();

        private static readonly Dictionary<string, MBusTelegramObject> hashLookup = new Dictionary<string, MBusTelegramObject>();

        /// <summary>
        /// The description files that the last <see cref="InitiatializeHashLookupTables"/> could not read.
        /// </summary>
        public static List<string> FailedFiles { get; } = new List<string>();

        /// <summary>
        /// Reads every meter description (*.xcml) of the folder into the hash lookup; the lookup
        /// and <see cref="FailedFiles"/> start empty on each call.
        /// </summary>
        /// <param name="path">Folder of the description files.</param>
        /// <param name="includeSubdirectories">Searches the subfolders too.</param>
        public static void InitiatializeHashLookupTables(string path, bool includeSubdirectories)
        {
            lock (lockObject)
            {
                hashLookup.Clear();
                FailedFiles.Clear();
                XmlSerializer serializer = new XmlSerializer(typeof(MBusMeterDescriptor));
                foreach (string file in Directory.EnumerateFiles(path, "*.xcml", includeSubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                {
                    try
                    {
                        using (FileStream stream = File.OpenRead(file))
                        {
                            MBusMeterDescriptor descriptor = (MBusMeterDescriptor)serializer.Deserialize(stream);
                            foreach (MBusTelegramObject telegram in descriptor.Telegrams)
                            {
                                hashLookup[string.IsNullOrEmpty(telegram.TelegramHash) ? telegram.ComputeHash() : telegram.TelegramHash] = telegram;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        FailedFiles.Add(file);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the meter names and, record by record, the descriptions, value types and
        /// selections of the stored telegram with the same hash; a telegram without one stays as it is.
        /// </summary>
        public static MBusTelegramObject SyncronizeTelegram(MBusTelegramObject telegram)
        {
            MBusTelegramObject stored;
            lock (lockObject)
            {
                if (telegram == null || !hashLookup.TryGetValue(telegram.TelegramHash ?? string.Empty, out stored))
                {
                    return telegram;
                }
            }

            foreach (string name in stored.MeterTypes.Where(x => !telegram.MeterTypes.Contains(x)))
            {
                telegram.MeterTypes.Add(name);
            }

            for (int i = 0; i < telegram.DataObjects.Count && i < stored.DataObjects.Count; i++)
            {
                MBusDataObject target = telegram.DataObjects[i];
                MBusDataObject source = stored.DataObjects[i];
                target.Descriptions = source.Descriptions.Select(x => new Description { key = x.key, value = x.value }).ToList();
                target.ValueType = source.ValueType;
                target.PreSelected = source.PreSelected;
            }

            return telegram;
        }

        /// <summary>
        /// MD5 (hex) over the hash version, manufacturer, version and medium of the header and the
        /// DIF, DIFE, VIF and VIFE bytes of each record: equal for all telegrams of one meter type.
        /// </summary>
        public string ComputeMD5Hash(MBusTelegramObject telegram)
        {
            List<byte> structure = new List<byte> { (byte)telegram.TelegramHashVersion };
            MBusDataHeaderObject header = telegram.Header;
            if (header != null)
            {
                structure.AddRange(header.ManufacturerBytes ?? Array.Empty<byte>());
                structure.Add((header as MBusVariableDataHeaderObject)?.GenerationByte ?? (header as WirelessMBusHeaderObject)?.DataLinkLayer?.GenerationByte ?? 0);
                structure.Add(header.MediumByte);
            }

            foreach (MBusDataObject item in telegram.DataObjects)
            {
                structure.Add(item.RelatedDif.Value);
                structure.AddRange(item.RelatedDif.DifeValues);
                structure.Add(item.RelatedVif.Value);
                structure.AddRange(item.RelatedVif.VifeValues);
            }

            return Convert.ToHexString(MD5.HashData(structure.ToArray()));
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
