namespace BRADEZA.SolviMex.Core.Connection
{
    using System;
    using System.IO.Ports;
    using System.Linq;

    /// <summary>
    /// DataReceivedEventHandler
    /// </summary>
    /// <typeparam name="SerialDataReceivedEventArgs"></typeparam>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void DataReceivedEventHandler<SerialDataReceivedEventArgs>(Object sender, SerialDataReceivedEventArgs e);

    /// <summary>
    /// Interface to the Connection
    /// </summary>
    public interface IConnection
    {
        /// <summary>
        /// Closes the connection.
        /// </summary>
        bool CloseConnection();

        /// <summary>
        /// SerialConnection only stores this flag and passes it on through its copy constructor;
        /// neither connection class here reads it to decide whether to close.
        /// </summary>
        bool LeftOpen { get; set; }

        /// <summary>
        /// Connects this instance.
        /// </summary>
        void Connect();

        /// <summary>
        /// Determines whether [is connection open].
        /// </summary>
        /// <returns></returns>
        bool IsConnectionOpen();

        /// <summary>
        /// Determines whether [is data available].
        /// </summary>
        /// <returns></returns>
        bool IsDataAvailable();

        /// <summary>
        /// Reads the specified buffer.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="size">The size.</param>
        /// <returns></returns>
        int Read(byte[] buffer, int offset, int size);

        /// <summary>
        /// Reads all
        /// </summary>
        /// <returns></returns>
        byte[] Read();

        /// <summary>
        /// Sets the timeouts.
        /// </summary>
        /// <param name="Read">The read.</param>
        /// <param name="Write">The write.</param>
        void SetTimeouts(int? Read, int? Write);

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Number of bytes available from a read action.
        /// </summary>
        int DataAvailable { get; }

        /// <summary>
        /// Occurs when [data available handler].
        /// </summary>
        event EventHandler<System.IO.Ports.SerialDataReceivedEventArgs> DataAvailableHandler;

        /// <summary>
        /// Set to false, when no event should be called.
        /// </summary>
        Boolean FiresEvent { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is open.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is open; otherwise, <c>false</c>.
        /// </value>
        bool IsOpen { get; }

        /// <summary>
        /// True of the connection is tunnled. (DXT)
        /// </summary>
        Boolean IsTunnled { get; set; }

        /// <summary>
        /// Writes the data.
        /// </summary>
        /// <param name="data"></param>
        void Write(Object data);
    }
}
