/*
 * Wraps the DatabaseSettings store as one bindable object whose properties read and write
 * DatabaseSettings.Default directly and raise a change notification. The password is kept in the
 * store only in encrypted form. A handler on the store's SettingChanging event sets HasChangings
 * whenever any setting is about to change, so the flag tracks unsaved edits until Save or Restore
 * clears it.
 */
namespace Ml4c.Model
{
	using System.Configuration;
	using BRADEZA.SolviMex.Core.Classes;
	using BRADEZA.SolviMex.Core.Cryptography;
	using BRADEZA.SolviMex.Core.Devices.Properties;

	/// <summary>
	/// The only instance is built by the static constructor, so the event subscription in the
	/// private constructor happens once.
	/// </summary>
	public sealed class DatabaseSetting : ModelBase
	{
		private static readonly DatabaseSetting instance;
		private bool hasChangings;

		static DatabaseSetting()
		{
			instance = new DatabaseSetting();
		}

		private DatabaseSetting()
		{
			this.hasChangings = false;
			// The handler fires for changes made through this class's setters and for direct
			// writes to the store alike.
			DatabaseSettings.Default.SettingChanging += this.Default_SettingChanging;
		}

		private void Default_SettingChanging(object sender, SettingChangingEventArgs e)
		{
			this.HasChangings = true;
		}

		private void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			this.HasChangings = true;
		}

		public static DatabaseSetting Instance
		{
			get { return instance; }
		}

		public bool HasChangings
		{
			get { return this.hasChangings; }
			private set { this.hasChangings = value;
				this.NotifyPropertyChanged("HasChangings"); }
		}

		public string Username
		{
			get { return DatabaseSettings.Default.Username; }
			set { DatabaseSettings.Default.Username = value;
				this.NotifyPropertyChanged("Username"); }
		}

		public string Password
		{
			get
			{
				using (TripleDESCryptoService crypt = new TripleDESCryptoService())
				{
					// Each read decrypts the stored text with a freshly created service that is
					// disposed afterwards.
					return crypt.DecodeString(DatabaseSettings.Default.Password);
				}
			}
			set
			{
				using (TripleDESCryptoService crypt = new TripleDESCryptoService())
				{
					// Null or empty input is stored as an empty string, not as an encrypted empty
					// value.
					DatabaseSettings.Default.Password = string.IsNullOrEmpty(value) ? string.Empty : crypt.EncodeAsString(value);
					this.NotifyPropertyChanged("Password");
				}
			}
		}

		public string ServerAddress
		{
			get { return DatabaseSettings.Default.ServerAddress; }
			set { DatabaseSettings.Default.ServerAddress = value;
				this.NotifyPropertyChanged("ServerAddress"); }
		}

		public string DatabaseName
		{
			get { return DatabaseSettings.Default.DatabaseName; }
			set { DatabaseSettings.Default.DatabaseName = value;
				this.NotifyPropertyChanged("DatabaseName"); }
		}

		public void Save()
		{
			// The flag is cleared before the store is written.
			this.HasChangings = false;
			DatabaseSettings.Default.Save();
		}

		/// <summary>
		/// Reloads the stored values, then clears the flag and notifies the bindings.
		/// </summary>
		public void Restore()
		{
			DatabaseSettings.Default.Reload();
			this.HasChangings = false;
			base.NotifyAllProperties();
		}
	}
}
