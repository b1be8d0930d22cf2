using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Protocols.Objects
{
   /// <summary>
   ///    Einzelobjekt für einen Wert mit Einheit und Wertinformation innerhalb von <seealso cref="MBusVifsObject" />.
   /// </summary>
   public class MBusVifObject : MBusVibObject, IDisposable
   {
      #region Fields

      private bool disposed;

      /// <summary>
      ///    Speichert die ursprünglichen Rohdaten.
      /// </summary>
      private byte[] rawData;

      #endregion

      #region Constructors and Destructors

      /// <summary>
      ///    Erstellt eine Instanz von <see cref="MBusVifObject" />.
      /// </summary>
      /// <param name="data">Der Wert für die Codierung.</param>
      public MBusVifObject(byte data)
      {
         Vifes = new List<MBusVifExtensionObject>();
         VarLength = 0;
         Value = data;
      }

      /// <summary>
      ///    Erstelle eine Instanz von <see cref="MBusVifObject" />.
      /// </summary>
      /// <param name="prevVifObject">Das Objekt aus dem die Eigenschaften geholt weden.</param>
      public MBusVifObject(MBusVifObject prevVifObject)
      {
         // The list is copied, so adding or removing extensions later does not change
         // prevVifObject's list; the extension objects themselves are shared.
         Vifes = new List<MBusVifExtensionObject>(prevVifObject.Vifes);
         VarLength = prevVifObject.VarLength;
         Value = prevVifObject.Value;
      }

      /// <summary>
      ///    Erstellt eine Instanz von <see cref="MBusVifObject" />.
      /// </summary>
      /// <param name="value">Der zu interpretierende Wert.</param>
      /// <param name="index">Die Indexposition in der zu intepretierenden Datenstruktur.</param>
      public MBusVifObject(byte value, int index)
      {
         Value = value;
         Vifes = new List<MBusVifExtensionObject>();
         Index = index;
      }

      /// <summary>
      ///    Erstellt eine Instanz von <see cref="MBusVifObject" />.
      /// </summary>
      /// <param name="data">Der zu interpretierende Wert.</param>
      public MBusVifObject(byte[] data)
      {
         Vifes = new List<MBusVifExtensionObject>();
         VarLength = 0;

         // An empty array leaves Value at its default, but rawData still keeps the empty array.
         if (data.Length != 0)
            Value = data[0];

         rawData = data;
      }

      /// <summary>
      ///    Erstellt eine Instanz von <see cref="MBusVifObject" />.
      /// </summary>
      public MBusVifObject()
      {
         VarLength = 0;
         Vifes = new List<MBusVifExtensionObject>();
      }

      #endregion

      #region Properties

      /// <summary>
      ///    Gestattet die Zuweisung einer Hexadezimalzeichenkette für den VIF-Wert.
      /// </summary>
      [XmlIgnore]
      public string RawData
      {
         // This throws if rawData was never set, which is the case after every constructor except
         // the one taking a byte array.
         get { return rawData.ToHexString(false, true, false); }
         set { rawData = value.ToBytes(); }
      }

      /// <summary>
      ///    Stellt den Unterungswert des decodierten Wertes im VIF zur Verfügung.
      /// </summary>
      [XmlIgnore]
      public string UnitPrefix => GetUnitPrefix();

      /// <summary>
      ///    Liefert die Länge der ins <see cref="Vifes" /> enthaltenen VIF-Extensions-Definitionen.
      /// </summary>
      [XmlIgnore]
      public int VarLength { get; set; }

      /// <summary>
      ///    Stellt die Eigenschaft zur Verfügung, um ein <see cref="MBusVifExtensionObject" />-Objekt für ein VIF vorzusehen.
      /// </summary>
      [XmlArray("Vif-Extensions", IsNullable = false)]
      [XmlArrayItem("Vif-Extension")]
      public List<MBusVifExtensionObject> Vifes { get; private set; }

      /// <summary>
      ///    Gestattet die Zuweisung von Vif-Extensions-Werten.
      /// </summary>
      [XmlIgnore]
      public byte[] VifeValues
      {
         get { return Vifes.Select(c => c.Value).ToArray(); }
         set
         {
            // Assigning replaces all extensions and ignores the limit of 10 that AddVifEToVif
            // applies.
            Vifes.Clear();
            foreach (byte b in value)
            {
               MBusVifExtensionObject vif = new()
               {
                  Value = b,
               };
               Vifes.Add(vif);
            }
         }
      }

      /// <summary>
      ///    Stellt den elementspezifischen Multiplikator zur Errechnung des Nettowertes.
      /// </summary>
      [XmlIgnore]
      public double Factor => GetFactor();

      /// <summary>
      ///    Erhält und setzt den Korrekturfaktor für die Berechnung des Wertes.
      /// </summary>
      [XmlIgnore]
      internal double CorrectionFactor { get; set; }

      /// <summary>
      ///    Holt das codierte Bit für die Bereichsinterpretation.
      /// </summary>
      [XmlIgnore]
      internal int RangeCoding => InterpretRange();

      /// <summary>
      ///    Liefert die zugehörige VIF-Einheit.
      /// </summary>
      [XmlIgnore]
      internal string Unit => UnitPrefix + GetUnit();

      /// <summary>
      ///    Liefert die elementspezifische Beschreibung des Wertes im VIF.
      /// </summary>
      [XmlIgnore]
      internal string ValueDescription => ReturnValueDescription();

      /// <summary>
      ///    Liefert den Integralwert des im Messwertinformationsfeld codierten Wertes.
      /// </summary>
      [XmlIgnore]
      internal VifIntegralValues VifIntegralValue => GetIntegratedValue();

      #endregion

      #region  Methods

      /// <summary>
      ///    Sucht nach der übergebenen VIF.
      /// </summary>
      /// <param name="search">Das zu suchende VIF.</param>
      /// <returns>Der Rückgabewert zeigt an ob die VIF existiert.</returns>
      public bool ExistExtension(byte search)
      {
         for (int i = 0; i < Vifes.Count; i++)
         {
            if (Vifes[i].Value != search) continue;

            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      ///    Ermittelt den SI-Prefix für die Einheit
      /// </summary>
      /// <returns>Die Stringrepräsentation des SI-Prefixes.</returns>
      public string GetUnitPrefix()
      {
         // Reading Factor also resets and recomputes CorrectionFactor, so value on the next line
         // depends on this read happening first.
         double factor = Factor;
         string unit = string.Empty;
         // The cast truncates toward zero, so a factor of 0.05 gives order -1, not -2. A factor of
         // zero or less makes Log10 return -infinity or NaN, and the cast does not give a
         // meaningful order.
         int order = (int)Math.Log10(factor);
         double value = 1 * factor * CorrectionFactor;
         // Volumes and volume flows take their prefix, in the cases below, relative to GetUnit's litres.
         bool volume = VifIntegralValue is VifIntegralValues.Volumem3 or VifIntegralValues.VolumeFlowm3H or VifIntegralValues.VolumeFlowm3Min or VifIntegralValues.VolumeFlowm3S;

         switch (order)
         {
            case 0:
               unit = string.Empty;
               break;
            case -1:
               // Here, and in the cases below, the listed codes print the numeric scale instead of
               // an SI prefix. Example: a factor of 0.1 with a correction of 1 gives "0.1 ",
               // formatted in the current culture.
               if (Value != 0x66 && Value != 0xFD && Vifes.Any() && Vifes[0].Value != 0x1A)
                  unit = "100 m";
               else
                  unit = $"{value} ";

               break;
            case -2:
               if (volume)
                  unit = "10 ";
               else if (Value != 0x59 && Value != 0x65)
                  unit = "10 m";
               else
                  unit = $"{value} ";

               break;
            case -3:
               if (!volume)
               {
                  if (Value == 0xFB && Vifes.Count > 0 && ((Vifes[0].Value & 127) >= 0x2C) && ((Vifes[0].Value & 127) < 0x30))
                     unit = "m";
                  else
                  {
                     if (Value != 0xFB && Value != 0xFD || Vifes.Count <= 0 || ((Vifes[0].Value & 127) < 0x34 || (Vifes[0].Value & 127) >= 0x38) && ((Vifes[0].Value & 127) < 0x54 || (Vifes[0].Value & 127) >= 0x60) && ((Vifes[0].Value & 127) < 0x14 || (Vifes[0].Value & 127) >= 0x18))
                        unit = "m";
                     else
                        unit = $"{value} ";
                  }
               }

               break;
            case -4:
               // For volume values, GetUnit switches to litres between 1e-6 and 1e-2, so the
               // prefix here is relative to litres. Example: 1e-4 m³ is shown as "100 m" followed
               // by "l".
               if (volume)
                  unit = "100 m";
               else if (Value != 0x13 && Value != 0x93 && Value != 0x3B)
                  unit = "100 μ";
               else
                  unit = "100 m";

               break;
            case -5:
               if (volume)
                  unit = "10 m";
               else if (Value != 0x13 && Value != 0x93 && Value != 0x3B)
                  unit = "10 μ";
               else
                  unit = "100 m";

               break;
            case -6:
               if (volume)
                  unit = "m";
               else if (Value != 0x13 && Value != 0x93 && Value != 0x3B)
                  unit = "μ";
               else
                  unit = "m";

               break;
            case 3:
               unit = "k";
               break;
            case 4:
               unit = "10 k";
               break;
            case 5:
               unit = "100 k";
               break;
            case 6:
               unit = "M";
               break;
            case 9:
               unit = "T";
               break;
            default:
               unit = $"{value} ";
               break;
         }

         // The first extension of an FB code is its quantity, not a scaling extension.
         int i = VifIntegralValue == VifIntegralValues.LinearExtensionFB ? 1 : 0;
         double vifeFactor = 0;

         // Scaling extensions 112 to 123, masked with 127, are summed here. A non-zero sum
         // replaces the prefix with the numeric factor.
         if (VifIntegralValue != VifIntegralValues.LinearExtensionFD)
            while (i < Vifes.Count)
            {
               byte code = (byte)(Vifes[i].Value & 127);

               if (code is >= 120 and <= 123)
                  vifeFactor += Math.Pow(10.0, ((code & 3) - 3));
               else if (code is >= 112 and <= 119)
                  vifeFactor += Math.Pow(10.0, ((code & 7) - 6));

               i++;
            }

         string result = string.Empty;

         // The numeric factor is the one the normaliser uses (value): Factor, which already includes
         // the codes 120 to 123, times CorrectionFactor (codes 112 to 119). On GetUnit's litre base the
         // scale is in litres. Example: VIF 0x93 with code 122 gives 10^-4 m³, shown as "0.1 l".
         if (vifeFactor > 0)
            result = $"{value * (GetUnit().StartsWith('l') ? 1000 : 1)} ";
         else
            result = result + unit;

         return result;
      }

      /// <summary>
      ///    Holt den Basiswert der einzelnen Monate und Tage.
      /// </summary>
      /// <param name="value">Der zu wandelnde Wert.</param>
      /// <returns>Der Time-Base-Wert.</returns>
      internal static VifTimeUnits GetTimeBase(int value)
      {
         // No range check is done. Callers pass RangeCoding & 15, so the value is 0 to 15, and
         // values outside the enum are cast through unchanged.
         return (VifTimeUnits)value;
      }

      /// <summary>
      ///    Fügt ein Vif-Extension Object zum Vifes hinzu.
      /// </summary>
      /// <param name="vifExtension">Das hinzuzufügende Extension-Element.</param>
      internal void AddVifEToVif(MBusVifExtensionObject vifExtension)
      {
         // VIFEs are only allowed 10 times
         if (Vifes.Count < 10)
            Vifes.Add(vifExtension);
      }

      /// <inheritdoc />
      protected override void Dispose(bool disposing)
      {
         // The guard makes repeated Dispose calls harmless, and the list is cleared only once.
         if (disposed)
            return;

         Vifes.Clear();
         disposed = true;
         base.Dispose(disposing);
      }

      /// <summary>
      ///    Berechnet den Multiplikationsfaktor.
      /// </summary>
      /// <returns>Der Multiplikationsfaktor.</returns>
      private double GetFactor()
      {
         double factor = 1;
         int count = 0;

         // The correction is reset on every call. Only the last code of 125 or 112 to 119 in the
         // list takes effect.
         CorrectionFactor = 1;

         // InterpretRange returns only values from 0 to 7, so this check never throws for those
         // results.
         if (RangeCoding is int.MaxValue or int.MinValue)
            throw new ArgumentOutOfRangeException("Wert liegt außerhalb des Bereiches.");

         switch (VifIntegralValue)
         {
            case VifIntegralValues.EnergyWH:
            case VifIntegralValues.MassKg:
            case VifIntegralValues.PowerW:
            case VifIntegralValues.MassFlowkgh:
            case VifIntegralValues.TemperaturFlow:
            case VifIntegralValues.TemperaturReturn:
            case VifIntegralValues.TemperatureDifference:
            case VifIntegralValues.TemperatureExternal:
            case VifIntegralValues.Pressurebar:
               // The exponent comes from the low bits of the code. Example: RangeCoding 3 gives
               // 10^0 = 1, so the value is in Wh or kg as read; RangeCoding 0 gives 0.001.
               factor = 1 * Math.Pow(10, RangeCoding - 3);
               break;
            case VifIntegralValues.EnergyJ:
               factor = 1 * Math.Pow(10, RangeCoding);
               break;
            case VifIntegralValues.Volumem3:
            case VifIntegralValues.VolumeFlowm3H:
               // Example: RangeCoding 2 gives 10^-4 m³, which is 0.1 l.
               factor = 1 * Math.Pow(10, RangeCoding - 6);
               break;
            case VifIntegralValues.PowerJH:
               factor = 1 * Math.Pow(10, RangeCoding);

               break;
            case VifIntegralValues.VolumeFlowm3Min:
               factor = 1 * Math.Pow(10, RangeCoding - 7);
               break;
            case VifIntegralValues.VolumeFlowm3S:
               factor = 1 * Math.Pow(10, RangeCoding - 9);
               break;
            case VifIntegralValues.LinearExtensionFD:
               if (Vifes.Any())
                  factor = Vifes[0].Multiplier;

               // The first extension of an FD or FB code defines the quantity itself. Skipping it
               // keeps it out of the scaling loop below.
               count++;
               break;
            case VifIntegralValues.LinearExtensionFB:
               if (Vifes.Any())
                  factor = Vifes[0].Multiplier;

               count++;
               break;
            default:
               factor = 1;
               break;
         }

         while (count < Vifes.Count)
         {
            byte code = (byte)(Vifes[count].Value & 127);

            // Codes 120 to 123 multiply the factor by 10^-3 to 10^0.
            if (code is < 124 and >= 120)
               factor *= Math.Pow(10.0, ((code & 3) - 3));

            if (code == 125)
               CorrectionFactor = Math.Pow(10.0, 3);
            else if (code is >= 112 and <= 119)
               if ((code & 112) == 112)
                  CorrectionFactor = Math.Pow(10.0, ((code & 7) - 6));

            count++;
         }

         return factor;
      }

      /// <summary>
      ///    Holt den gültigen Integralwert für das Messinformationsfeld.
      /// </summary>
      /// <returns>Der gültige Integralwert.</returns>
      private VifIntegralValues GetIntegratedValue()
      {
         byte info = (byte)(Value & 127);

         // Codes 0x6C to 0x6F and 0x78 to 0x7F are returned as the raw enum value, masked with
         // 127.
         if (info is (>= 0 and < 0x6C) or (>= 0x70 and < 0x78))
         {
            byte tempValue = (byte)(info & 0x78);

            // These groups carry 2 range bits, so only the low 2 bits are cleared. Bit 7, the
            // extension flag, is kept here, which differs from the other branch.
            if (tempValue == 0x68 || tempValue == 32 || tempValue == 0x70 || tempValue == 0x24 || tempValue == 0x60 || tempValue == 0x64 || tempValue == 0x58 || tempValue == 0x5C)
            {
               return (VifIntegralValues)(byte)(Value & 124);
            }

            // These groups carry 3 range bits, which are cleared by the 0x78 mask.
            if (tempValue == 0x8 || tempValue == 0x00 || tempValue == 0x10 || tempValue == 0x30 || tempValue == 0x28 || tempValue == 0x38 || tempValue == 0x40 || tempValue == 0x48 || tempValue == 0x50 || tempValue == 0x18)
            {
               return (VifIntegralValues)tempValue;
            }
         }
         else
            return (VifIntegralValues)info;

         // This is reached for codes below 0x78 that match neither group.
         return VifIntegralValues.ManufacturerVif;
      }

      /// <summary>
      ///    Ermittelt die orthogonale VIF-Description.
      /// </summary>
      /// <param name="index">Die orthogonale Index-Position in Vifes-Liste.</param>
      /// <returns>Der Rückgabewert enthält den orthogonal generierten Text.</returns>
      private string GetOrthogonalDescription(int index)
      {
         string result = string.Empty;

         while (index < Vifes.Count)
         {
            byte info = (byte)(Vifes[index].Value & 127);

            if (info == 124)
            {
               // Code 124 takes its description from the byte that follows it, and that byte is
               // then also processed on the next loop pass.
               if (index + 1 < Vifes.Count)
                  result += $" {((VifEOrthogonalEnhanced)Vifes[index + 1].Value).GetEnumDescription()}";
            }
            else if (info is >= 40 and < 43)
            {
               result += $" {((VifEOrthogonal)(info & 126)).GetEnumDescription()} {info & 1}";
            }
            else if (info is >= 80 and <= 100)
            {
               result += $" {((VifEOrthogonal)(info & 124)).GetEnumDescription()}";
            }
            else if (info is >= 120 and <= 123)
            {
               result += $" {((VifEOrthogonal)(info & 124)).GetEnumDescription()} {Math.Pow(10.0, (info & 3) - 3)}";
            }
            else if (info is >= 112 and <= 119)
            {
               result += $" {((VifEOrthogonal)(info & 112)).GetEnumDescription()} {Math.Pow(10.0, (info & 7) - 6)}";
            }
            else if (info is >= 32 and (< 40 or >= 44) and < 54)
            {
               result += string.Empty;
            }
            else if (index > 0 && ((Vifes[index - 1].Value & 127) == 127))
            {
               result += $" {((VifEOrthogonalEnhanced)Vifes[index].Value).GetEnumDescription()}";
            }
            else if (info != 125)
               result += $" {((VifEOrthogonal)info).GetEnumDescription()}";

            index++;
         }

         return result;
      }

      /// <summary>
      ///    Ermittelt die VIF-Orthogonal-Einheit.
      /// </summary>
      /// <param name="index">Die Position in Vifes.</param>
      /// <returns>Der Rückgabewert enthält die orthogonale Einheit.</returns>
      private string GetOrthogonalUnit(int index)
      {
         string result = string.Empty;

         while (index < Vifes.Count)
         {
            byte info = (byte)(Vifes[index].Value & 127);

            // Only the low 2 bits select the time unit. A later match overwrites an earlier one,
            // but codes 32 to 53 return at once.
            if (info is >= 80 and <= 103)
            {
               info &= 3;
               result = ((VifTimeUnits)info).GetEnumDescription();
            }
            else if (info is >= 32 and <= 53)
               return ((VifEOrthogonal)(info & 127)).GetEnumDescription();

            index++;
         }

         return result;
      }

      /// <summary>
      ///    Ermittelt die Einheit des VIF-Integral-Wertes.
      /// </summary>
      /// <returns>Die zurückzuliefernde Einheit.</returns>
      private string GetUnit()
      {
         int index = 0;

         string result;

         switch (VifIntegralValue)
         {
            case VifIntegralValues.EnergyWH:
               result = VifUnits.EnergyWh;
               break;
            case VifIntegralValues.EnergyJ:
               result = VifUnits.EnergyJ;
               break;
            case VifIntegralValues.Volumem3:
               // Volume scales between 1e-6 and 1e-2 are shown in litres; GetUnitPrefix supplies
               // the matching prefix.
               if (((int)Math.Log10(Factor) >= -6) && ((int)Math.Log10(Factor) <= -2))
                  result = "l";
               else
                  result = VifUnits.Volumem3;

               break;
            case VifIntegralValues.MassKg:
               result = VifUnits.Masskg;
               break;
            case VifIntegralValues.PowerW:
               result = VifUnits.PowerW;
               break;
            case VifIntegralValues.PowerJH:
               result = VifUnits.PowerJh;
               break;
            case VifIntegralValues.VolumeFlowm3H:
               if (((int)Math.Log10(Factor) >= -6) && ((int)Math.Log10(Factor) <= -2))
                  result = "l/h";
               else
                  result = VifUnits.VolumeFlowm3h;

               break;
            case VifIntegralValues.VolumeFlowm3Min:
               if (((int)Math.Log10(Factor) >= -6) && ((int)Math.Log10(Factor) <= -2))
                  result = "l/min";
               else
                  result = VifUnits.VolumeFlowm3min;

               break;
            case VifIntegralValues.VolumeFlowm3S:
               if (((int)Math.Log10(Factor) >= -6) && ((int)Math.Log10(Factor) <= -2))
                  result = "l/sek";
               else
                  result = VifUnits.VolumeFlowm3s;

               break;
            case VifIntegralValues.MassFlowkgh:
               result = VifUnits.MassFlowkgh;
               break;
            case VifIntegralValues.TemperaturFlow:
            case VifIntegralValues.TemperaturReturn:
            case VifIntegralValues.TemperatureExternal:
               result = VifUnits.ReturnTemperature;
               break;
            case VifIntegralValues.TemperatureDifference:
               result = VifUnits.DifferenceTemperature;
               break;
            case VifIntegralValues.HcaUnit:
               result = VifUnits.UnitHCA;
               break;
            case VifIntegralValues.Pressurebar:
               result = VifUnits.Pressure;
               break;
            case VifIntegralValues.OnTime:
            case VifIntegralValues.OperatingTime:
            case VifIntegralValues.Averaging:
            case VifIntegralValues.Actuality:
               result = GetTimeBase(RangeCoding & 15).GetEnumDescription();
               break;
            case VifIntegralValues.LinearExtensionFB:
            case VifIntegralValues.LinearExtensionFD:
               if (Vifes.Any())
               {
                  result = Vifes[0].Unit;
                  // The first extension names the unit, so the search for an orthogonal unit
                  // starts after it.
                  index++;
               }
               else
                  result = string.Empty;

               break;

            default:
               result = string.Empty;
               break;
         }

         string orthUnit = GetOrthogonalUnit(index);

         if (!string.IsNullOrEmpty(orthUnit))
         {
            if (!string.IsNullOrEmpty(result))
               result += " ";

            result += orthUnit;
         }

         return result;
      }

      /// <summary>
      ///    Interpretiert den Bereich für den Nettowert in der VIF.
      /// </summary>
      /// <returns>Zwischenwert zur Errechnung des Nettowertes.</returns>
      private int InterpretRange()
      {
         // These quantities encode their range in 2 bits, so the result is 0 to 3. Most others use
         // 3 bits, giving 0 to 7.
         if (VifIntegralValue == VifIntegralValues.Pressurebar || VifIntegralValue == VifIntegralValues.OnTime || VifIntegralValue == VifIntegralValues.Averaging || VifIntegralValue == VifIntegralValues.Actuality || VifIntegralValue == VifIntegralValues.OperatingTime || VifIntegralValue == VifIntegralValues.TemperatureDifference || VifIntegralValue == VifIntegralValues.TemperatureExternal || VifIntegralValue == VifIntegralValues.TemperaturFlow || VifIntegralValue == VifIntegralValues.TemperaturReturn)
            return Value & 3;

         if (VifIntegralValue == VifIntegralValues.ManufacturerVif)
            return 0;

         return Value & 7;
      }

      /// <summary>
      ///    Erstellt eine Textbeschreibung des VIF-Wertes.
      /// </summary>
      /// <returns>Der zurückzuliefernde Wert.</returns>
      private string ReturnValueDescription()
      {
         int index = 0;
         string vDescription = VifIntegralValue.GetEnumDescription();

         if (VifIntegralValue == VifIntegralValues.LinearExtensionFD || VifIntegralValue == VifIntegralValues.LinearExtensionFB)
         {
            if (Vifes.Any())
            {
               vDescription = Vifes[0].Description;
               index++;
            }
         }
         else if (VifIntegralValue == VifIntegralValues.PlainText && rawData != null)
         {
            // The first two raw bytes are skipped. This needs rawData to have at least 2 bytes;
            // fewer give a negative length.
            vDescription = LibraryFunctions.InterpretVarData(rawData.GetSubArray(2, rawData.Length - 2));
         }

         // Manufacturer-specific codes get no extension text.
         if (VifIntegralValue != VifIntegralValues.ManufacturerVif)
         {
            string orthogonal = GetOrthogonalDescription(index);

            if (!string.IsNullOrEmpty(orthogonal))
               vDescription += orthogonal;
         }

         return vDescription;
      }

      #endregion
   }
}
