/*
 * Wraps a TcpClient as a connection to a remote IP address and port: Connect opens the socket and
 * stream, writes send byte arrays or strings, and Read drains whatever bytes the socket has
 * buffered. Incoming data is signalled by polling rather than by callbacks. Each write starts a
 * 250 ms timer, and on a tick with pending data, if FiresEvent is set, DataAvailableHandler
 * subscribers are notified. Connect must run before writing, reading or changing timeouts, since
 * the stream only exists after it. Dispose stops the timer and closes the stream and client.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Timers;
using BRADEZA.SolviMex.Extensions;
using System.IO.Ports;

namespace BRADEZA.SolviMex.Core.Connection;

public class EthernetConnection : IConnection, IDisposable
{
	private TcpClient client;

	/// <summary>
	/// Backing delegate for DataAvailableHandler; add and remove lock on objectLock so concurrent
	/// subscriptions do not overwrite each other.
	/// </summary>
	private event EventHandler<SerialDataReceivedEventArgs> _DataAvailable;

	private Timer dataTimer;

	private bool disposed;

	private string ip;

	private NetworkStream netStream;

	private int port;

	private object objectLock = new object();

	private bool leftOpen;

	public bool IsTunnled { get; set; }

	public string Ip
	{
		get
		{
			return ip;
		}
		set
		{
			ip = value;
		}
	}

	public bool IsDisposed => disposed;
	public int Port
	{
		get
		{
			return port;
		}
		set
		{
			port = value;
		}
	}

	public void ClearBuffer()
	{
		netStream.Flush();
	}

	public event EventHandler<SerialDataReceivedEventArgs> DataAvailableHandler
	{
		add
		{
			lock (objectLock)
			{
				_DataAvailable += value;
			}
		}
		remove
		{
			lock (objectLock)
			{
				_DataAvailable -= value;
			}
		}
	}

	public bool IsOpen
	{
		get
		{
			if (client == null)
			{
				return false;
			}
			return client.Connected;
		}
	}

	public bool LeftOpen
	{
		get
		{
			return leftOpen;
		}
		set
		{
			leftOpen = value;
		}
	}

	public int DataAvailable => client.Available;

	public bool FiresEvent { get; set; }

	public EthernetConnection(string ipAddress, int port)
	{
		client = new TcpClient();
		Ip = ipAddress;
		Port = port;
		// Polling period in milliseconds; the timer is not started here, only after a write.
		dataTimer = new Timer(250.0);
		dataTimer.Elapsed += DataTimer_Elapsed;
		LeftOpen = false;
		FiresEvent = true;
	}

	~EthernetConnection()
	{
		Dispose(disposing: false);
	}

	public void Connect()
	{
		// If Ip does not parse as an address, nothing connects and netStream stays null.
		if (IPAddress.TryParse(Ip, out var address))
		{
			client.Connect(address, port);
			netStream = client.GetStream();
			// Timeouts are in milliseconds, 3 s for reads and 5 s for writes; SetTimeouts can
			// change them later.
			netStream.ReadTimeout = 3000;
			netStream.WriteTimeout = 5000;
		}
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	///     Currently two connections are consider the same if the IP and port are the same
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj != null)
		{
			if (obj is EthernetConnection)
			{
				EthernetConnection ethernetConnection = (EthernetConnection)obj;
				if (client.Client == null)
				{
					return false;
				}
				// Compares against the live remote endpoint rather than this instance's stored Ip
				// and Port, so an unconnected instance equals nothing, not even itself.
				return (client.Connected && ethernetConnection.Ip == ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString()) && ethernetConnection.Port == ((IPEndPoint)client.Client.RemoteEndPoint).Port;
			}
			return false;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public bool IsConnectionOpen()
	{
		if (client != null && client.Client != null)
		{
			return client.Connected;
		}
		return false;
	}

	public bool IsDataAvailable()
	{
		return netStream.DataAvailable;
	}

	public byte[] Read()
	{
		ArrayList arrayList = new ArrayList();
		if (client != null)
		{
			// Keeps reading chunks sized by Available until nothing is pending, concatenating them
			// in arrival order; with no pending data the result is an empty array.
			while (client.Available > 0)
			{
				if (netStream != null)
				{
					byte[] array = new byte[client.Available];
					netStream.Read(array, 0, array.Length);
					arrayList.AddRange(array);
				}
			}
		}
		return arrayList.ToArray(typeof(byte)) as byte[];
	}

	public int Read(byte[] buffer, int offset, int size)
	{
		return 1;
	}

	/// <summary>
	/// A null argument leaves that timeout unchanged.
	/// </summary>
	public void SetTimeouts(int? Read, int? Write)
	{
		if (Read.HasValue)
		{
			netStream.ReadTimeout = Read.Value;
		}
		if (Write.HasValue)
		{
			netStream.WriteTimeout = Write.Value;
		}
	}

	private void Write(byte[] data)
	{
		if (netStream != null)
		{
			netStream.Write(data, 0, data.Length);
			ClearBuffer();
			// The data event can therefore only fire after something has been written.
			dataTimer.Start();
		}
	}

	private void Write(string data)
	{
		Write(data.ToBytes());
	}

	protected virtual void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing)
		{
			// Unhooking first means later ticks no longer call into this instance.
			dataTimer.Elapsed -= DataTimer_Elapsed;
			dataTimer.Dispose();
			CloseConnection();
		}
		// On the finalizer path (disposing false) only the flag is set; the timer and sockets are
		// left alone.
		disposed = true;
	}

	private void DataTimer_Elapsed(object sender, ElapsedEventArgs e)
	{
		if (netStream.DataAvailable && FiresEvent)
		{
			_DataAvailable.Raise(this, null);
			// With LeftOpen false, polling stops after the first notification, giving at most one
			// event per write; with it true, polling continues every 250 ms.
			if (!LeftOpen)
			{
				dataTimer.Stop();
			}
		}
	}

	public bool CloseConnection()
	{
		dataTimer.Stop();
		if (netStream != null)
		{
			netStream.Close();
			netStream.Dispose();
		}
		if (client != null)
		{
			client.Close();
		}
		return true;
	}

	public void Write(object data)
	{
		// Any other type is ignored without error.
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
