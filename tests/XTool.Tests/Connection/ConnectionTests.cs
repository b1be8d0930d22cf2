/*
 * Tests the connection classes against peers started on the local machine. The Ethernet test acts
 * as a gateway on a loopback TCP listener. It checks that the written bytes arrive, and that the
 * one-byte reply both raises DataAvailableHandler and comes back from Read. The SSH test runs its
 * own sshd through LocalPeer, with a fresh host key and a temporary system user. It expects
 * Connect to fail until the user's known_hosts lists the key, then runs a command and reads its
 * output. The finally block removes the user and the folder and puts known_hosts back.
 */
using BRADEZA.SolviMex.Core.Connection;
using Renci.SshNet.Common;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace XTool.Tests.Connection
{
    public class ConnectionTests
    {
        [Fact]
        public async Task EthernetConnectionReadsTheAckOfAGateway()
        {
            byte[] sndNke = { 0x10, 0x40, 0xFE, 0x3E, 0x16 };
            // Port 0 lets the system pick a free port, which the connection reads back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task<byte[]> gateway = Task.Run(() =>
            {
                using TcpClient peer = listener.AcceptTcpClient();
                NetworkStream stream = peer.GetStream();
                byte[] frame = new byte[sndNke.Length];
                stream.ReadExactly(frame);
                stream.WriteByte(0xE5);
                // Blocks until one more byte arrives or the stream ends, so the gateway task
                // returns the frame only after the connection has been closed.
                stream.ReadByte();
                return frame;
            });
            using var fired = new ManualResetEventSlim();
            using var connection = new EthernetConnection("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            // The handler is attached before Connect, so the reply cannot arrive before anyone
            // listens for it.
            connection.DataAvailableHandler += (s, e) => fired.Set();

            connection.Connect();
            connection.Write(sndNke);

            // The ten-second bound makes a missing event fail the test instead of hanging it.
            Assert.True(fired.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(new byte[] { 0xE5 }, connection.Read());
            connection.CloseConnection();
            Assert.Equal(sndNke, await gateway);
            listener.Stop();
        }

        /// <summary>
        /// The server's fresh host key is refused until the user's known_hosts lists it (by name or hashed); the
        /// file is put back as it was.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SshConnectionRunsTheWrittenCommand(bool hashed)
        {
            string folder = Path.Combine(Path.GetTempPath(), "xtool-ssh-" + Guid.NewGuid().ToString("N"));
            string user = "xt" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string password = Guid.NewGuid().ToString("N");
            string home = Path.Combine(folder, "home");
            string knownHosts = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ssh", "known_hosts");
            // Null records that no file existed, so finally deletes it instead of rewriting it.
            byte[] knownBefore = File.Exists(knownHosts) ? File.ReadAllBytes(knownHosts) : null;
            Directory.CreateDirectory(folder);
            Directory.CreateDirectory("/run/sshd");
            LocalPeer.Run("ssh-keygen", null, true, "-q", "-t", "ed25519", "-N", "", "-f", Path.Combine(folder, "hostkey"));
            // A known_hosts line is the host address followed by the public key line that
            // ssh-keygen wrote.
            File.WriteAllText(Path.Combine(folder, "known"), "127.0.0.1 " + File.ReadAllText(Path.Combine(folder, "hostkey.pub")));
            if (hashed)
            {
                // -H rewrites the file in place with the host name hashed, giving the hashed case
                // of the theory.
                LocalPeer.Run("ssh-keygen", null, true, "-q", "-H", "-f", Path.Combine(folder, "known"));
            }
            File.WriteAllText(Path.Combine(folder, "sshd_config"),
                "ListenAddress 127.0.0.1\nPort 22\nHostKey " + Path.Combine(folder, "hostkey") + "\nPidFile " + Path.Combine(folder, "sshd.pid") +
                "\nUsePAM no\nPasswordAuthentication yes\nAllowUsers " + user + "\n");
            LocalPeer.Run("useradd", null, true, "-m", "-d", home, "-s", "/bin/sh", user);
            try
            {
                LocalPeer.Run("chpasswd", user + ":" + password + "\n", true);
                using (new LocalPeer(22, "/usr/sbin/sshd", "-D", "-e", "-f", Path.Combine(folder, "sshd_config")))
                using (var connection = new SshConnection("127.0.0.1", user, password))
                {
                    // The host key is not yet listed, so the first Connect must be refused.
                    Assert.Throws<SshConnectionException>(() => connection.Connect());
                    Directory.CreateDirectory(Path.GetDirectoryName(knownHosts));
                    // The leading newline keeps the new entry off the last line of an existing
                    // file that has no trailing newline.
                    File.AppendAllText(knownHosts, "\n" + File.ReadAllText(Path.Combine(folder, "known")));
                    connection.Connect();
                    connection.Write("touch " + home + "/made && echo 42");

                    Assert.True(File.Exists(Path.Combine(home, "made")));
                    // The shell prints 42, which Read<int> parses from the command output.
                    Assert.Equal(42, connection.Read<int>());
                    connection.CloseConnection();
                }
            }
            finally
            {
                if (knownBefore == null)
                {
                    File.Delete(knownHosts);
                }
                else
                {
                    File.WriteAllBytes(knownHosts, knownBefore);
                }
                LocalPeer.Run("userdel", null, false, "-r", user);
                Directory.Delete(folder, true);
            }
        }
    }
}
