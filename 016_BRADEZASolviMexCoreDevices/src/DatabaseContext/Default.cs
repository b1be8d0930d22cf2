/*
 * Builds a SQL Server connection string from the DatabaseSettings values each time ConnectionSting
 * is read. The server address becomes the data source and the database name becomes the initial
 * catalog. When a password is stored, it is decrypted and used with the stored username; otherwise
 * a built-in account is used.
 */
using System.Data.SqlClient;
using JetBrains.Annotations;
using BRADEZA.SolviMex.Core.Cryptography;
using BRADEZA.SolviMex.Core.Devices.Properties;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    public class Default
    {
        /// <summary>
        ///     The connection sting
        /// </summary>
        [UsedImplicitly]
        public static string ConnectionSting
        {
            get
            {
                // The decrypter lives only for this read and is disposed once the string has been
                // built.
                using (var decrypter = new TripleDESCryptoService())
                {
                    var builder = new SqlConnectionStringBuilder
                                  {
                                      DataSource =
                                          DatabaseSettings
                                              .Default
                                              .ServerAddress
                                  };
                    // An empty or null stored password selects the built-in account, even when a
                    // username is stored.
                    if (!string.IsNullOrEmpty(DatabaseSettings.Default.Password))
                    {
                        builder.UserID = DatabaseSettings.Default.Username;
                        builder.Password =
                            decrypter.DecodeString(DatabaseSettings.Default.Password);
                    }
                    else
                    {
                        builder.UserID = "MLog";
                        builder.Password = "<password>";
                    }

                    builder.InitialCatalog =
                        DatabaseSettings
                            .Default
                            .DatabaseName;
                    // A new string is built on every read, so changes to the settings apply to the
                    // next context that is created.
                    return builder.ToString();
                }
            }
        }
    }
}
