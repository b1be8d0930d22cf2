namespace Ml4c
{
	public enum Device
	{
		MLog4Cloud,
		MLogPro
	}

	/// <summary>
	/// Aufgaben für den Controller zum Bearbeiten
	/// </summary>
	[System.Flags]
	public enum ExecutionTask : uint
	{
		/// <summary>Keine Aufgabe</summary>
		None = 0,
		/// <summary>Testet die MBus Verbindung auf passwortgeschützten Geräten</summary> 
		TestSerialPwMode = 1,
		/// <summary>
		/// LED test, combinable with other tasks.
		/// </summary>
		TestLed = 2,
		/// <summary>
		/// SD card test, combinable with other tasks.
		/// </summary>
		TestSd = 4,
		/// <summary>testet die Ethernet-Verbindungen eines Gerätes mit Passwort</summary>
		TestEthernetPwMode = 8,
		/// <summary>Zeigt die aktuellen Revisionen der Firmware auf allen installierten Controllern an</summary>
		GetInstalledFirmware = 16,
		/// <summary>setzt die aktuelle Zeit auf allen Controllern</summary>
		SetDate = 32,
		/// <summary>setzt SysInfo auf die MLog-AG1 controller</summary>
		SetSysInfo = 64,
		/// <summary>setzt die IP zu der vor gegebenen IP-Adresse des HauptControllers</summary>
		SetEthernet = 128,
		/// <summary>setzt die FTP-Datei</summary>
		SetFTP = 256,
		/// <summary>setzt ein neues Passwort auf der Ethernetverbindung von dem HauptController</summary>
		SetPassword = 512,
		/// <summary>führt alle möglichen Aufgaben durch</summary>
		All = TestSerialPwMode | TestLed | TestSd | TestEthernetPwMode | GetInstalledFirmware | SetDate | SetSysInfo | SetEthernet | SetFTP | SetPassword
	}

}
