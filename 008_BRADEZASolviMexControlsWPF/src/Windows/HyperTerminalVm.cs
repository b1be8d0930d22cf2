/*
 * Serial-terminal view model: bindable properties wrap a SerialPort, incoming bytes are appended
 * to Receiving as plain text or as hex-dump rows, and SendData writes the Sending text with an
 * optional CR and/or LF. OpenClose toggles the port. Opening copies Portn into PortName,
 * subscribes the receive handler and zeroes the counters. Closing unsubscribes and waits on
 * okToClose before Close. The receive handler runs on the port's event thread, so PropertyChanged
 * for Receiving and Received is raised from there.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Controls.WPF.Windows;

public class HyperTerminalVm : INotifyPropertyChanged, IDisposable
{
	/// <summary>
	/// Starts signaled and is signaled again after each close, so a close does not wait for the handler.
	/// </summary>
	private AutoResetEvent okToClose = new(true);
	private bool enableLf;
	private bool enableCr;
	private Command openCloseCommand;
	private int received;
	private int transmitted;
	private bool isClosing;
	private Command sendBytes;
	private string receiving = string.Empty;
	private Command windowClosingCommand;
	private bool disposed;

	public HyperTerminalVm()
	{
		EnableCr = false;
		EnableLf = false;
		Port = new SerialPort();
		// Timeouts are in milliseconds: reads give up after 10 s and writes after 5 s.
		Port.ReadTimeout = 10000;
		Port.WriteTimeout = 5000;
		// DataReceived is raised as soon as a byte is waiting, so short replies show too.
		Port.ReceivedBytesThreshold = 1;
	}

	public int Received
	{
		get
		{
			return received;
		}
		set
		{
			received = value;
			NotifyPropertyChanged();
		}
	}

	public bool ShowHex { get; set; }

	public int Transmitted
	{
		get
		{
			return transmitted;
		}
		set
		{
			transmitted = value;
			NotifyPropertyChanged();
		}
	}

	public event PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// Builds a new Command on every get; OpenClose runs it to reset the log and both counters.
	/// </summary>
	public Command ClearCommand
	{
		get
		{
			return new Command(() =>
			{
				Receiving = string.Empty;
				Received = 0;
				Transmitted = 0;
			});
		}
	}

	public Command OpenCloseCommand
	{
		get
		{
			if (openCloseCommand == null)
			{
				openCloseCommand = new Command(OpenClose);
			}

			return openCloseCommand;
		}
	}

	public SerialPort Port { get; set; }

	public string Receiving
	{
		get
		{
			return receiving;
		}
		set
		{
			if (string.IsNullOrEmpty(value))
			{
				receiving = string.Empty;
			}
			else
			{
				// A non-empty value is appended, not stored, so "ab" then "c" leaves "abc"; only
				// null or empty clears the log.
				receiving += value;
			}

			NotifyPropertyChanged();
		}
	}

	public Command SendBytes
	{
		get
		{
			if (sendBytes == null)
			{
				sendBytes = new Command(SendData);
			}

			return sendBytes;
		}
	}

	public string Sending { get; set; }

	public bool EnableLf
	{
		get
		{
			return enableLf;
		}
		set
		{
			enableLf = value;
			NotifyPropertyChanged();
		}
	}

	public bool EnableCr
	{
		get
		{
			return enableCr;
		}
		set
		{
			enableCr = value;
			NotifyPropertyChanged();
		}
	}

	/// <summary>
	/// While the port is closed this reads false and writes are ignored; DtrHolding follows the
	/// same rule.
	/// </summary>
	public bool RtsHolding
	{
		get
		{
			return Port.IsOpen && Port.RtsEnable;
		}
		set
		{
			if (Port.IsOpen)
			{
				Port.RtsEnable = value;
			}
		}
	}

	public bool DtrHolding
	{
		get
		{
			return Port.IsOpen && Port.DtrEnable;
		}
		set
		{
			if (Port.IsOpen)
			{
				Port.DtrEnable = value;
			}
		}
	}

	public bool CtsHolding
	{
		get
		{
			return Port.IsOpen && Port.CtsHolding;
		}
	}

	public bool DsrHolding
	{
		get
		{
			return Port.IsOpen && Port.DsrHolding;
		}
	}

	public Command WindowClosingCommand
	{
		get
		{
			// Only closes an open port, so closing the window never opens one.
			return windowClosingCommand ?? (windowClosingCommand = new Command(() =>
			{
				if (Port != null && Port.IsOpen)
				{
					OpenClose();
				}
			}));
		}
	}

	private void Port_DataReceived(object sender, SerialDataReceivedEventArgs e)
	{
		Console.WriteLine("Hab was");
		// Reads just the bytes waiting at this moment, and Received grows by that count.
		var data = new byte[Port.BytesToRead];
		Port.Read(data, 0, data.Count());
		Received += data.Length;

		if (ShowHex)
		{
			TracingHex(data);
		}
		else
		{
			Receiving = data.ToText() ?? string.Empty;
		}

		Port.BaseStream.Flush();

		// okToClose is signalled here only during a close, which lets a waiting OpenClose
		// continue.
		if (isClosing)
		{
			okToClose.Set();
		}
	}

	public string Portn { get; set; }

	private void SendData()
	{
		if (!string.IsNullOrEmpty(Sending) && Port.IsOpen)
		{
			// With both flags set, CR comes before LF, so "AT" is sent as "AT\r\n". Transmitted
			// counts the bytes from ToBytes.
			var nl = string.Empty;
			if (EnableCr)
			{
				nl += "\r";
			}

			if (EnableLf)
			{
				nl += "\n";
			}

			var s = Sending + nl;
			var bytes = s.ToBytes();
			Transmitted += bytes.Length;
			Port.Write(s);
		}
	}

	/// <summary>
	/// Splits the data into 16-byte rows, and the last row holds the remainder. With 20 bytes, i
	/// steps 0 to 16 to 32, giving one 16-byte row and one 4-byte row.
	/// </summary>
	private void TracingHex(byte[] data)
	{
		var i = 0;
		var lines = new System.Collections.Generic.List<byte[]>();

		while (i < data.Length)
		{
			var line = new byte[16];
			if (data.Length - i < 16)
			{
				line = new byte[data.Length - i];
			}

			for (var j = 0; j < 16; j++)
			{
				if (i < data.Length)
				{
					line[j] = data[i];
				}

				i++;
			}

			lines.Add(line);
		}

		foreach (var l in lines)
		{
			var line = new StringBuilder();
			line.Append(l.ToHexString());
			// A short row gets three spaces for each missing byte, so a 4-byte row gets 36 spaces.
			if (l.Length < 16)
			{
				for (var j = l.Length; j < 16; j++)
				{
					line.Append("   ");
				}
			}

			line.Append("          ");
			// CR and LF become dots so each row stays on one display line.
			line.Append(l.ToText().Replace('\n', '.').Replace('\r', '.'));

			line.Append("\r\n");

			// Each assignment appends one row through the Receiving setter.
			Receiving = line.ToString();
		}
	}

	public void OpenClose()
	{
		if (Port.IsOpen)
		{
			isClosing = true;
			Port.DataReceived -= Port_DataReceived;
			// Waits at most 10 seconds, then closes whether or not the signal came.
			okToClose.WaitOne(new TimeSpan(0, 0, 10));
			Port.Close();
			isClosing = false;
			okToClose.Set();
		}
		else
		{
			if (!string.IsNullOrEmpty(Portn))
			{
				Port.PortName = Portn;
				// Subscribes and resets the counters before Open so that no early data is missed
				// or counted. A failed Open unsubscribes again, so a later Open reads each reply once.
				Port.DataReceived += Port_DataReceived;
				ClearCommand.DoExecute(new object());
				try
				{
					Port.Open();
				}
				catch
				{
					Port.DataReceived -= Port_DataReceived;
					throw;
				}
			}
		}

		// Raised for "Port" so bindings to the port's state refresh after either branch.
		NotifyPropertyChanged("Port");
	}

	public void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
	{
		if (PropertyChanged != null)
		{
			PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	~HyperTerminalVm()
	{
		// Finalizer calls Dispose(false)
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The disposed flag makes repeat calls do nothing. The finalizer path (disposing false) leaves
	/// Port alone.
	/// </summary>
	protected void Dispose(bool disposing)
	{
		if (!disposed)
		{
			// If disposing equals true, dispose all managed
			// and unmanaged resources.
			if (disposing)
			{
				if (Port.IsOpen)
				{
					Port.Close();
				}

				Port.DataReceived -= Port_DataReceived;
				Port = null;
			}

			disposed = true;
		}
	}
}
