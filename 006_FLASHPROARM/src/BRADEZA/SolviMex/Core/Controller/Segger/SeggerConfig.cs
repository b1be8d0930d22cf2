using System.ComponentModel;

namespace BRADEZA.SolviMex.Core.Controller.Segger
{
    /// <summary>
    /// The files the production page flashes: the bootloader, written by the J-Link probe at
    /// address 0, and the firmware, copied onto the drive the started logger shows.
    /// </summary>
    public class SeggerConfig : INotifyPropertyChanged
    {
        private string firmwareFile;
        private string bootLoaderFile;

        public event PropertyChangedEventHandler PropertyChanged;

        public string FirmwareFile
        {
            get { return firmwareFile; }
            set
            {
                firmwareFile = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FirmwareFile)));
            }
        }

        public string BootLoaderFile
        {
            get { return bootLoaderFile; }
            set
            {
                bootLoaderFile = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BootLoaderFile)));
            }
        }
    }
}
