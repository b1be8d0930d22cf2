/*
 * Holds the connection inputs for a device. Address, MBusCom, ConsoleCom and RootPw live in
 * ML4CSettings.Default and save it on every set, so the last values survive a restart. NewRootPw
 * and ExtPw live only in this object.
 */
namespace Ml4c.Model
{
	using System.Runtime.Serialization;
	using BRADEZA.SolviMex.Core.Classes;
	using global::Ml4c.Properties;

	public class DeviceConnection: ModelBase
	{
		/// <summary>
		/// Writing these public fields directly skips the change notification their properties
		/// raise.
		/// </summary>
		public string newRootPw;
		public string extPw;
		public DeviceConnection()
		{
			// Reassigning the stored value to itself leaves it unchanged but saves the settings
			// and raises a notification.
			RootPw = ML4CSettings.Default.LastRootPw;
		}

		/// <summary>
		/// variable über input, sonst letzte Einstellung speichern
		/// </summary>
		[IgnoreDataMember]
		public string Address
		{
			get { return ML4CSettings.Default.IpAdress; }
			set
			{
				ML4CSettings.Default.IpAdress = value; ML4CSettings.Default.Save();
				this.NotifyPropertyChanged("Address");
			}
		}

		/// <summary>
		/// speichert Port für MBUS-Builder
		/// </summary>
		[IgnoreDataMember]
		public string MBusCom
		{
			get { return ML4CSettings.Default.LastMBusCom; }
			set
			{
				// Null or empty input is ignored, so the last saved port stays in place.
				if (!string.IsNullOrEmpty(value))
				{
					ML4CSettings.Default.LastMBusCom = value; ML4CSettings.Default.Save();
					this.NotifyPropertyChanged("MBusCom");
				}
			}
		}

		/// <summary>
		/// speichert Port für Console-Builder
		/// </summary>
		[IgnoreDataMember]
		public string ConsoleCom
		{
			get { return ML4CSettings.Default.LastConsoleCom; }
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					ML4CSettings.Default.LastConsoleCom = value; ML4CSettings.Default.Save();
					this.NotifyPropertyChanged("ConsoleCom");
				}
			}
		}

		public string RootPw
		{
			get { return ML4CSettings.Default.LastRootPw; }
			set
			{
				ML4CSettings.Default.LastRootPw = value;
				ML4CSettings.Default.Save();
				this.NotifyPropertyChanged("RootPw");
			}
		}

		[IgnoreDataMember]
		public string NewRootPw
		{
			get { return newRootPw; }
			set
			{
				this.newRootPw = value;
				this.NotifyPropertyChanged("NewRootPw");
			}
		}

		public string ExtPw
		{
			get { return extPw; }
			set
			{
				this.extPw = value;
				this.NotifyPropertyChanged("ExtPw");
			}
		}
	}
}
