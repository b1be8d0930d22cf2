/*
 * Holds an M-Bus meter description for XML serialization: meter names, hashes, a product family
 * and the telegram objects, written in the order Version, MeterNames, Hashes, ProductFamily,
 * Telegrams. Both constructors create empty lists, and callers fill them through the get-only
 * collection properties. XmlSerializer does the same on load by adding to the existing lists.
 * FileName builds a name from the first telegram's manufacturer and the meter names. Dispose sets
 * the lists to null, so FileName and the list properties are only usable before disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace BRADEZA.SolviMex.Protocols.Objects
{
    public class MBusMeterDescriptor : IDisposable
    {
        private bool disposed = false;

        private List<string> hashes;

        private List<string> names;

        private List<MBusTelegramObject> telegrams;

        private int version;

        #region Constructor

        public MBusMeterDescriptor()
        {
            this.names = new List<string>();
            hashes = new List<string>();
            telegrams = new List<MBusTelegramObject>();
            // The parameterless constructor, which XmlSerializer calls, starts at version 1; a
            // serialized Version element overwrites it.
            version = 1;
        }

        public MBusMeterDescriptor(int version)
        {
            this.names = new List<string>();
            hashes = new List<string>();
            telegrams = new List<MBusTelegramObject>();
            this.version = version;
        }

        #endregion Constructor

        #region Destructor

        ~MBusMeterDescriptor()
        {
            Dispose(false);
        }

        #endregion Destructor

        #region Properties

        public bool Disposed
        {
            get
            {
                return disposed;
            }
        }

        /// <summary>
        /// FileName has no setter, so XmlSerializer leaves it out of the output.
        /// </summary>
        public string FileName
        {
            get
            {
                return GenerateDefaultFilename("xcml");
            }
        }

        [XmlArray(ElementName = "Hashes", IsNullable = false, Order = 2), XmlArrayItem("Hash")]
        public List<string> Hashes
        {
            get
            {
                return hashes;
            }
        }

        [XmlElement(Order = 3)]
        public string ProductFamily
        {
            get;
            set;
        }

        [XmlArray(ElementName = "MeterNames", IsNullable = false, Order = 1), XmlArrayItem("MeterName")]
        public List<string> Names
        {
            get
            {
                return names;
            }
        }

        [XmlArray(ElementName = "Telegrams", IsNullable = false, Order = 4), XmlArrayItem("MBusTelegramObject")]
        public List<MBusTelegramObject> Telegrams
        {
            get
            {
                return telegrams;
            }
        }

        [XmlElement(Order = 0)]
        public int Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        #endregion Properties

        #region Methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The lists are set to null whether or not disposing is true. The flag keeps later calls
        /// from doing anything.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                hashes = null;
                telegrams = null;
                names = null;
                disposed = true;
            }
        }

        private string GenerateDefaultFilename(string ext = "xcml")
        {
            // A name is produced only when all three lists have entries. Hashes is required here
            // even though it adds nothing to the name; otherwise the result is null.
            if (telegrams.Count > 0 && hashes.Count > 0 && names.Count > 0)
            {
                StringBuilder builder = new StringBuilder();
                // Only the first telegram is read, and its Header is used without a null check.
                builder.Append(telegrams[0].Header.Manufacturer);
                builder.Append("_");
                // Names are joined with underscores and no trailing separator. For manufacturer
                // "M" and names ["A", "B"], the result is "M_A_B.xcml".
                for (int i = 0; i < names.Count; i++)
                {
                    builder.Append(names[i]);
                    if (i < names.Count - 1)
                    {
                        builder.Append("_");
                    }
                }
                builder.Append(".");
                builder.Append(ext);

                return builder.ToString();
            }

            return null;
        }

        #endregion Methods
    }
}
