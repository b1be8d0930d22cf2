/*
 * Records wireless M-Bus telegrams together with the GPS position at which each was received,
 * measured from a chosen start point. Two serial ports are used, one for the GPS receiver and one
 * for the M-Bus receiver. NMEA text from the GPS port goes through NmeaInterpreter, and its
 * PositionReceived event updates Latit and Longit. When the M-Bus port delivers a wireless
 * telegram, its handler re-attaches the GPS handler, waits for one fresh GPS read, and then adds a
 * row to MBusDeviceCollection. The locker keeps startPos from changing while a row is being
 * computed.
 */
using BRADEZA.SolviMex.Controls.WPF.BaseClasses;
using BRADEZA.SolviMex.Controls.WPF.Collections;
using BRADEZA.SolviMex.Controls.WPF.HelperClasses;
using BRADEZA.SolviMex.Core.HelperClasses;
using BRADEZA.SolviMex.Protocols;
using BRADEZA.SolviMex.Protocols.Gps;
using BRADEZA.SolviMex.Protocols.Objects;
using System;
using System.IO.Ports;
using System.Threading;

namespace BRADEZA.SolviMex.Controls.WPF.Windows.GpsSniffer
{
    public class GpsSnifferViewModel : ViewModelBase
    {
        public string[] gpsString;
        public string instring;
        /// <summary>
        /// Parse raises PositionReceived on the GPS port's event thread, not the UI thread.
        /// </summary>
        NmeaInterpreter GPS = new NmeaInterpreter();
        private SerialPort gpsComport;
        /// <summary>
        /// Shared by SetStartPosition and AddToTable.
        /// </summary>
        private object locker = new object();

        private double lat;
        private double lon;
        private GeoCoordinate startPos;


        public GpsSnifferViewModel()
        {
            startPos = new GeoCoordinate(0, 0);
            gpsComport = new SerialPort();
            MBusDeviceCollection = new ThreadSafeObservableCollection<WirelessGpsCoordinate>();
            wmbusComport = new SerialPort();
            // Subscribed once here; the port handlers are attached and detached separately.
            GPS.PositionReceived += GPS_PositionReceived;
        }

        public Command GpsConnectButtonCommand => new Command((() =>
        {
            if (gpsComport.IsOpen)
            {
                gpsComport.DataReceived -= gpsComport_DataReceived;
                gpsComport.Close();

            }
            else
            {

                // The handler is attached before Open so that the first chunk of data is not
                // missed.
                gpsComport.DataReceived += gpsComport_DataReceived;
                gpsComport.PortName = GpsPort;
                gpsComport.BaudRate = 9600;
                gpsComport.Parity = Parity.None;
                gpsComport.DataBits = 8;
                gpsComport.StopBits = StopBits.One;
                try
                {
                    gpsComport.Open();
                }
                catch
                {
                    // A port that fails to open keeps no handler, so a later Open reads each chunk once.
                    gpsComport.DataReceived -= gpsComport_DataReceived;
                    throw;
                }

            }


        }), true);


        public double Latit { get => lat; set { lat = value; NotifyPropertyChanged(nameof(Latit)); } }
        public double Longit { get => lon; set { lon = value; NotifyPropertyChanged(nameof(Longit)); } }
        public ThreadSafeObservableCollection<WirelessGpsCoordinate> MBusDeviceCollection { get; set; }
        public Command SetStartPositionCommand => new Command((() =>
        {
           
                lock(locker)
                    {
                    // Before any GPS fix this is 0,0, the same as the constructor's default.
                    startPos = new GeoCoordinate(Latit, Longit);
                    StartPosition = startPos.ToString();
                }
            


        }), true);
        private string start = string.Empty;

        private SerialPort wmbusComport;


        public string StartPosition { get => start; set { start = value; NotifyPropertyChanged(nameof(StartPosition)); } }

        /// <summary>
        /// The serial ports of the GPS receiver and of the wireless M-Bus receiver.
        /// </summary>
        public string GpsPort { get; set; } = "COM1";
        /// <summary>
        /// Both ports default to COM1, so at least one must be changed before both can be open at
        /// once.
        /// </summary>
        public string WmbusPort { get; set; } = "COM1";

        public Command WmbusConnectButtonCommand => new Command((() =>
        {
            if (wmbusComport.IsOpen)
            {
                wmbusComport.DataReceived -= wmbusComport_DataReceived;
                wmbusComport.Close();

            }
            else
            {

                wmbusComport.DataReceived += wmbusComport_DataReceived;
                wmbusComport.PortName = WmbusPort;
                wmbusComport.BaudRate = 115200;
                wmbusComport.Parity = Parity.None;
                wmbusComport.DataBits = 8;
                wmbusComport.StopBits = StopBits.One;
                try
                {
                    wmbusComport.Open();
                }
                catch
                {
                    // A port that fails to open keeps no handler, so a later Open reads each chunk once.
                    wmbusComport.DataReceived -= wmbusComport_DataReceived;
                    throw;
                }

            }


        }), true);


        public override bool ModelHasError()
        {
            return false;
        }

        /// <summary>
        /// The GPS handler sets this after one read, and the M-Bus handler waits on it.
        /// </summary>
        AutoResetEvent reset = new AutoResetEvent(false);
        private void AddToTable(WirelessMBusTelegramObject telegram)
        {
            if (telegram != null)
            {
                lock(locker)
                    {
                    WirelessGpsCoordinate tmp = new WirelessGpsCoordinate();
                    GeoCoordinate now = new GeoCoordinate(Latit, Longit);
                    tmp.FieldStrength = telegram.SignalStrength.ToString();
                    tmp.Id = telegram.Header.IdentificationNumber.ToString();
                    tmp.Coordinates = now;
                    // Both the distance and the course angle are measured from startPos, the point
                    // captured by SetStartPositionCommand, to the current position.
                    tmp.Distance = now.DistanceKM(startPos).ToString();
                    tmp.Angle = GeoCoordinate.CourseAngle(startPos, now).ToString();
                    MBusDeviceCollection.Add(tmp);
                } 


            }




        }

        private void GPS_PositionReceived(GeoCoordinate coordinate)
        {
            Latit = coordinate.Latitude.DecGrad;
            Longit = coordinate.Longitude.DecGrad;

        }

        private void gpsComport_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            // The pause lets more NMEA text arrive, so one ReadExisting is more likely to hold
            // whole sentences.
            Thread.Sleep(500);
            if (gpsComport.IsOpen)
            {
                string instr = gpsComport.ReadExisting();
                {
                    if (instr != null)
                    {
                        // A chunk starting with "$" begins a new buffer; any other chunk is
                        // appended, so a sentence split across two reads is joined. The whole
                        // buffer is parsed again after each append.
                        if (instr.StartsWith("$"))
                            instring = instr;
                        else
                            instring += instr;
                        // Split with no arguments splits on whitespace, so CR/LF line ends
                        // separate the sentences.
                        gpsString = instring.Split();
                        foreach (string strval in gpsString)
                        {
                            GPS.Parse(strval);

                        }
                    }
                    // The handler detaches itself after one read, so after the first read
                    // positions update only when the M-Bus handler asks for one.
                    gpsComport.DataReceived -= gpsComport_DataReceived;
                    reset.Set();
                }
            }



        }

        private void wmbusComport_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            // The pause lets a telegram arrive fully before BytesToRead is taken as its length.
            Thread.Sleep(150);
            if (wmbusComport.IsOpen)
            {
               
                byte[] data = new byte[0];
                data = new byte[wmbusComport.BytesToRead];
                wmbusComport.Read(data, 0, data.Length);
                
                if (data.Length != 0)
                    TraceHelper.Trace(data, false, "", false);

                if (data.Length == 0)
                {
                    return;
                }
                // The factory may return null for data it does not recognise; the ?. below then
                // yields a null telegram.
                IInterpreter inter = new ProtocolInterpreterFactory().GetInterpreter(data);
                // Only a wireless telegram gets a row; a wired frame or unknown data is skipped.
                WirelessMBusTelegramObject telegram = inter?.InterpreteData(data, false, false) as WirelessMBusTelegramObject;
                if (telegram != null)
                {
                    // A position read earlier (such as the one for the start point) does not count.
                    reset.Reset();
                    gpsComport.DataReceived += gpsComport_DataReceived;

                    // Blocks this port's event thread until the GPS handler has read once. If the
                    // GPS port is closed or silent, the wait gives up and the last position is used.
                    if (!reset.WaitOne(2000))
                        gpsComport.DataReceived -= gpsComport_DataReceived;
                    // ReceivedAt holds the name of the port the telegram came in on.
                    telegram.ReceivedAt = wmbusComport.PortName;



                    AddToTable(telegram);
                }
            }

        }
    }
}
