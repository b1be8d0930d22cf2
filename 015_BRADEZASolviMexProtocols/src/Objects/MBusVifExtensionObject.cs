/*
 * Interprets the extension byte in Value against the byte it follows, held in VifValue, and
 * exposes the results as text and a numeric factor. Both bytes have bit 7 removed before any
 * comparison, and the preceding byte then picks the table: 0x7D selects one, and any other value
 * falls through to a second table, whose multiplier rules apply only when that byte is 0x7B.
 * Description, Unit and Multiplier are recomputed on every read, and Multiplier relies on GetRange
 * to pull the exponent bits out of the extension byte, so both bytes must be set before any of
 * them is read.
 */
namespace BRADEZA.SolviMex.Protocols.Objects
{
    using BRADEZA.SolviMex.Extensions;
    using System;
    using System.Xml.Serialization;

    [XmlRoot(ElementName = "Vif-Extension", IsNullable = false)]
    public class MBusVifExtensionObject : MBusVibObject, IDisposable
    {
        private bool disposed = false;
        /// <summary>
        /// The preceding byte; it selects which code table the extension byte in Value is read
        /// against.
        /// </summary>
        private byte vifValue;

        public MBusVifExtensionObject()
        {
            this.VifValue = 0;
            this.Index = 0;
            this.Value = 0;
        }

        /// <summary>
        /// value is the extension byte itself and vifValue the byte it follows.
        /// </summary>
        public MBusVifExtensionObject(byte value, int index, byte vifValue)
        {
            this.VifValue = vifValue;
            this.Value = value;
            this.Index = index;
        }

        public string Description
        {
            get
            {
                return this.GetDescription();
            }
        }

        [XmlIgnore]
        public double Multiplier
        {
            get
            {
                return this.GetFactor();
            }
        }

        [XmlIgnore]
        public string Unit
        {
            get
            {
                return this.GetUnit();
            }
        }

        [XmlIgnore]
        public byte VifValue
        {
            get
            {
                return vifValue;
            }

            set
            {
                vifValue = value;
            }
        }

        /// <summary>
        /// Exponent bits of the extension byte, read only by GetFactor.
        /// </summary>
        [XmlIgnore]
        private int RangeCoding
        {
            get
            {
                return GetRange();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Guards against repeated calls so the base class is disposed only once.
            if (disposed)
            {
                return;
            }
            disposed = true;

            // Call base class implementation.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Tests the extension byte against ranges in order and returns the first hit. Under 0x7D,
        /// 0x24 to 0x29 all give the storage interval text and 0x23 or anything from 0x77 up gives
        /// the dummy text. Under any other preceding byte, for example 0x7B, code 0x15 lies in 0x14
        /// to 0x17 and gives reactive power, and an unmatched code gives the reserved text.
        /// </summary>
        private string GetDescription()
        {
            // Bit 7 only flags that another extension follows, so it is removed before the range
            // tests.
            byte vifeValue = (byte)(this.Value & 0x7F);

            if ((this.vifValue & 0x7F) == 0x7D)
            {
                if (vifeValue >= 0x00 && vifeValue < 0x04)
                {
                    return FDExtensionIndicators.Credit.GetEnumDescription();
                }
                else if (vifeValue >= 0x04 && vifeValue < 0x08)
                {
                    return FDExtensionIndicators.Debit.GetEnumDescription();
                }
                else if (vifeValue >= 0x24 && vifeValue < 0x2A)
                {
                    return FDExtensionIndicators.StorageInteval.GetEnumDescription();
                }
                else if (vifeValue >= 0x2C && vifeValue < 0x30)
                {
                    return FDExtensionIndicators.TimeSinceLastReadOut.GetEnumDescription();
                }
                else if (vifeValue >= 0x31 && vifeValue < 0x34)
                {
                    return FDExtensionIndicators.DurationOfTarif.GetEnumDescription();
                }
                else if (vifeValue >= 0x34 && vifeValue < 0x3A)
                {
                    return FDExtensionIndicators.PeriodOfTarif.GetEnumDescription();
                }
                else if (vifeValue >= 0x3C && vifeValue < 0x40)
                {
                    return FDExtensionIndicators.RatedIntervallCommunication.GetEnumDescription();
                }
                else if (vifeValue >= 0x40 && vifeValue < 0x50)
                {
                    return FDExtensionIndicators.Volts.GetEnumDescription();
                }
                else if (vifeValue >= 0x50 && vifeValue < 0x60)
                {
                    return FDExtensionIndicators.Ampere.GetEnumDescription();
                }
                else if (vifeValue >= 0x68 && vifeValue < 0x6C)
                {
                    return FDExtensionIndicators.DurationLastKumulation.GetEnumDescription();
                }
                else if (vifeValue >= 0x6C && vifeValue < 0x70)
                {
                    return FDExtensionIndicators.BatteryPowerOnTime.GetEnumDescription();
                }
                else if (vifeValue >= 0x77 || vifeValue == 0x23)
                {
                    return FDExtensionIndicators.Dummy.GetEnumDescription();
                }
                else if ((vifeValue & 0x70) == 0x50)
                {
                    return ((FDExtensionIndicators)(vifeValue & 0x70)).GetEnumDescription();
                }
                else if ((vifeValue & 0x70) == 0x40)
                {
                    return ((FDExtensionIndicators)(vifeValue & 0x70)).GetEnumDescription();
                }

                // Example: code 0x30 lies between the listed ranges, so its own value is cast to
                // the enum and that member's description is returned.
                return ((FDExtensionIndicators)(vifeValue & 0x7F)).GetEnumDescription();
            }
            else
            {
                // The 0x08 to 0x09 range sits in the same condition as 0x00 to 0x01 and 0x0C to
                // 0x0F, so all three give the energy text.
                if ((vifeValue >= 0x00 && vifeValue < 0x02) ||
                    (vifeValue >= 0x0C && vifeValue < 0x10) ||
                    (vifeValue >= 0x08 && vifeValue < 0x0A))
                {
                    return VIFDescriptions.Energy;
                }
                else if (vifeValue >= 0x02 && vifeValue < 0x04)
                {
                    return VIFDescriptions.ReactiveEnergy;
                }
                else if (vifeValue >= 0x04 && vifeValue < 0x06)
                {
                    return VIFDescriptions.ApparentEnergy;
                }
                else if (vifeValue >= 0x14 && vifeValue < 0x18)
                {
                    return VIFDescriptions.ReactivePower;
                }
                else if ((vifeValue >= 0x10 && vifeValue < 0x12) || (vifeValue >= 0x20 && vifeValue < 0x22))
                {
                    return VIFDescriptions.Volume;
                }
                else if (vifeValue >= 0x18 && vifeValue < 0x1A)
                {
                    return VIFDescriptions.Mass;
                }
                else if (vifeValue >= 0x1A && vifeValue < 0x1C)
                {
                    return VIFDescriptions.RelativeHumidity;
                }
                else if ((vifeValue >= 0x28 && vifeValue < 0x2A) || (vifeValue >= 0x30 && vifeValue < 0x32))
                {
                    return VIFDescriptions.Power;
                }
                else if (vifeValue == 0x2A)
                {
                    return VIFDescriptions.PhaseUU;
                }
                else if (vifeValue == 0x2B)
                {
                    return VIFDescriptions.PhaseUI;
                }
                else if (vifeValue >= 0x2C && vifeValue < 0x30)
                {
                    return VIFDescriptions.Frequency;
                }
                else if (vifeValue >= 0x54 && vifeValue < 0x58)
                {
                    return VIFDescriptions.ApperentPower;
                }
                else if (vifeValue >= 0x74 && vifeValue < 0x78)
                {
                    return VIFDescriptions.ColdWarmTemperatureBoundery;
                }
                else if (vifeValue >= 0x78 && vifeValue < 0x80)
                {
                    return VIFDescriptions.CumMaxPower;
                }

                return VIFDescriptions.Reserved;
            }
        }

        /// <summary>
        /// Returns ten raised to RangeCoding plus an offset that depends on the code group; a
        /// preceding byte other than 0x7D or 0x7B, or a code outside the listed groups, leaves the
        /// factor at 1.
        /// </summary>
        private double GetFactor()
        {
            double factor = 1.0;
            byte vif = (byte)(this.vifValue & 0x7F);
            byte vife = (byte)(this.Value & 0x7F);

            // Compared after dropping bit 7, so 0xFD and 0x7D take the same branch.
            if (vif == 0x7D)
            {
                if ((vife & 0x70) == 0x50)
                {
                    // Current codes: the exponent is the low nibble minus 12, so 0x55 gives 10^-7
                    // and 0x5C gives 1.
                    factor = 1.0 * Math.Pow(10, this.RangeCoding - 12);
                }
                else if ((vife & 0x70) == 0x40)
                {
                    // Voltage codes: the low nibble minus 9, so 0x47 gives 10^-2 and 0x49 gives 1.
                    factor = 1.0 * Math.Pow(10, this.RangeCoding - 9);
                }
            }
            else if (vif == 0x7B)
            {
                // RangeCoding is one bit for these groups except 0x0C to 0x0F, where it is two, so
                // 0x00 gives 0.1, 0x01 gives 1 and 0x0F gives 100.
                if ((vife >= 0x00 && vife < 0x02) ||
                    (vife >= 0x0C && vife < 0x10) ||
                    (vife >= 0x08 && vife < 0x0A) ||
                    (vife >= 0x1A && vife < 0x1C) ||
                    (vife >= 0x28 && vife < 0x2A) ||
                    (vife >= 0x30 && vife < 0x32))
                {
                    return factor = 1.0 * Math.Pow(10, this.RangeCoding - 1);
                }
                else if ((vife >= 0x14 && vife < 0x18) ||
                    (vife >= 0x2C && vife < 0x30) ||
                    (vife >= 0x54 && vife < 0x58) ||
                    (vife >= 0x74 && vife < 0x78))
                {
                    // Example: 0x16 has RangeCoding 2, so the factor is 10^-1; 0x77 has 3 and
                    // gives 1.
                    int pow = this.RangeCoding - 3;
                    return factor = 1.0 * Math.Pow(10, pow);
                }
                else if (vife >= 0x02 && vife < 0x06)
                {
                    // Reactive and apparent energy: 10^n kVARh and kVAh.
                    return factor = 1.0 * Math.Pow(10, this.RangeCoding);
                }
                else if ((vife >= 0x10 && vife < 0x12) || (vife >= 0x18 && vife < 0x1A))
                {
                    // Volume and mass: 0x11 has RangeCoding 1 and gives 10^3, while 0x18 gives
                    // 100.
                    return factor = 1.0 * Math.Pow(10, this.RangeCoding + 2);
                }
                else if (vife >= 0x78 && vife <= 0x7F)
                {
                    // RangeCoding here is the low three bits, so 0x78 gives 10^-3 and 0x7B gives
                    // 1.
                    return factor = 1.0 * Math.Pow(10, this.RangeCoding - 3);
                }

                return factor;
            }

            return factor;
        }

        /// <summary>
        /// Gives the exponent field of the extension code. 0x7D codes in 0x4x and 0x5x use the low
        /// nibble. For 0x7B, codes 0x78 to 0x7F use three bits; the groups at 0x0C, 0x14, 0x2C,
        /// 0x54 and 0x74 use two bits; every other code uses bit 0. Other preceding bytes give 0.
        /// </summary>
        private int GetRange()
        {
            int range = 0;

            if ((byte)(this.vifValue & 0x7F) == 0x7D)
            {
                int vifeValue = this.Value & 0x7F;

                if ((vifeValue & 0x70) == 0x50)
                {
                    range = vifeValue & 0xF;
                }
                else if ((vifeValue & 0x70) == 0x40)
                {
                    range = vifeValue & 0xF;
                }
            }
            else if ((byte)(this.vifValue & 0x7F) == 0x7B)
            {
                int vifeValue = this.Value & 0x7F;

                // Tested before the switch because codes 0x78 to 0x7F carry three exponent bits;
                // 0x7E gives 6.
                if ((vifeValue & 0x78) == 0x78)
                {
                    range = vifeValue & 0x07;
                }
                else
                {
                    // Masking with 0x7C maps each group of four codes to its base, so 0x16 selects
                    // case 0x14 and keeps two bits, giving 2, while 0x11 falls to the default and
                    // keeps bit 0, giving 1.
                    switch (vifeValue & 0x7C)
                    {
                        case 0x0C:
                        case 0x14:
                        case 0x74:
                        case 0x54:
                        case 0x2C:
                            range = vifeValue & 0x03;
                            break;

                        default:
                            range = vifeValue & 0x01;
                            break;
                    }
                }
            }

            return range;
        }

        /// <summary>
        /// Picks the unit text with the same split on the preceding byte as GetDescription,
        /// returning an empty string when no range matches.
        /// </summary>
        private string GetUnit()
        {
            byte vifeValue = (byte)(this.Value & 0x7F);

            if ((this.vifValue & 0x7F) == 0x7D)
            {
                if ((vifeValue >= 0x24 && vifeValue < 0x28) ||
                    (vifeValue >= 0x2C && vifeValue < 0x30) ||
                    (vifeValue >= 0x31 && vifeValue < 0x34) ||
                    (vifeValue >= 0x34 && vifeValue < 0x38) ||
                    (vifeValue >= 0x3C && vifeValue < 0x40))
                {
                    // The low two bits pick the time unit, so 0x25 and 0x3D both map to enum value
                    // 1.
                    return ((VifTimeUnits)(vifeValue & 0x03)).GetEnumDescription();
                }
                else if (vifeValue == 0x28 || vifeValue == 0x38)
                {
                    // These fixed codes follow the 0x24 to 0x27 and 0x34 to 0x37 ranges, so the
                    // low-bit lookup above never reaches them.
                    return VifDateTimeUnits.Month.GetEnumDescription();
                }
                else if (vifeValue == 0x29 || vifeValue == 0x39)
                {
                    return VifDateTimeUnits.Year.GetEnumDescription();
                }
                else if (vifeValue >= 0x40 && vifeValue < 0x50)
                {
                    return VifUnits.Volt;
                }
                else if (vifeValue >= 0x50 && vifeValue < 0x60)
                {
                    return VifUnits.Ampere;
                }
                else if (vifeValue >= 0x68 && vifeValue < 0x70)
                {
                    // Codes 0x68 to 0x6F also use their low two bits, here as a date-time unit, so
                    // 0x6A and 0x6E give the same value 2.
                    return ((VifDateTimeUnits)(vifeValue & 0x03)).GetEnumDescription();
                }
                else if (vifeValue == 0x71)
                {
                    return VifUnits.ReceptionLevel;
                }
                else if (vifeValue == 0x74)
                {
                    return VifDateTimeUnits.Day.GetEnumDescription();
                }

                // Under 0x7D any other code, such as 0x30, has no unit.
                return string.Empty;
            }
            else
            {
                // Any preceding byte other than 0x7D reaches this table, not only 0x7B.
                if (vifeValue >= 0x00 && vifeValue < 0x02)
                {
                    return VifUnits.EnergyMWh;
                }
                else if (vifeValue >= 0x0C && vifeValue < 0x10)
                {
                    return VifUnits.EnergyMCal;
                }
                else if (vifeValue >= 0x08 && vifeValue < 0x0A)
                {
                    return VifUnits.EnergyGJ;
                }
                else if (vifeValue >= 0x02 && vifeValue < 0x04)
                {
                    return VifUnits.ReactiveEnergykVARh;
                }
                else if (vifeValue >= 0x04 && vifeValue < 0x06)
                {
                    return VifUnits.ApparentEnergykVAh;
                }
                else if (vifeValue >= 0x14 && vifeValue < 0x18)
                {
                    return VifUnits.ReactivePowerkVAR;
                }
                else if (vifeValue >= 0x10 && vifeValue < 0x12)
                {
                    return VifUnits.Volumem3;
                }
                else if (vifeValue >= 0x20 && vifeValue < 0x22)
                {
                    // 0x21 is the only code in this pair with its own unit; 0x20 uses the plain
                    // cubic-foot text.
                    return vifeValue == 0x21 ? VifUnits.Volume01ft3 : VifUnits.Volumeft3;
                }
                else if (vifeValue >= 0x18 && vifeValue < 0x1A)
                {
                    return VifUnits.MassTone;
                }
                else if (vifeValue >= 0x1A && vifeValue < 0x1C)
                {
                    return VifUnits.Percentage;
                }
                else if (vifeValue >= 0x28 && vifeValue < 0x2A)
                {
                    return VifUnits.PowerMW;
                }
                else if (vifeValue >= 0x30 && vifeValue < 0x32)
                {
                    return VifUnits.PowerGJh;
                }
                else if (vifeValue >= 0x2C && vifeValue < 0x30)
                {
                    return VifUnits.Frequency;
                }
                else if ((vifeValue >= 0x34 && vifeValue < 0x38) ||
                    (vifeValue >= 0x54 && vifeValue < 0x58))
                {
                    // Two separate ranges share the apparent power unit.
                    return VifUnits.ApparentPowerkVA;
                }
                else if (vifeValue == 0x71)
                {
                    return VifUnits.ReceptionLevel;
                }
                else if (vifeValue >= 0x74 && vifeValue < 0x78)
                {
                    return VifUnits.TemperatureBoundaryC;
                }
                else if (vifeValue >= 0x78 && vifeValue <= 0x7F)
                {
                    return VifUnits.ComulMaxPowerW;
                }

                // Codes outside every range, such as 0x06, have no unit here.
                return string.Empty;
            }
        }
    }
}
