using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace XTool.Tests
{
    /// <summary>
    /// A server that a test starts on 127.0.0.1 (from a Debian package that .ci/run installs) and stops again.
    /// The start waits until the port is free (another run may hold a fixed port such as 21 or 22), then until
    /// the server listens on it.
    /// </summary>
    internal sealed class LocalPeer : IDisposable
    {
        private static readonly TimeSpan wait = TimeSpan.FromSeconds(30);
        private readonly Process process;

        public LocalPeer(int port, string fileName, params string[] arguments)
        {
            WaitForPort(port, false);
            var info = new ProcessStartInfo(fileName) { UseShellExecute = false };
            foreach (string argument in arguments)
            {
                info.ArgumentList.Add(argument);
            }
            process = Process.Start(info);
            WaitForPort(port, true);
        }

        /// <summary>
        /// A port that is free now.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Runs a command to its end; throws when it fails, unless <paramref name="check"/> is false.
        /// </summary>
        public static void Run(string fileName, string input, bool check, params string[] arguments)
        {
            var info = new ProcessStartInfo(fileName) { UseShellExecute = false, RedirectStandardInput = true };
            foreach (string argument in arguments)
            {
                info.ArgumentList.Add(argument);
            }
            using Process command = Process.Start(info);
            command.StandardInput.Write(input ?? string.Empty);
            command.StandardInput.Close();
            command.WaitForExit();
            if (check && command.ExitCode != 0)
            {
                throw new InvalidOperationException(fileName + " " + string.Join(" ", arguments) + " exited with " + command.ExitCode);
            }
        }

        private void WaitForPort(int port, bool open)
        {
            DateTime end = DateTime.UtcNow + wait;
            while (IsOpen(port) != open)
            {
                if (open && process.HasExited)
                {
                    throw new InvalidOperationException(process.StartInfo.FileName + " ended with " + process.ExitCode);
                }
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("Port " + port + (open ? " did not open" : " stays in use"));
                }
                Thread.Sleep(100);
            }
        }

        private static bool IsOpen(int port)
        {
            try
            {
                using var client = new TcpClient();
                client.Connect(IPAddress.Loopback, port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill(true);
                process.WaitForExit();
            }
            process.Dispose();
        }
    }
}
