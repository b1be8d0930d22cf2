/*
 * Abstract base for device records, holding a Guid key, name, serial and order numbers, two UTC
 * timestamps and a user. The default constructor creates a new key and stamps both timestamps with
 * the current UTC time. The copy constructor and Clone copy different sets of fields, so the
 * choice between them decides whether identity and insertion time are carried over. Equality
 * compares every property except ID, and the hash code and operators use the same set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace BRADEZA.SolviMex.Core.Devices.InterfaceModel
{
    public abstract class IDeviceInformation : IEquatable<IDeviceInformation>
    {
        public IDeviceInformation()
        {
            ID = Guid.NewGuid();
            LastModified = DateTime.UtcNow;
            Inserted = DateTime.UtcNow;
        }

        /// <summary>
        /// Copies ID and Inserted, so the result stands for the same record. LastModified is not
        /// copied and keeps the default DateTime value. other must not be null.
        /// </summary>
        public IDeviceInformation(IDeviceInformation other)
        {
            User = other.User;
            Inserted = other.Inserted;
            ID = other.ID;
            Name = other.Name;
            SerialNumber = other.SerialNumber;
            OrderNumber = other.OrderNumber;
        }

        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Guid ID { get; internal set; }

        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public string OrderNumber { get; set; }
        public DateTime Inserted { get;  set; }
        public DateTime LastModified { get;  set; }
        public string User { get; set; }

        /// <summary>
        /// Copies the editable fields and LastModified onto an existing object but keeps its own ID
        /// and Inserted. Because it is virtual, derived types can extend what is copied.
        /// </summary>
        public virtual void Clone(IDeviceInformation other)
        {
            User = other.User;
            LastModified = other.LastModified;
            Name = other.Name;
            SerialNumber = other.SerialNumber;
            OrderNumber = other.OrderNumber;
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as IDeviceInformation);
        }

        /// <summary>
        /// Inserted and LastModified are part of the comparison, so the same device taken at two
        /// different modification times is not equal.
        /// </summary>
        public bool Equals(IDeviceInformation other)
        {
            return other != null &&
                   Name == other.Name &&
                   SerialNumber == other.SerialNumber &&
                   OrderNumber == other.OrderNumber &&
                   Inserted == other.Inserted &&
                   LastModified == other.LastModified &&
                   User == other.User;
        }

        public override int GetHashCode()
        {
            int hashCode = -1538861407;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SerialNumber);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(OrderNumber);
            hashCode = hashCode * -1521134295 + Inserted.GetHashCode();
            hashCode = hashCode * -1521134295 + LastModified.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(User);
            return hashCode;
        }

        public static bool operator ==(IDeviceInformation left, IDeviceInformation right)
        {
            return EqualityComparer<IDeviceInformation>.Default.Equals(left, right);
        }

        public static bool operator !=(IDeviceInformation left, IDeviceInformation right)
        {
            return !(left == right);
        }
    }
}
