/*
 * Holds the identity data for a device being set up. SerialAutoSet selects where SerialNumber
 * lives: when on, it is the persisted NextSerial counter; when off, a local field. The FTP
 * credentials and SekAddress are persisted in ML4CSettings on each set. BuildYear starts at the
 * current year.
 */
namespace Ml4c.Model
{
	using System;
	using System.Runtime.Serialization;
	using BRADEZA.SolviMex.Core.Classes;
	using global::Ml4c.Properties;

	public class DeviceParameter: ModelBase
	{
		private string serial;
		private int buildYear;
		public DeviceParameter()
		{
			BuildYear = DateTime.Now.Year;
			// Reassigning the stored value saves the settings and raises a notification without
			// changing the value.
			SekAddress = ML4CSettings.Default.LastSekAdress;
		}

		public string SerialNumber
		{
			get
			{
				if (SerialAutoSet)
					return ML4CSettings.Default.NextSerial.ToString();
				else
					return serial;
			}
			set
			{
				// Only numeric input in auto mode updates the counter; anything else goes to the
				// local field. With auto on, "1234" sets NextSerial to 1234 and the getter returns
				// "1234". "A12" is stored locally but stays hidden until auto mode is switched
				// off.
				if (int.TryParse(value, out int serialNumber) && SerialAutoSet)
				{
					ML4CSettings.Default.NextSerial = serialNumber; ML4CSettings.Default.Save();
				}
				else
				{
					serial = value;
				}
				this.NotifyPropertyChanged("SerialNumber");
			}
		}

		[IgnoreDataMember]
		public bool SerialAutoSet
		{
			get { return ML4CSettings.Default.AutoSerial; }
			set { ML4CSettings.Default.AutoSerial = value; ML4CSettings.Default.Save();
				this.NotifyPropertyChanged("SerialAutoSet"); }
		}

		public string InternFtpName
		{
			// The FTP name is read-only here and comes straight from the settings.
			get { return ML4CSettings.Default.internFtpName; }
		}

		public string InternFtpPw
		{
			get { return ML4CSettings.Default.InternFtpPw; }
			set
			{ ML4CSettings.Default.InternFtpPw = value; ML4CSettings.Default.Save();
				this.NotifyPropertyChanged("InternFtpPw");
			}
		}

		public string CloudFtpName
		{
			get { return ML4CSettings.Default.LastCloudFtpUser; }
			set
			{ 
				ML4CSettings.Default.LastCloudFtpUser = value; ML4CSettings.Default.Save(); 
				this.NotifyPropertyChanged("CloudFtpName");
			}
		}
		public string CloudFtpPw
		{
			get { return ML4CSettings.Default.LastFtpPw; }
			set
			{
				ML4CSettings.Default.LastFtpPw = value; ML4CSettings.Default.Save();
				this.NotifyPropertyChanged("CloudFtpPw");
			}
		}

		[IgnoreDataMember]
		public int SekAddress
		{
			get { return ML4CSettings.Default.LastSekAdress; }
			set
			{
				ML4CSettings.Default.LastSekAdress = value;
				ML4CSettings.Default.Save();
				this.NotifyPropertyChanged("SekAddress");
			}
		}

		public int BuildYear
		{
			get { return this.buildYear; }
			set { this.buildYear = value;
				this.NotifyPropertyChanged("BuildYear"); }
		}
	}
}
