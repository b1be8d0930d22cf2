/*
 * Holds the network configuration for interface eth0 as bindable properties. CreateSettingFile
 * writes that configuration to an INI-style file with [Match] and [Network] sections and returns
 * the file's path.
 */
namespace Ml4c.Model
{
	using System.IO;
	using BRADEZA.SolviMex.Core.Classes;
	using BRADEZA.SolviMex.Extensions;

	public class EthernetSettings: ModelBase
	{
		private string dns1;
		private string dns2;
		private string subnet;
		private string address;
		private bool useDhcp;
		private string gateway;

		/// <summary>
		/// All values start empty with DHCP on; the gateway is set through its field, so no
		/// notification is raised for it.
		/// </summary>
		public EthernetSettings()
		{
			this.gateway = string.Empty;
			Dns1 = string.Empty;
			Dns2 = string.Empty;
			Subnet = string.Empty;
			Address = string.Empty;
			UseDhcp = true;
		}

		public string Gateway
		{
			get { return gateway; }
			set { gateway = value;
				this.NotifyPropertyChanged("Gateway"); }
		}
		public string Dns1
		{
			get { return this.dns1; }
			set { this.dns1 = value;
				this.NotifyPropertyChanged("Dns1"); }
		}

		public string Dns2
		{
			get { return this.dns2; }
			set { this.dns2 = value;
				this.NotifyPropertyChanged("Dns2"); }
		}

		public string Subnet
		{
			get { return this.subnet; }
			set { this.subnet = value;
				this.NotifyPropertyChanged("Subnet"); }
		}

		public bool UseDhcp
		{
			get { return this.useDhcp; }
			set { this.useDhcp = value;
				this.NotifyPropertyChanged("UseDhcp"); }
		}
		public string Address
		{
			get { return this.address; }
			set { this.address = value;
				this.NotifyPropertyChanged("Address"); }
		}

		public string CreateSettingFile()
		{
			// The file name is fixed in the temp directory, so each call overwrites the previous
			// file.
			string settingFile = Path.Combine(Path.GetTempPath(), "network.cfg");
			using (StreamWriter writer = new StreamWriter(settingFile))
			{
				writer.WriteLine(string.Empty);
				writer.WriteLine("[Match]");
				writer.WriteLine("Name=eth0");
				writer.WriteLine(string.Empty);
				writer.WriteLine("[Network]");
				// The DHCP, Address and Gateway lines are written even when their values are
				// empty.
				writer.WriteLine("DHCP=" + (UseDhcp ? "yes" : "no"));
				// An empty Subnet writes the address without a suffix. Otherwise "/" and the
				// result of SubnetToCIDR are appended.
				writer.WriteLine("Address=" + Address + (!string.IsNullOrEmpty(Subnet) ? "/" + Subnet.SubnetToCIDR().ToString() : string.Empty));
				writer.WriteLine("Gateway=" + Gateway);
				// A DNS line is written only for a value: an empty "DNS=" clears the servers before it.
				if (!string.IsNullOrEmpty(Dns1))
					writer.WriteLine("DNS=" + Dns1);
				if (!string.IsNullOrEmpty(Dns2))
					writer.WriteLine("DNS=" + Dns2);
			}
			return settingFile;
		}
	}
}
