/*
 * Wraps an SSH.NET client behind IConnection so a caller can run remote commands. Connect opens
 * the session, Write with a string runs it as one command and keeps its output in Result, and
 * Read<T> converts that stored text to the requested type. Result is the only state shared between
 * writes and reads, so Read<T> always reflects the most recent string Write. During the handshake
 * the server key is accepted only when the user's OpenSSH known_hosts file lists it for the host.
 */
namespace BRADEZA.SolviMex.Core.Connection
{
    using Renci.SshNet;
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    public class SshConnection : IConnection, IDisposable
    {
        private SshClient client;
        private bool disposed = false;

        public SshConnection(string host, string username, string password)
        {
            client = new SshClient(host, username, password);
            // The host string captured here is the name that IsKnownHostKey matches against each
            // known_hosts entry during the handshake.
            client.HostKeyReceived += (sender, e) => e.CanTrust = IsKnownHostKey(host, e.HostKey);
        }

        /// <summary>
        /// True if the user's OpenSSH known_hosts file (~/.ssh/known_hosts) lists this key for the host,
        /// by name or hashed (|1|salt|hash); an unknown or changed key is refused.
        /// </summary>
        private static bool IsKnownHostKey(string host, byte[] hostKey)
        {
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ssh", "known_hosts");
            // With no known_hosts file, no host is known, so every offered key is refused.
            if (!File.Exists(path))
            {
                return false;
            }

            // The key is compared as base64 text, the same form as the third field of a
            // known_hosts line.
            string key = Convert.ToBase64String(hostKey);
            foreach (string line in File.ReadAllLines(path))
            {
                string[] fields = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Only lines with at least three fields, not comments and not marker lines
                // starting with @, whose key field equals this key, go on to the host-name check.
                // For example, "alpha,beta ssh-ed25519 <key>" gives names "alpha,beta", type, then
                // key.
                if (fields.Length < 3 || fields[0].StartsWith("#") || fields[0].StartsWith("@") || fields[2] != key)
                {
                    continue;
                }

                foreach (string name in fields[0].Split(','))
                {
                    string[] hashed = name.Split('|');
                    // A hashed name "|1|salt|hash" splits on '|' into "", "1", salt and hash,
                    // which gives four parts with "1" in the second.
                    if (hashed.Length == 4 && hashed[1] == "1")
                    {
                        using (var hmac = new HMACSHA1(Convert.FromBase64String(hashed[2])))
                        {
                            // The host is lowercased, then HMAC-SHA1 keyed with the decoded salt
                            // must reproduce the stored hash.
                            if (Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(host.ToLowerInvariant()))) == hashed[3])
                            {
                                return true;
                            }
                        }
                    }
                    else if (string.Equals(name, host, StringComparison.OrdinalIgnoreCase))
                    {
                        // Plain names match regardless of letter case.
                        return true;
                    }
                }
            }

            return false;
        }

        public bool LeftOpen { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool IsTunnled { get; set; }
        public bool FiresEvent { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool IsOpen => IsConnectionOpen();
        public int DataAvailable => throw new NotImplementedException();

        public event EventHandler<System.IO.Ports.SerialDataReceivedEventArgs> DataAvailableHandler;

        public bool CloseConnection()
        {
            client?.Disconnect();

            // Returns the state after disconnecting, so false means the session is closed.
            return IsConnectionOpen();
        }

        public void Connect()
        {
            // Connecting only when not already connected makes repeated Connect calls do nothing.
            if (client != null && !client.IsConnected)
            {
                client.Connect();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            // The client is disconnected and disposed only on an explicit Dispose; the disposed
            // flag makes later calls return at once.
            if (disposing)
            {
                if (client != null)
                {
                    client.Disconnect();
                    client.Dispose();
                }
            }

            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public bool IsConnectionOpen()
        {
            return client != null && client.IsConnected;
        }

        public bool IsDataAvailable()
        {
            throw new NotImplementedException();
        }

        public int Read(byte[] buffer, int offset, int size)
        {
            throw new NotImplementedException();
        }

        public byte[] Read()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Converts the output of the last written command (Result).
        /// </summary>
        public T Read<T>()
        {
            // Convert.ChangeType parses the text, so Result "42\n" read as int gives 42.
            return (T)Convert.ChangeType(Result, typeof(T));
        }

        /// <summary>
        /// Overwritten by each string Write.
        /// </summary>
        public string Result { get; set; }

        public void SetTimeouts(int? Read, int? Write)
        {
            throw new NotImplementedException();
        }

        private void Write(byte[] data)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each write runs as a separate remote command with a 3-second timeout; its output is kept
        /// in Result.
        /// </summary>
        private void Write(string data)
        {
            if (client != null)
            {
                SshCommand cmd = client.CreateCommand(data);
                cmd.CommandTimeout = new TimeSpan(0, 0, 3);
                // Execute blocks until the command ends or times out, returning its standard
                // output text.
                Result = cmd.Execute();
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Chooses the overload by runtime type; data of any other type is ignored.
        /// </summary>
        public void Write(object data)
        {
            if (data is byte[])
            {
                Write((byte[])data);
            }
            else if (data is string)
            {
                Write((string)data);
            }
        }
    }
}
