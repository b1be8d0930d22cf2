/*
 * Holds the live M-Bus state of a device, namely the bus current and flags for short circuit,
 * overload, scanning and daily scanning. All of it is exposed as bindable properties that notify
 * through ModelBase. Current is rounded to one decimal place when stored.
 */
using System;
using BRADEZA.SolviMex.Core.Classes;

namespace BRADEZA.SolviMex.Core.Commands.MLogX.Model
{
    public class MbusStateValues : ModelBase
    {
        private double current;
        private bool hasMBusShort;
        private bool isDailyScanning;
        private bool isMBusOverload;
        private bool isMbusScanning;

        public double Current
        {
            get { return current; }
            set
            {
                // The raw incoming value is compared with the already rounded stored value. With
                // 1.2 stored, writing 1.23 counts as a change, stores Math.Round(1.23, 1) = 1.2
                // again and still notifies.
                if (current != value)
                {
                    // Math.Round with one digit uses round-half-to-even by default, so exact
                    // midpoints go to the even neighbour.
                    current = Math.Round(value, 1);
                    NotifyPropertyChanged(nameof(Current));
                }
            }
        }

        public bool HasMBusShort
        {
            get { return hasMBusShort; }
            set
            {
                if (value != hasMBusShort)
                {
                    hasMBusShort = value;
                    NotifyPropertyChanged(nameof(HasMBusShort));
                }
            }
        }

        public bool IsDailyScanning
        {
            get { return isDailyScanning; }
            // Has no change guard, so every write raises a notification.
            set
            {
                isDailyScanning = value;
                NotifyPropertyChanged(nameof(IsDailyScanning));
            }
        }

        public bool IsMBusOverload
        {
            get { return isMBusOverload; }
            set
            {
                if (value != isMBusOverload)
                {
                    isMBusOverload = value;
                    NotifyPropertyChanged(nameof(IsMBusOverload));
                }
            }
        }

        public bool IsMbusScanning
        {
            get { return isMbusScanning; }
            set
            {
                if (value != isMbusScanning)
                {
                    isMbusScanning = value;
                    NotifyPropertyChanged(nameof(IsMbusScanning));
                }
            }
        }
    }
}
