/*
 * Reads INI sections from an embedded resource and uses them to reach an FTP server and a
 * FileZilla server. Every public member calls Read again, which extracts the resource to a file in
 * local application data and parses it. CvFtpAddress takes the browser address from one section.
 * CreateFtp makes a user folder on the FTP server, and CreateFtpCredentials adds or updates a
 * FileZilla user. ReloadConfig asks FileZilla to reload its configuration, and each of these three
 * reads its own section.
 */
using System;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Text;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Core.Ftp;
using Miracle.FileZilla.Api;
using BRADEZA.SolviMex.Core.Serialisation.Ini;
using System.Collections.Generic;
using IniParser.Model;
using BRADEZA.SolviMex.Core.HelperClasses;

namespace BRADEZA.SolviMex.Core.Devices
{
	public class CloudHelper
	{
		/// <summary>
		/// Password
		/// </summary>
		private const string keyPasswort = "ServerPassword";
		/// <summary>
		/// Ip adress
		/// </summary>
		private const string keyIp = "Ip";
		/// <summary>
		/// Ip adress for webBrowser
		/// </summary>
		private const string keyAdress = "Address";
		/// <summary>
		/// UserName
		/// </summary>
		private const string keyUser = "User";
		/// <summary>
		/// Section for the Ftp-Server
		/// </summary>
		private const string sectionFtp = "CountVisionFtp";
		/// <summary>
		/// Section for the Server configurations
		/// </summary>
		private const string sectionServer = "CountVisionFtpServer";
		/// <summary>
		/// Section for Reload commandos
		/// </summary>
		private const string sectionReload = "CountVisionFtpServerReload";


		/// <summary>
		/// Returns an empty list when the named resource is not present. Otherwise it rewrites
		/// temp.ini on every call and returns all parsed sections.
		/// </summary>
		static List<SectionData> Read()
		{
			var sectionDatas = new List<SectionData>();
			
			string dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			var fileName = "temp.ini";
			var FullPath = Path.Combine(dir, fileName);
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("BRADEZA.SolviMex.Core.Devices.default.dat"))
			{
				if(stream !=null)
                {
					// Makes sure the local application data folder exists before the file is
					// written there.
					if (Directory.Exists(dir) == false)
					{
						Directory.CreateDirectory(dir);
					}

					var data = new byte[stream.Length];
					stream.Read(data, 0, data.Length);

					// The resource bytes go through the ToByteArray and ToText extensions before
					// being written as text.
					var configValue = Encoding.ASCII.GetString(data).ToByteArray().ToText();
					File.WriteAllText(FullPath, configValue);
					using (var iniFile = new IniFile(FullPath,false))
					{
						sectionDatas = iniFile.ReadSections();
					}
				}
				
			}
			return sectionDatas;
		}



		public static string CvFtpAddress
		{
			get
			{
				// A missing section or key gives null.
				var section = Read().Where(e => e.SectionName == sectionFtp).FirstOrDefault();

				return section?.Keys.Where(e => e.KeyName == keyAdress).FirstOrDefault()?.Value;
			}
		}
		public static bool CreateFtp(string user)
		{
			// A missing server section returns false without contacting any server. A missing Ip,
			// User or ServerPassword key throws a NullReferenceException when its Value is read.
			var section = Read().Where(e => e.SectionName == sectionServer).FirstOrDefault();
			if (section != null)
			{
				var controller = new FtpFileSystemWatcher(
					host: section.Keys.Where(e => e.KeyName == keyIp).FirstOrDefault().Value,
					userName: section.Keys.Where(e => e.KeyName == keyUser).FirstOrDefault().Value,
					password: section.Keys.Where(e => e.KeyName == keyPasswort).FirstOrDefault().Value);
				try
				{
					// Lists the root directory and creates a folder named after the user only if
					// no directory of that name exists. A null user becomes an empty folder name.
					if (controller.GetDetailedFileList("").Any(y => y.IsDirectory == true && y.FileName == user)== false)
					{
						controller.CreateFolder("", user ?? "");
					}
					return true;
				}
				finally
				{
					// Disposal happens both on success and when listing or creating throws; such
					// exceptions still reach the caller.
					controller?.Dispose();
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Root under which CreateFtpCredentials places each new user's home directory, as basePath
		/// combined with the user name.
		/// </summary>
		static string basePath = Path.Combine("C:\\", "FTP", "Root");


		/// <summary>
		/// Updates the password of an existing user, or creates the user with a home directory
		/// under basePath. Returns false only when the server section is missing.
		/// </summary>
		public static bool CreateFtpCredentials(string user, string pw)
		{
			var section = Read().Where(e => e.SectionName == sectionServer).FirstOrDefault();
			if (section == null)
			{
				return false;
			}

			// Connection data comes from the server section, while the user name and password come
			// from the arguments.
			var Helper = new FileZillaHelper
			{
				Ip = section.Keys.Where(e => e.KeyName == keyIp).FirstOrDefault().Value,
				ServerPassword = section.Keys.Where(e => e.KeyName == keyPasswort).FirstOrDefault().Value,
				UserName = user,
				UserPassword = pw
			};
			if (Helper.UserExists(user))
			{
				Helper.ChangePassword(user, pw);
			}
			else
			{
				// The account comment records the creation time, the Windows user running the
				// program and the application file version.
				Helper.AddUser(dir: Path.Combine(basePath, user ?? ""), useVirtualPath: TriState.True, enabled: true, Comment: "Created and activated:" + Environment.NewLine + DateTime.Now.ToShortDateAndTimeString() + " by " + Environment.UserName + Environment.NewLine + "with version: " + ApplicationAssemblyInformtion.ApplicationFileVersion);
			}
			return true;
		}

        ///  <summary>
        ///  Lädt und übernimmt die Filezilla konfiguration
        ///  </summary>
        public static bool ReloadConfig()
		{
			// Every failure, including a missing reload section, which gives a null section and
			// then a NullReferenceException, is caught and reported as false.
			try
			{ 
			var section = Read().Where(e => e.SectionName == sectionReload).FirstOrDefault();
			var Helper = new FileZillaHelper
			{
				Ip = section.Keys.Where(e => e.KeyName == keyIp).FirstOrDefault().Value,
				ServerPassword = section.Keys.Where(e => e.KeyName == keyPasswort).FirstOrDefault().Value,
				UserName = section.Keys.Where(e => e.KeyName == keyUser).FirstOrDefault().Value
			};

			

					Helper.ReloadConfig();
				return true;
				}	
			catch
			{
				return false;

			}
		}


	}

}
