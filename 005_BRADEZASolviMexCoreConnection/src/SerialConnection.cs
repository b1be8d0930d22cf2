namespace BRADEZA.SolviMex.Core.Connection
{
    using BRADEZA.SolviMex.Extensions;
    using System;
    using System.Collections;
    using System.IO.Ports;

    /// <seealso cref="System.IDisposable" />
    /// <seealso cref="Connection.IConnection" />
    public class SerialConnection : IDisposable, IConnection
    {
        #region Private Fields

        private int baudRate;
        private int dataBits = 8;
        private Boolean disposed;
        private event EventHandler<SerialDataReceivedEventArgs> dataAvailable;
        private object objectLock = new object();
        private string portname;
        private Parity parity = Parity.Even;
        private SerialPort serial;
        private System.IO.Ports.Handshake handshake;
        private bool leftOpen;
        private StopBits stopBit = StopBits.One;

        #endregion Private Fields

        #region Public Events

        /// <summary>
        /// Occurs when [data available handler].
        /// </summary>
        public event EventHandler<SerialDataReceivedEventArgs> DataAvailableHandler
        {
            add
            {
                // Combining delegates is a read-modify-write of the field; the lock keeps two
                // concurrent subscribers from losing one another.
                lock (objectLock)
                {
                    dataAvailable += value;
                }
            }
            remove
            {
                lock (objectLock)
                {
                    dataAvailable -= value;
                }
            }
        }

        #endregion Public Events

        #region Public Properties

        /// <summary>
        /// Like Handshake, Parity, BaudRate and DataBits, this setter only changes the field. Port
        /// settings are copied into the SerialPort in the constructors, so later changes do not
        /// reach the port.
        /// </summary>
        public StopBits StopBit
        {
            get
            {
                return stopBit;
            }

            set
            {
                stopBit = value;
            }
        }

        public Handshake Handshake
        {
            get
            {
                return handshake;
            }

            set
            {
                handshake = value;
            }
        }

        public Parity Parity
        {
            get
            {
                return parity;
            }

            set
            {
                parity = value;
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// SerialPort raises DataReceived on a secondary thread, so subscribers run off the
        /// caller's thread and must synchronize their own state.
        /// </summary>
        private void Serial_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Raise the data available event.
            dataAvailable.Raise(this, e);
        }

        #endregion Private Methods

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialConnection" /> class.
        /// </summary>
        public SerialConnection(string portName, int baudRate)
        {
            serial = new SerialPort();

            // With an empty name the SerialPort keeps its default port name, while portname stays
            // null or empty.
            if (!string.IsNullOrEmpty(portName))
            {
                serial.PortName = portName;
            }

            this.baudRate = baudRate;
            this.portname = portName;
            serial.BaudRate = baudRate;

            serial.DataReceived += new SerialDataReceivedEventHandler(Serial_DataReceived);

            // Values come from the fields, so this constructor gives 8 data bits, one stop bit and
            // the field's handshake.
            serial.DataBits = DataBits;
            serial.StopBits = StopBit;
            serial.Handshake = handshake;
            serial.DtrEnable = true;
            serial.NewLine = "\r\n";
            // ReadTimeout governs Read(buffer, offset, size) and WriteTimeout both Write
            // overloads, in milliseconds; SetTimeouts can override both later.
            serial.ReadTimeout = 1000;
            serial.WriteTimeout = 5000;
            this.FiresEvent = true;
            LeftOpen = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerialConnection"/> class.
        /// </summary>
        /// <param name="portName">The port name.</param>
        /// <param name="baudRate">The baud rate.</param>
        /// <param name="parity">The parity.</param>
        public SerialConnection(String portName, int baudRate, Parity parity)
        {
            // An empty name leaves serial null. Every member that checks serial then reports
            // closed, returns nothing or ignores the call.
            if (string.IsNullOrEmpty(portName))
            {
                return;
            }

            this.baudRate = baudRate;
            this.FiresEvent = true;
            this.parity = parity;
            this.portname = portName;
            serial = new SerialPort(portName, baudRate, parity);
            serial.DataReceived += new SerialDataReceivedEventHandler(Serial_DataReceived);

            serial.DataBits = DataBits;

            serial.StopBits = StopBit;
            serial.DtrEnable = true;
            serial.NewLine = "\r\n";
            serial.ReadTimeout = 1000;
            serial.WriteTimeout = 5000;
            LeftOpen = false;
            this.FiresEvent = true;
        }

        /// <summary>
        /// Only port name, baud rate, parity and LeftOpen are taken from c. Data bits, stop bits
        /// and handshake fall back to this instance's defaults. A new SerialPort is created, so no
        /// open state is shared. c must not be null.
        /// </summary>
        public SerialConnection(SerialConnection c)
        {
            if (string.IsNullOrEmpty(c.Portname))
            {
                return;
            }

            this.baudRate = c.BaudRate;
            this.parity = c.Parity;
            this.portname = c.Portname;
            serial = new SerialPort(portname, baudRate, parity);
            serial.DataReceived += new SerialDataReceivedEventHandler(Serial_DataReceived);

            serial.DataBits = DataBits;

            serial.StopBits = StopBit;
            serial.DtrEnable = true;
            serial.NewLine = "\r\n";
            serial.ReadTimeout = 1000;
            serial.WriteTimeout = 5000;
            this.FiresEvent = true;
            LeftOpen = c.LeftOpen;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="SerialConnection" /> class.
        /// </summary>
        ~SerialConnection()
        {
            // Dispose(false) only marks the instance disposed. The port is not touched from the
            // finalizer because it may already have been finalized itself.
            Dispose(false);
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the baud rate.
        /// </summary>
        /// <value>
        /// The baud rate.
        /// </value>
        public int BaudRate
        {
            get
            {
                return baudRate;
            }
            set
            {
                baudRate = value;
            }
        }

        /// <summary>
        /// Gets or sets the data bits.
        /// </summary>
        /// <value>
        /// The data bits.
        /// </value>
        public int DataBits
        {
            get
            {
                return dataBits;
            }
            set
            {
                dataBits = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is open.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is open; otherwise, <c>false</c>.
        /// </value>
        public bool IsOpen
        {
            get
            {
                if (serial == null)
                {
                    return false;
                }

                return serial.IsOpen;
            }
        }

        /// <summary>
        /// Gets or sets the portname.
        /// </summary>
        /// <value>
        /// The portname.
        /// </value>
        public string Portname
        {
            get
            {
                return portname;
            }

            set
            {
                portname = value;
            }
        }

        #endregion Public Properties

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

        /// <summary>
        /// SerialPort.BytesToRead throws InvalidOperationException when the port exists but is
        /// closed; only a missing port yields 0.
        /// </summary>
        public int DataAvailable
        {
            get
            {
                if (serial != null)
                {
                    return serial.BytesToRead;
                }

                return 0;
            }
        }

        public bool FiresEvent { get; set; }

        public bool IsTunnled { get; set; }

        #region Public Methods

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public bool CloseConnection()
        {
            // Returns IsConnectionOpen, so true means the port is still open after Close. False
            // means closed or no port.
            if (serial != null)
            {
                serial.Close();
            }

            return IsConnectionOpen();
        }

        /// <summary>
        /// Connects this instance.
        /// </summary>
        /// <exception cref="System.NullReferenceException">Kein Verbindungsport eingestellt.</exception>
        public void Connect()
        {
            // Opening an already open SerialPort throws, hence the IsOpen check; a missing port
            // makes this do nothing.
            if (serial != null && !serial.IsOpen)
            {
                try
                {
                    serial.Open();
                }
                catch (NullReferenceException)
                {
                    throw new NullReferenceException("Kein Verbindungsport eingestellt.");
                }
                catch (UnauthorizedAccessException)
                {
                    serial.Close();
                    serial.Dispose();
                    throw;
                }
            }
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // Only the port is released. Setting serial to null makes later calls behave as for an
            // instance without a port; the disposed flag belongs to Dispose(bool).
            if (this.serial == null)
            {
                return;
            }

            if (serial.IsOpen)
            {
                serial.Close();
            }

            serial = null;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override Boolean Equals(Object obj)
        {
            if (obj != null)
            {
                var c = obj as SerialConnection;
                // A missing port makes this false, so an instance without a port is not even equal
                // to itself. Handshake is not part of the comparison.
                return (c != null && this.serial != null) && (c.Parity == this.Parity &&
                    c.StopBit == this.StopBit &&
                    c.DataBits == this.dataBits &&
                     c.Portname == this.Portname &&
                     c.BaudRate == this.BaudRate);
            }
            return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Determines whether [is connection open].
        /// </summary>
        /// <returns></returns>
        public bool IsConnectionOpen()
        {
            if (serial == null)
            {
                return false;
            }

            return serial.IsOpen;
        }

        /// <summary>
        /// Determines whether [is data available].
        /// </summary>
        /// <returns></returns>
        public bool IsDataAvailable()
        {
            if (serial == null)
            {
                return false;
            }

            return serial.BytesToRead > 0;
        }

        /// <summary>
        /// Reads this instance.
        /// </summary>
        /// <returns></returns>
        public byte[] Read()
        {
            // Pause before draining so a reply has time to arrive: 250 ms normally, 1500 ms at
            // 2400 baud. At 2400 baud, with about 10 to 11 bits on the wire per byte, 1500 ms
            // covers roughly 330 to 360 bytes.
            var s = 250;

            if (serial != null && serial.BaudRate == 2400)
            {
                s = 1500;
            }

            System.Threading.Thread.Sleep(s);

            // Stays an empty array when there is no port or it is closed.
            Byte[] res = new Byte[0];
            ArrayList tmp = new ArrayList();

            if (serial != null && serial.IsOpen)
            {
                // Reads in chunks of whatever count is reported on each pass, until the receive
                // buffer reports empty. Bytes that arrive after that stay for the next call.
                while (serial.BytesToRead > 0)
                {
                    int len = serial.BytesToRead;
                    res = new Byte[len];

                    serial.Read(res, 0, len);

                    tmp.AddRange(res);
                }
                res = tmp.ToArray(typeof(Byte)) as Byte[];
            }

            return res;
        }

        public string ReadExisting()
        {
            // A short 15 ms pause lets bytes still in transit land first. Returns an empty string
            // when there is no open port.
            System.Threading.Thread.Sleep(15);
            string tmp = string.Empty;

            if (serial != null && serial.IsOpen)
            {
                tmp = serial.ReadExisting();
            }

            return tmp;
        }

        /// <summary>
        /// Reads the specified buffer.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="size">The size.</param>
        /// <returns></returns>
        public int Read(byte[] buffer, int offset, int size)
        {
            // Blocks until at least one byte arrives or ReadTimeout elapses (1000 ms unless
            // changed by SetTimeouts), then throws TimeoutException. Returns the count actually
            // read, which may be less than size.
            return serial.Read(buffer, offset, size);
        }

        /// <summary>
        /// Sets the timeouts.
        /// </summary>
        /// <param name="Read">The read.</param>
        /// <param name="Write">The write.</param>
        public void SetTimeouts(int? Read, int? Write)
        {
            // A null argument leaves that timeout unchanged.
            if (serial != null)
            {
                if (Read.HasValue)
                {
                    serial.ReadTimeout = Read.Value;
                }

                if (Write.HasValue)
                {
                    serial.WriteTimeout = Write.Value;
                }
            }
        }

        public void Flush()
        {
            if (serial != null)
            {
                serial.BaseStream.Flush();
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Unlike the byte overload, this does not check IsOpen, and SerialPort.Write throws
        /// InvalidOperationException on a closed port.
        /// </summary>
        private void Write(String data)
        {
            if (serial != null)
            {
                serial.Write(data);
            }
        }

        private void Write(byte[] data)
        {
            // Bytes are dropped without error when the port is closed or missing.
            if (serial != null && serial.IsOpen)
            {
                serial.Write(data, 0, data.Length);
            }
        }

        protected void Dispose(Boolean disposing)
        {
            // Once the flag is set, later calls return at once, so the port is closed at most once
            // from here.
            if (disposed)
            {
                return;
            }

            // If disposing equals true, dispose all managed
            // and unmanaged resources.
            if (disposing && serial != null)
            {
                // Dispose managed resources.
                serial.DataReceived -= new SerialDataReceivedEventHandler(Serial_DataReceived);
                serial.Close();
            }

            // Note disposing has been done.
            disposed = true;
        }

        /// <summary>
        /// Dispatch is by runtime type; null and any other type are ignored without error.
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

        #endregion Private Methods
    }
}
