/*
 * Parses wired M-Bus byte streams into telegram objects. GetTelegramData and GetSingleTelegram cut
 * a received buffer into frames. Validate checks each frame's start bytes, length fields, checksum
 * and stop byte, and InterpreteData then dispatches it by frame type; long frames are walked
 * record by record through InterpreteDib, which reads DIF, VIF and data bytes and fills in decoded
 * values plus OBIS and VADEV codes. InterpreteData can afterwards synchronize the telegram through
 * MBusIdentifier, and it either normalizes values into kWh, kW, m³ and m³/h or restores the
 * decoded originals. Container records inside a long frame can be handed to a nested
 * WirelessMBusInterpreter together with the byte arrays stored through SetInformation.
 * telegramOffset is shared state written during splitting and format detection, so GetOffset
 * reports whatever the last such call found.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.Exceptions;
using BRADEZA.SolviMex.Protocols.Identificator;
using BRADEZA.SolviMex.Protocols.M_Bus.Interpreter;
using BRADEZA.SolviMex.Protocols.Objects;
using static System.Enum;

namespace BRADEZA.SolviMex.Protocols.Interpreter
{
	public class MBusInterpreter : IDisposable, IInterpreter
	{
		/// <summary>
		/// Byte arrays collected by SetInformation, kept free of duplicates by content and handed
		/// as a whole to every nested WirelessMBusInterpreter that decodes a container.
		/// </summary>
		protected List<byte[]> information;
		/// <summary>
		/// Rounding precision: it starts at 3 and can be set by SetDecimals, and NormalizeValue
		/// assigns it from GetDecimalPlaces for every item it rounds.
		/// </summary>
		private int decimals;
		/// <summary>
		/// Index of the first 68 L L 68 header in the last byte sequence examined, or 0 when there
		/// is none; written by GetTelegramFormat and GetSingleTelegram, read by GetOffset.
		/// </summary>
		protected int telegramOffset;
		private const int StartLengthByteCount = 4;
		private const int StopChecksumByteCount = 2;
		public MBusInterpreter()
		{
			decimals = 3;
			information = new List<byte[]>();
			WirelessSettings = WirelessSettings.None;
		}

		/// <summary>
		/// Read by InterpretLongFrame to decide whether records carrying VIFE 0x3B are listed as
		/// data objects and whether they are decoded by a nested wireless interpreter; the value
		/// None keeps them listed.
		/// </summary>
		public WirelessSettings WirelessSettings { get; set; }

		/// <summary>
		/// Splits the buffer into frames and interprets them in order until one yields at least one
		/// data object. A frame that fails Validate is skipped, and so is one whose interpretation
		/// throws; the latter leaves the previously interpreted telegram in place. The return value
		/// is the last telegram produced, which may be empty, or null when no frame gets that far.
		/// Unlike the public InterpreteData, synchronization is off by default here.
		/// </summary>
		public virtual MBusTelegramObject DeliverFirstValidTelegram(byte[] telegramData, bool synchronize = false, bool normalize = false)
		{
			MBusTelegramObject telegram = null;
			foreach (var item in GetTelegramData(telegramData))
			{
				try
				{
					if (Validate(item))
					{
						try
						{
							telegram = InterpreteData(item, synchronize, normalize) as MBusTelegramObject;
						}
						catch (Exception)
						{
							continue;
						}

						if (telegram != null && telegram.DataObjects.Count > 0)
						{
							break;
						}
					}
				}
				catch (ArgumentException x)
				{
					throw x;
				}
			}

			return telegram;
		}

		/// <summary>
		/// Classifies a frame by its byte at the header index from GetTelegramStart (0 when no
		/// header is found). A long start byte followed by length 3 is a control frame; that test
		/// comes before the general L = L test that makes it a long frame, and a long start with
		/// unequal length bytes is Unknown. The short start byte gives Short and the acknowledge
		/// byte gives Single. The header index is also stored in telegramOffset.
		/// </summary>
		public MBusFrame GetTelegramFormat(byte[] data)
		{
			int telStart = GetTelegramStart(data);
			telegramOffset = telStart;
			if (telStart >= 0 && telStart < data.Length)
			{
				FixedBytes telStartByte = InterpretStartByte(data[telStart]);
				if (telStartByte == FixedBytes.Start)
				{
					if (data[telStart + 1] == 3)
					{
						return MBusFrame.Control;
					}

					if (data[telStart + 1] == data[telStart + 2])
					{
						return MBusFrame.Long;
					}
				}
				else if (telStartByte == FixedBytes.StartShort)
				{
					return MBusFrame.Short;
				}
				else if (telStartByte == FixedBytes.Acknowledge)
				{
					return MBusFrame.Single;
				}
			}

			return MBusFrame.Unknown;
		}

		/// <summary>
		/// Cuts the whole buffer into consecutive frames by calling GetSingleTelegram until no
		/// bytes remain, and each call removes its frame from the front. An incomplete frame at the
		/// end comes back as it is, because GetSingleTelegram stops when the buffer runs empty. Any
		/// exception ends the loop, and the frames found so far are returned.
		/// </summary>
		public virtual byte[][] GetTelegramData(byte[] receivedTelegram)
		{
			List<byte[]> dataFrames = new List<byte[]>();
			try
			{
				int starter = 0;
				while (receivedTelegram.Length != 0)
				{
					// Once more than 500 frames have piled up, the list is emptied, which bounds
					// its size on long byte streams; only frames cut after that point are
					// returned.
					if (dataFrames.Count > 500)
					{
						dataFrames.Clear();
					}

					// Passing the parameter by ref lets GetSingleTelegram shorten this local
					// variable; the caller's own reference is not reassigned.
					byte[] telegram = GetSingleTelegram(ref receivedTelegram, starter);
					dataFrames.Add(telegram);
					starter += telegram.Length;
				}
			}
			catch (Exception)
			{
			}

			return dataFrames.ToArray();
		}

		/// <summary>
		/// Moves bytes one at a time from the front of the buffer into a new frame and returns the
		/// frame as soon as it looks complete. Enumerable.All is true for an empty sequence, so the
		/// check below also ends the frame when the buffer runs out.
		/// </summary>
		protected virtual byte[] GetSingleTelegram(ref byte[] receivedTelegram, int start)
		{
			List<byte> data = new List<byte>();
			while (receivedTelegram.Length != 0)
			{
				data.Add(receivedTelegram[0]);
				receivedTelegram = receivedTelegram.GetSubArray(1, receivedTelegram.Length - 1);

				// Once four or fewer bytes remain and all of them are 0xE5, the current frame ends
				// at once. A trailing single-character reply therefore comes back on its own from
				// the next call. Example: for "...CS 16 E5", taking 0x16 leaves [E5], so the long
				// frame is returned and the next call yields [E5].
				if (receivedTelegram.Length <= 4)
				{
					if (receivedTelegram.All((byte y) => y == 0xE5))
					{
						return data.ToArray();
					}
				}

				// From the fifth byte on, the header is searched for in the collected bytes. A
				// frame is complete when the stop byte 0x16 arrives at or beyond offset + L + 6
				// (four header bytes, L bytes, checksum and stop), or when it is a five-byte frame
				// starting with 0x10. Example: 68 03 03 68 C A CI CS 16 has L = 3 and ends after 9
				// bytes; with one stray byte before the header, the offset is 1 and the frame ends
				// after 10 bytes, stray byte included.
				if (data.Count > 4)
				{
					telegramOffset = GetTelegramStart(data.ToArray());
					if (telegramOffset >= 0 && (data.Count == data[telegramOffset + 2] + 4 + 2 + telegramOffset && data[data.Count - 1] == 0x16 || data.Count == 5 && data[0] == 0x10 && data[data.Count - 1] == 0x16 || data.Count >= data[telegramOffset + 2] + 4 + 2 + telegramOffset && data[data.Count - 1] == 0x16))
					{
						// telegram complete
						break;
					}
				}
			}

			return data.ToArray();
		}

		/// <summary>
		/// Interprets one frame. A frame that passes Validate is dispatched by its type, and
		/// control or unknown frames give null. A frame that fails gives a telegram flagged invalid
		/// that holds a single non-normalizable data object with a fixed error description, so
		/// callers get an object rather than null.
		/// </summary>
		protected virtual ITelegram InterpreteData(byte[] data)
		{
			MBusTelegramObject telegram = null;
			if (Validate(data))
			{
				MBusFrame frame = GetTelegramFormat(data);
				switch (frame)
				{
					case MBusFrame.Short:
						telegram = InterpretShortFrame(data, frame);
						break;
					case MBusFrame.Long:
						telegram = InterpretLongFrame(data, frame);
						break;
					case MBusFrame.Single:
						telegram = InterpretSingleFrame(data, frame);
						break;
				}
			}
			else
			{
				telegram = new MBusTelegramObject();
				telegram.IsValid = false;
				telegram.DataObjects.Add(new MBusDataObject()
				{
					Description = "Fehlerhaftes Telegram",
					CanNormalize = false
				});
			}

			return telegram;
		}

		/// <summary>
		/// Führt die Interpretation der MBus-Daten durch.
		/// </summary>
		/// <param name="data">Die zu interpretierenden MBus-Daten</param>
		/// <param name="syncronize">Synchronisiert die empfangenen MBus-Daten anhand vorhandener Informationen über Werte und ihre Zugehörigkeit zu einer Tarifstufe</param>
		/// <param name="normalize">Normalisiert die empfangenen Daten im Sinne einer endnutzergerechten Ausgabe von Werten und Einheiten</param>
		/// throws ArgumentException
		public virtual ITelegram InterpreteData(byte[] data, bool syncronize = true, bool normalize = false)
		{
			// Post-processes the result of the protected overload. RawData is replaced by the full
			// input, so for long frames any bytes before the header are kept. A null result passes
			// through unchanged.
			try
			{
				MBusTelegramObject telegram = InterpreteData(data) as MBusTelegramObject;
				if (telegram != null)
				{
					telegram.RawData = data;

					// Synchronization replaces the telegram with the object MBusIdentifier returns
					// before the flag is added, so the flag lands on that returned instance.
					if (syncronize)
					{
						telegram = MBusIdentifier.SyncronizeTelegram(telegram);
						telegram.State = telegram.State.AddFlag(TelegramState.Syncronized);
					}

					if (normalize)
					{
						NormalizeValue(telegram);
					}
					else
					{
						// Without normalization, every value and unit is reset to the decoded
						// originals; unlike RestoreOriginal, this leaves the state flags alone.
						foreach (var item in telegram.DataObjects)
						{
							item.MbusValue = item.OriginalMbusValue;
							item.Unit = item.OriginalUnit;
						}
					}
				}

				return telegram;
			}
			catch (ArgumentException x)
			{
				throw x;
			}
		}

		/// <summary>
		/// Interprets a telegram given as a file path (<paramref name="isPath"/>) or as hex text.
		/// </summary>
		public virtual ITelegram InterpreteData(string path, bool syncronize = false, bool normalized = false, bool isPath = false)
		{
			// With isPath the string names a file whose bytes are read as they are; otherwise it
			// is taken as hex text. Synchronization defaults to off here, while the byte overload
			// defaults to on.
			return InterpreteData(isPath ? File.ReadAllBytes(path) : path.HexToBytes(), syncronize, normalized);
		}

		/// <summary>
		/// Expands a compact load profile into alternating date and value objects. Byte 0 packs the
		/// spacing unit (bits 4–5) and the byte length of each value (bits 0–3), and byte 1 is the
		/// distance between entries; both are read before any check, so data needs at least two
		/// bytes. Each following group of dataLength bytes becomes a copy of baseValueObject
		/// decoded with its DIF and VIF. When a timestamp can be derived, that copy is preceded by
		/// a copy of baseDateObject holding the encoded date.
		/// </summary>
		public MBusDataObject[] InterpretLoadProfil(byte[] data, MBusDataObject loadProfileIdentifier, MBusDataObject baseValueObject, MBusDataObject baseDateObject)
		{
			int analyzeIndex = 0;
			int loadProfileDistanceCount = loadProfileIdentifier.RelatedDif.Length;

			byte loadProfileCaption = data[analyzeIndex++];
			int distanceValue = data[analyzeIndex++];
			// Without a DateTime to count from, no dates can be derived and an empty array is
			// returned.
			if (baseDateObject.OriginalMbusValue is DateTime == false)
			{
				return new MBusDataObject[0];
			}

			// Example: caption 0x24 gives spacing value (0x24 >> 4) & 3 = 2 and dataLength 0x24 &
			// 0xF = 4, so every value takes four bytes.
			SpacingUnit spacing = (SpacingUnit)((loadProfileCaption >> 4) & 0x3);
			int dataLength = (loadProfileCaption & 0xF);
			DateTime baseDate = (DateTime)baseDateObject.OriginalMbusValue;

			// The first timestamp lies one distance after the base date. If the distance code
			// leaves the date unchanged (for instance 0), no date objects are produced for the
			// whole profile, because the date only advances inside the check below.
			DateTime loadProfileDate = this.CalculateLoadProfileDate(baseDate, spacing, distanceValue);
			List<MBusDataObject> loadProfile = new List<MBusDataObject>();
			int distanceInterval = 1;
			int lfNummer = loadProfileIdentifier.Number + distanceInterval;
			while (analyzeIndex < data.Length)
			{
				int startIndex = analyzeIndex;
				// Storage numbers count up from the base date's storage number: +1 for the first
				// entry, +2 for the second, and so on. The date and value of one entry share the
				// same number.
				var lfStorageNumber = baseDateObject.RelatedDif.StorageNumber + distanceInterval;

				if (baseDate != loadProfileDate)
				{
					// The first entry uses the date computed before the loop, and each later entry
					// steps one more distance. Example: base 10:00, minute spacing, distance 15
					// gives 10:15, 10:30, 10:45.
					if (distanceInterval > 1)
					{
						loadProfileDate = this.CalculateLoadProfileDate(loadProfileDate, spacing, distanceValue);
					}

					byte[] dataBytes = Extensions.EncodingTypeG(loadProfileDate);

					MBusDataObject dateValue = new MBusDataObject(baseDateObject);
					dateValue.RelatedDif.StorageNumber = lfStorageNumber;
					dateValue.IndexInTelegram = startIndex;
					dateValue.RelatedRawData = dataBytes;
					dateValue.Number = lfNummer;
					dateValue.ObjectType = dateValue.ObjectType.AddFlag(loadProfileIdentifier.ObjectType | TelegramTyp.LoadProfileDate);
					// EncodingTypeG turns the date into bytes, and DecodeData reads them back
					// through the copied date DIF and VIF.
					dateValue.OriginalMbusValue = this.DecodeData(ref dateValue);

					loadProfile.Add(dateValue);
				}

				distanceInterval++;

				MBusDataObject newObject = new MBusDataObject(baseValueObject);

				var dFrameBytes = data.GetSubArray(analyzeIndex, dataLength);
				newObject.RelatedRawData = dFrameBytes;
				newObject.RelatedDif.StorageNumber = lfStorageNumber;
				newObject.ObjectType = newObject.ObjectType.AddFlag(loadProfileIdentifier.ObjectType | TelegramTyp.LoadProfile);
				// Numbers continue after loadProfileIdentifier.Number. With identifier number 10,
				// the first pair is 11 (date) and 12 (value), and the next pair is 13 and 14.
				newObject.Number = lfNummer + 1;

				var decodeData = this.DecodeData(ref newObject);
				newObject.OriginalMbusValue = this.DecodeData(ref newObject);

				lfNummer += 2;

				// Advancing by at least one byte keeps the loop finite when dataLength is 0.
				if (newObject.RelatedRawData.Length != 0)
				{
					analyzeIndex += newObject.RelatedRawData.Length;
				}
				else
				{
					analyzeIndex++;
				}

				loadProfile.Add(newObject);
			}

			return loadProfile.ToArray();
		}

		/// <summary>
		/// Advances a date by one load-profile distance. Distances 1–250 add that many days, hours,
		/// minutes or seconds, according to the spacing. Distance 253 adds 15 days, for day/month
		/// spacing only. Distance 254 adds 1, 2 or 6 months for the DayMonth, Hour and Minute
		/// spacings, and none for Second. Any other distance, and 253 with another spacing, returns
		/// the date unchanged.
		/// </summary>
		private DateTime CalculateLoadProfileDate(DateTime date, SpacingUnit spacing, int distanceValue)
		{
			DateTime calculatedDate = date;
			if (distanceValue > 0 && distanceValue < 251)
			{
				switch (spacing)
				{
					case SpacingUnit.DayMonth:
						calculatedDate = calculatedDate.AddDays(distanceValue);
						break;
					case SpacingUnit.Hour:
						calculatedDate = calculatedDate.AddHours(distanceValue);
						break;
					case SpacingUnit.Minute:
						calculatedDate = calculatedDate.AddMinutes(distanceValue);
						break;
					case SpacingUnit.Second:
						calculatedDate = calculatedDate.AddSeconds(distanceValue);
						break;
				}
			}
			else if (distanceValue == 253)
			{
				if (spacing == SpacingUnit.DayMonth)
				{
					calculatedDate = calculatedDate.AddDays(15);
				}
			}
			else if (distanceValue == 254)
			{
				int count = 0;
				switch (spacing)
				{
					case SpacingUnit.DayMonth:
						count = 1;
						break;
					case SpacingUnit.Hour:
						count = 2;
						break;
					case SpacingUnit.Minute:
						count = 6;
						break;
				}

				for (int i = 0; i < count; i++)
				{
					// A date on the last day of its month stays on the last day: 30 April plus one
					// month gives 30 May, which is then moved to 31 May. A date not on the last
					// day is left as AddMonths returns it.
					bool firstLastDate = calculatedDate.IsLastDayInMonth();
					calculatedDate = calculatedDate.AddMonths(1);
					if (!calculatedDate.IsLastDayInMonth() && firstLastDate)
					{
						calculatedDate = calculatedDate.LastDayOfMonth();
					}
				}
			}

			return calculatedDate;
		}

		public void SetDecimals(int decimalCount)
		{
			decimals = decimalCount;
		}

		/// <summary>
		/// Turns a record's raw bytes into a value, choosing the decoding from DIF and VIF in a
		/// fixed order in which earlier tests win. The order is: missing DIF or VIF, no data,
		/// variable length, date VIFs, duration VIFs, special functions, then BCD, 32-bit real, bus
		/// address, 48- and 64-bit integers, and finally plain type B. The return type differs by
		/// branch. The no-data, variable-length, date, duration and special-function branches clear
		/// CanNormalize, so NormalizeValue leaves those records as decoded.
		/// </summary>
		internal object DecodeData(ref MBusDataObject actualObject)
		{
			object value = 0.0;

			if (actualObject.RelatedVif == null || actualObject.RelatedDif == null)
			{
				return string.Empty;
			}

			if (actualObject.RelatedDif.Encoding == DifLengthEncodings.NoData)
			{
				actualObject.CanNormalize = false;
				return 0;
			}

			if (actualObject.RelatedDif.Encoding == DifLengthEncodings.VarLength)
			{
				actualObject.CanNormalize = false;
				return LibraryFunctions.InterpretVarData(actualObject.RelatedRawData);
			}

			// Dates are recognized either by the two date VIF codes or by the 0xFD extension table
			// with first VIFE 0x30 or 0x70. The current time is passed to GetDateTime along with
			// the raw bytes.
			if (actualObject.RelatedVif.VifIntegralValue == VifIntegralValues.TimePointDate ||
				actualObject.RelatedVif.VifIntegralValue == VifIntegralValues.TimePointDateTime ||
				(actualObject.RelatedVif.VifIntegralValue == VifIntegralValues.LinearExtensionFD &&
				 actualObject.RelatedVif.Vifes.Any() && actualObject.RelatedVif.Vifes.First().Value == 0x30) ||
				(actualObject.RelatedVif.VifIntegralValue == VifIntegralValues.LinearExtensionFD &&
				 actualObject.RelatedVif.Vifes.Any() && actualObject.RelatedVif.Vifes.First().Value == 0x70))
			{
				actualObject.CanNormalize = false;

				return Extensions.GetDateTime(actualObject.RelatedRawData, DateTime.Now);
			}

			// Durations come back as decimal whether their bytes are BCD or binary, and they are
			// never normalized.
			if (actualObject.RelatedVif.VifIntegralValue == VifIntegralValues.OnTime ||
				actualObject.RelatedVif.VifIntegralValue == VifIntegralValues.OperatingTime ||
				actualObject.RelatedVif.VifIntegralValue == VifIntegralValues.Averaging ||
				actualObject.RelatedVif.VifIntegralValue == VifIntegralValues.Actuality )
			{
				actualObject.CanNormalize = false;

				if (actualObject.RelatedDif.IsBcdCoded == true)
				{
					value = Convert.ToInt64(Extensions.DecodingTypeA(actualObject.RelatedRawData, true));
				}
				else
				{
					value = actualObject.RelatedRawData.ToDouble();
				}

				return Convert.ToDecimal(value);
			}

			if (actualObject.RelatedDif.Encoding == DifLengthEncodings.SpecialFunction)
			{
				actualObject.CanNormalize = false;
				return string.Empty;
			}

			// BCD is tested before the real and integer encodings, so a BCD DIF that reaches this
			// point decodes as a long integer.
			if (actualObject.RelatedDif.IsBcdCoded)
			{
				value = Convert.ToInt64(Extensions.DecodingTypeA(actualObject.RelatedRawData, true));
			}
			else if (actualObject.RelatedDif.Encoding == DifLengthEncodings.Real32Bit)
			{
				value = Convert.ToDouble(Extensions.DecodingTypeH(actualObject.RelatedRawData));
			}
			else if (actualObject.RelatedVif.VifIntegralValue == VifIntegralValues.BusAdress)
			{
				value = Extensions.DecodingTypeC(actualObject.RelatedRawData);
			}
			else if (actualObject.RelatedDif.Encoding == DifLengthEncodings.Value48Bit)
			{
				value = Extensions.DecodingTypeBLong(actualObject.RelatedRawData, 6);
			}
			else if (actualObject.RelatedDif.Encoding == DifLengthEncodings.Value64Bit)
			{
				value = Extensions.DecodingTypeBLong(actualObject.RelatedRawData, 8);
			}
			else
			{
				value = Convert.ToDouble(Extensions.DecodingTypeB(actualObject.RelatedRawData));
			}

			return value;
		}

		/// <summary>
		/// Returns the index of the first 68 L L 68 pattern whose two length bytes match. Buffers
		/// of 4 bytes or fewer, and buffers without the pattern, give 0. Example: E5 68 05 05 68 …
		/// gives 1.
		/// </summary>
		protected virtual int GetSequenceStart(byte[] telegram)
		{
			int starter = 0;

			if (telegram.Length > 4)
			{
				for (int i = 0; i < telegram.Length; i++)
				{
					if (telegram.Length > i + 3 && telegram[i] == 0x68 && telegram[i + 3] == 0x68 && telegram[i + 1] == telegram[i + 2])
					{
						starter = i;
						break;
					}
				}
			}

			return starter;
		}

		/// <summary>
		/// GetTelegramFormat and GetSingleTelegram find the frame start through this overridable
		/// method.
		/// </summary>
		protected virtual int GetTelegramStart(byte[] telegram)
		{
			return this.GetSequenceStart(telegram);
		}

		/// <summary>
		/// Reads one data record starting at startIndex, returns it and moves startIndex to the
		/// next record. BuildRelatedDif leaves the index on the last DIF/DIFE byte, and the
		/// increment moves it to the VIF. GetRelatedVif leaves it on the first byte after the VIF
		/// chain, and adding the raw-data length reaches the next DIF. The loop body runs at most
		/// once, so null comes back when no byte follows the DIF and its extensions.
		/// </summary>
		protected virtual MBusDataObject InterpreteDib(byte[] longFrame, int number, ref int startIndex, BasicHeader header = null)
		{
			int telegramIndex = startIndex;
			MBusDataObject mObject = new MBusDataObject()
			{
				IndexInTelegram = telegramIndex,
				Number = number
			};

			MBusDifObject actualDif = BuildRelatedDif(longFrame, ref telegramIndex);

			mObject.RelatedDif = actualDif;

			telegramIndex++;

			for (; telegramIndex < longFrame.Length;)
			{
				try
				{
					// Manufacturer-specific data is cut from the byte after the DIF up to the byte
					// before the checksum. Adding its length to telegramIndex (DIF + 1) lands exactly
					// on the checksum, so no later record is parsed. Any other special function
					// gives an empty buffer, so only the DIF byte is consumed.
					if (mObject.RelatedDif.Encoding == DifLengthEncodings.SpecialFunction)
					{
						int specialStart = mObject.IndexInTelegram + 1;
						var buffer = this.InterpretSpecialFuntion(longFrame, ref specialStart, mObject);
						mObject.RelatedRawData = buffer;
						mObject.RelatedDif.Length = mObject.RelatedRawData.Length;
						mObject.AddDescription(mObject.RelatedDif.Value, mObject.RelatedDif.SpecialFunction.GetEnumDescription());
					}
					else
					{
						mObject.RelatedVif = GetRelatedVif(longFrame, ref telegramIndex);

						// The LVAR byte after the VIF sets the record length: up to 0xBF as is,
						// 0xC0–0xDF (BCD of (LVAR − base) × 2 digits) and 0xE0–0xFA as LVAR − base
						// bytes. Other values leave the DIF length unchanged. Example: LVAR 0xC3
						// gives 3 bytes.
						if (mObject.RelatedDif.Encoding == DifLengthEncodings.VarLength && telegramIndex < longFrame.Length)
						{
							if (longFrame[telegramIndex] <= 0xBF)
							{
								mObject.RelatedDif.Length = longFrame[telegramIndex];
							}
							else if (longFrame[telegramIndex] >= 0xC0 && longFrame[telegramIndex] <= 0xCF)
							{
								mObject.RelatedDif.Length = longFrame[telegramIndex] - 0xC0;
							}
							else if (longFrame[telegramIndex] >= 0xD0 && longFrame[telegramIndex] <= 0xDF)
							{
								mObject.RelatedDif.Length = longFrame[telegramIndex] - 0xD0;
							}
							else if (longFrame[telegramIndex] >= 0xE0 && longFrame[telegramIndex] <= 0xEF)
							{
								mObject.RelatedDif.Length = longFrame[telegramIndex] - 0xE0;
							}
							else if (longFrame[telegramIndex] >= 0xF0 && longFrame[telegramIndex] <= 0xFA)
							{
								mObject.RelatedDif.Length = longFrame[telegramIndex] - 0xF0;
							}

							// DIF 0x0D takes the same lengths; the index then moves past LVAR to the
							// first data byte.
							telegramIndex++;
						}

						mObject.RelatedRawData = GetObjektData(telegramIndex, mObject, longFrame);
						// A container's data starts one byte early, at its LVAR, which the index has passed
						// already; the step below then lands on the next record.
						telegramIndex -= mObject.RelatedRawData.Length - mObject.RelatedDif.Length;

						// OBIS and VADEV codes depend on the header's medium byte; without a
						// variable data header, both stay empty strings.
						mObject.ObisCode = CreateOBISValue(mObject.RelatedVif, mObject.RelatedDif, header);
						mObject.VadevCode = CreateVadevValue(mObject.RelatedVif, mObject.RelatedDif, header);
						mObject.ObisInformation = new ObisObject(mObject.ObisCode);

						mObject.OriginalMbusValue = DecodeData(ref mObject);
						mObject.OriginalUnit = mObject.RelatedVif.Unit;
						mObject.Valid = true;
					}

					telegramIndex += mObject.RelatedRawData.Length;

					startIndex = telegramIndex;
				}
				catch (Exception e)
				{
					throw e;
				}

				return mObject;
			}

			return null;
		}

		/// <summary>
		/// Builds a VADEV code as medium#function#, followed by the VIF and then every VIFE as hex
		/// text. It is empty when the VIF, DIF or a variable data header is missing.
		/// </summary>
		protected string CreateVadevValue(MBusVifObject vif, MBusDifObject dif, BasicHeader header)
		{
			StringBuilder resultBuilder = new StringBuilder();

			if (vif != null && dif != null && header is MBusDataHeaderObject dataHeader)
			{
				resultBuilder.Append($"{dataHeader.MediumByte}#{(int)dif.Function}#");
				resultBuilder.Append(GetVadevVif(vif.Value));

				for (int i = 0; i < vif.VifeValues.Length; i++)
				{
					resultBuilder.Append(GetVadevVif(vif.VifeValues[i]));
				}
			}

			return resultBuilder.ToString();
		}

		/// <summary>
		/// Hex text of a VIF or VIFE byte without its extension bit, followed by a dot when that
		/// bit was set. Example: 0x84 gives the hex text of 0x04 plus a dot; 0x13 gives the hex
		/// text of 0x13 alone.
		/// </summary>
		private string GetVadevVif(byte vifValue)
		{
			int vifCode = vifValue;
			var endValue = string.Empty;

			if (vifCode >= 0x80)
			{
				vifCode = vifCode & 0x7F;
				endValue = ".";
			}

			endValue = ((byte)vifCode).ToHexString(false) + endValue;

			return endValue;
		}

		/// <summary>
		/// Maps a record to a string A-B:C.D.E, optionally followed by a #/n or #*n scaling suffix
		/// that steps by ten per VIF code within each group. A comes from the medium byte, B from
		/// the sub-unit plus one, E from the tariff plus one, and C.D from the VIF; D uses the DIF
		/// function for codes 0x58–0x5F and 0x64–0x67. VIFs without a mapping clear the builder, so
		/// the result is empty. Example: medium 0x04, sub-unit 0, tariff 0, VIF 0x03 gives
		/// 6-1:1.8.1#/1000.
		/// </summary>
		protected string CreateOBISValue(MBusVifObject vif, MBusDifObject dif, BasicHeader header)
		{
			StringBuilder resultBuilder = new StringBuilder();

			if (vif != null && dif != null && header is MBusDataHeaderObject dataHeader)
			{
				// Media not listed here, including 0x00, give A = 0.
				switch (dataHeader.MediumByte)
				{
					case 0x02:
						resultBuilder.Append("1");
						break;
					case 0x03:
						resultBuilder.Append("7");
						break;
					case 0x04:
						resultBuilder.Append("6");
						break;
					case 0x08:
						resultBuilder.Append("4");
						break;
					case 0x0A:
					case 0x0B:
						resultBuilder.Append("5");
						break;
					case 0x15:
					case 0x06:
						resultBuilder.Append("9");
						break;
					case 0x16:
					case 0x07:
						resultBuilder.Append("8");
						break;

					default:
						resultBuilder.Append("0");
						break;
				}

				resultBuilder.Append($"-{dif.SubUnit + 1}:");

				char fChar = ' ';

				// Only four DIF functions have a character; any other leaves a space, which then
				// appears in the string for the codes that use it.
				switch (dif.Function)
				{
					case DifFunctions.InstantaneousValue:
						fChar = '7';
						break;
					case DifFunctions.MaximumValue:
						fChar = '6';
						break;
					case DifFunctions.MinimumValue:
						fChar = '3';
						break;
					case DifFunctions.ValueDuringError:
						fChar = 'F';
						break;
				}

				int tariff = dif.Tariff + 1;

				// The extension bit is stripped so that 0x83 and 0x03 map alike. 0xFB and 0xFD
				// stay whole, so 0xFD reaches its extension table below and 0xFB falls to the
				// default.
				switch (vif.Value is 0xFB or 0xFD ? vif.Value : vif.Value & 0x7F)
				{
					case 0x00:
						resultBuilder.Append($"1.8.{tariff}#/1000000");
						break;
					case 0x01:
						resultBuilder.Append($"1.8.{tariff}#/100000");
						break;
					case 0x02:
						resultBuilder.Append($"1.8.{tariff}#/10000");
						break;
					case 0x03:
						resultBuilder.Append($"1.8.{tariff}#/1000");
						break;
					case 0x04:
						resultBuilder.Append($"1.8.{tariff}#/100");
						break;
					case 0x05:
						resultBuilder.Append($"1.8.{tariff}#/10");
						break;
					case 0x06:
						resultBuilder.Append($"1.8.{tariff}");
						break;
					case 0x07:
						resultBuilder.Append($"1.8.{tariff}#*10");
						break;

					case 0x10:
						resultBuilder.Append($"80.8.{tariff}#/1000000");
						break;
					case 0x11:
						resultBuilder.Append($"80.8.{tariff}#/100000");
						break;
					case 0x12:
						resultBuilder.Append($"80.8.{tariff}#/10000");
						break;
					case 0x13:
						resultBuilder.Append($"80.8.{tariff}#/1000");
						break;
					case 0x14:
						resultBuilder.Append($"80.8.{tariff}#/100");
						break;
					case 0x15:
						resultBuilder.Append($"80.8.{tariff}#/10");
						break;
					case 0x16:
						resultBuilder.Append($"80.8.{tariff}");
						break;
					case 0x17:
						resultBuilder.Append($"80.8.{tariff}#*10");
						break;

					// In the M-Bus VIF table, 0x20–0x23 are seconds, minutes, hours and days; the
					// suffix scales each of them to hours.
					case 0x20:
						resultBuilder.Append($"99.99.{tariff}#/3600");
						break;
					case 0x21:
						resultBuilder.Append($"99.99.{tariff}#/60");
						break;
					case 0x22:
						resultBuilder.Append($"99.99.{tariff}");
						break;
					case 0x23:
						resultBuilder.Append($"99.99.{tariff}#*24");
						break;

					case 0x28:
						resultBuilder.Append($"84.7.{tariff}#/1000000");
						break;
					case 0x29:
						resultBuilder.Append($"84.7.{tariff}#/100000");
						break;
					case 0x2A:
						resultBuilder.Append($"84.7.{tariff}#/10000");
						break;
					case 0x2B:
						resultBuilder.Append($"84.7.{tariff}#/1000");
						break;
					case 0x2C:
						resultBuilder.Append($"84.7.{tariff}#/100");
						break;
					case 0x2D:
						resultBuilder.Append($"84.7.{tariff}#/10");
						break;
					case 0x2E:
						resultBuilder.Append($"84.7.{tariff}");
						break;
					case 0x2F:
						resultBuilder.Append($"84.7.{tariff}#*10");
						break;

					case 0x38:
						resultBuilder.Append($"80.7.{tariff}#/1000000");
						break;
					case 0x39:
						resultBuilder.Append($"80.7.{tariff}#/100000");
						break;
					case 0x3A:
						resultBuilder.Append($"80.7.{tariff}#/10000");
						break;
					case 0x3B:
						resultBuilder.Append($"80.7.{tariff}#/1000");
						break;
					case 0x3C:
						resultBuilder.Append($"80.7.{tariff}#/100");
						break;
					case 0x3D:
						resultBuilder.Append($"80.7.{tariff}#/10");
						break;
					case 0x3E:
						resultBuilder.Append($"80.7.{tariff}");
						break;
					case 0x3F:
						resultBuilder.Append($"80.7.{tariff}#*10");
						break;

					case 0x58:
						resultBuilder.Append($"81.{fChar}.{tariff}#/1000");
						break;
					case 0x59:
						resultBuilder.Append($"81.{fChar}.{tariff}#/100");
						break;
					case 0x5A:
						resultBuilder.Append($"81.{fChar}.{tariff}#/10");
						break;
					case 0x5B:
						resultBuilder.Append($"81.{fChar}.{tariff}");
						break;

					case 0x5C:
						resultBuilder.Append($"82.{fChar}.{tariff}#/1000");
						break;
					case 0x5D:
						resultBuilder.Append($"82.{fChar}.{tariff}#/100");
						break;
					case 0x5E:
						resultBuilder.Append($"82.{fChar}.{tariff}#/10");
						break;
					case 0x5F:
						resultBuilder.Append($"82.{fChar}.{tariff}");
						break;

					case 0x60:
						resultBuilder.Append($"83.7.{tariff}#/1000");
						break;
					case 0x61:
						resultBuilder.Append($"83.7.{tariff}#/100");
						break;
					case 0x62:
						resultBuilder.Append($"83.7.{tariff}#/10");
						break;
					case 0x63:
						resultBuilder.Append($"83.7.{tariff}");
						break;

					case 0x64:
						resultBuilder.Append($"7.{fChar}.{tariff}#/1000");
						break;
					case 0x65:
						resultBuilder.Append($"7.{fChar}.{tariff}#/100");
						break;
					case 0x66:
						resultBuilder.Append($"7.{fChar}.{tariff}#/10");
						break;
					case 0x67:
						resultBuilder.Append($"7.{fChar}.{tariff}");
						break;

					case 0x68:
						resultBuilder.Append("Press#/1000");
						break;
					case 0x69:
						resultBuilder.Append("Press#/100");
						break;
					case 0x6A:
						resultBuilder.Append("Press#/10");
						break;
					case 0x6B:
						resultBuilder.Append("Press");
						break;
					case 0x6C:
						resultBuilder.Append("0.9.2");
						break;
					case 0x6D:
						resultBuilder.Append("0.9.1");
						break;
					case 0x6E:
						resultBuilder.Append($"1.8.{tariff}");
						break;
					case 0x78:
						resultBuilder.Append("0.01.0");
						break;
					case 0xFD:
						// For 0xFD, the first VIFE without its extension bit selects the code; an
						// unknown VIFE clears the builder.
						if (vif.HasExtension)
						{
							switch (vif.Vifes[0].Value & 0x7F)
							{
								case 0x0C:
									resultBuilder.Append("0.2.0");
									break;
								case 0x0D:
									resultBuilder.Append("0.2.4");
									break;
								case 0x0E:
									resultBuilder.Append("0.2.1");
									break;
								case 0x0F:
									resultBuilder.Append("0.2.2");
									break;
								case 0x17:
									resultBuilder.Append("97.128.0");
									break;
								case 0x24:
									resultBuilder.Append("0.8.1");
									break;
								case 0x25:
									resultBuilder.Append("0.8.2");
									break;
								case 0x26:
									resultBuilder.Append("0.8.3");
									break;
								case 0x27:
									resultBuilder.Append("0.8.4");
									break;
								case 0x40:
									resultBuilder.Append("12.25#/1000000000");
									break;
								case 0x41:
									resultBuilder.Append("12.25#/100000000");
									break;
								case 0x42:
									resultBuilder.Append("12.25#/10000000");
									break;
								case 0x43:
									resultBuilder.Append("12.25#/1000000");
									break;
								case 0x44:
									resultBuilder.Append("12.25#/100000");
									break;
								case 0x45:
									resultBuilder.Append("12.25#/10000");
									break;
								case 0x46:
									resultBuilder.Append("12.25#/1000");
									break;
								case 0x47:
									resultBuilder.Append("12.25#/100");
									break;
								case 0x48:
									resultBuilder.Append("12.25#/10");
									break;
								case 0x49:
									resultBuilder.Append("12.25");
									break;
								case 0x4A:
									resultBuilder.Append("12.25#*10");
									break;
								case 0x4B:
									resultBuilder.Append("12.25#*100");
									break;
								case 0x4C:
									resultBuilder.Append("12.25#*1000");
									break;
								case 0x4D:
									resultBuilder.Append("12.25#*10000");
									break;
								case 0x4E:
									resultBuilder.Append("12.25#*100000");
									break;
								case 0x4F:
									resultBuilder.Append("12.25#*1000000");
									break;
								case 0x50:
									resultBuilder.Append("11.25#/1000000000000");
									break;
								case 0x51:
									resultBuilder.Append("11.25#/100000000000");
									break;
								case 0x52:
									resultBuilder.Append("11.25#/10000000000");
									break;
								case 0x53:
									resultBuilder.Append("11.25#/1000000000");
									break;
								case 0x54:
									resultBuilder.Append("11.25#/100000000");
									break;
								case 0x55:
									resultBuilder.Append("11.25#/10000000");
									break;
								case 0x56:
									resultBuilder.Append("11.25#/1000000");
									break;
								case 0x57:
									resultBuilder.Append("11.25#/100000");
									break;
								case 0x58:
									resultBuilder.Append("11.25#/10000");
									break;
								case 0x59:
									resultBuilder.Append("11.25#/1000");
									break;
								case 0x5A:
									resultBuilder.Append("11.25#/100");
									break;
								case 0x5B:
									resultBuilder.Append("11.25#/10");
									break;
								case 0x5C:
									resultBuilder.Append("11.25");
									break;
								case 0x5D:
									resultBuilder.Append("11.25#*10");
									break;
								case 0x5E:
									resultBuilder.Append("11.25#*100");
									break;
								case 0x5F:
									resultBuilder.Append("11.25#*1000");
									break;
								case 0x60:
									resultBuilder.Append("0.1.0");
									break;

								default:
									resultBuilder.Clear();
									break;
							}
						}

						break;
					case 0x08:
					case 0x09:
					case 0x0A:
					case 0x0B:
					case 0x0C:
					case 0x0D:
					case 0x0E:
					case 0x0F:
					case 0x18:
					case 0x19:
					case 0x1A:
					case 0x1B:
					case 0x1C:
					case 0x1D:
					case 0x1E:
					case 0x1F:
					case 0x24:
					case 0x25:
					case 0x26:
					case 0x27:
					case 0x30:
					case 0x31:
					case 0x32:
					case 0x33:
					case 0x34:
					case 0x35:
					case 0x36:
					case 0x37:
					case 0x40:
					case 0x41:
					case 0x42:
					case 0x43:
					case 0x44:
					case 0x45:
					case 0x46:
					case 0x47:
					case 0x48:
					case 0x49:
					case 0x4A:
					case 0x4B:
					case 0x4C:
					case 0x4D:
					case 0x4E:
					case 0x4F:
					case 0x50:
					case 0x51:
					case 0x52:
					case 0x53:
					case 0x54:
					case 0x55:
					case 0x56:
					case 0x57:
					// The listed codes share the default and clear the result to an empty string.
					default:
						resultBuilder.Clear();
						break;
				}
			}

			return resultBuilder.ToString();
		}

		/// <summary>
		/// Parses a long frame from the first 68 L L 68 header through header, records and footer.
		/// A checksum or header mismatch only sets ChecksumError and parsing continues; a missing
		/// stop byte gives StopError without reading any records. Each record comes from
		/// InterpreteDib. Fill and idle-filter records are dropped, and records with VIFE 0x3B are
		/// listed or decoded according to WirelessSettings. Any exception, including one caused by
		/// a null record, makes the method return null.
		/// </summary>
		protected MBusTelegramObject InterpretLongFrame(byte[] longFrame, MBusFrame frame)
		{
			try
			{
				// telegramEnd is the index of the C field (first 0x68 + 4), where the checksum
				// starts. mainIndex goes back to the first start byte, and telLen is the index of
				// the checksum byte.
				int telegramEnd = GetFirstChecksumIndex(longFrame, frame);
				int ergChecksum = LibraryFunctions.CalculateChecksum(longFrame, telegramEnd);
				int mainIndex = telegramEnd - 4;
				int telLen = longFrame.Length - 2;
				int checksum = 0;
				using (MBusDataFooterInterpreter footerInterpreter = new MBusDataFooterInterpreter())
				{
					checksum = footerInterpreter.GetChecksumField(longFrame);
				}
				MBusTelegramObject telegram = new MBusTelegramObject
				{
					RawData = longFrame.GetSubArray(mainIndex, longFrame.Length - mainIndex)
				};

				// Besides the checksum, this compares the two length bytes and the two start bytes
				// of the header.
				if (ergChecksum == -1 || ergChecksum != checksum || longFrame[telegramEnd - 2] != longFrame[telegramEnd - 3]
					|| longFrame[telegramEnd - 4] != longFrame[telegramEnd - 1])
				{
					telegram.State = TelegramState.ChecksumError;
				}

				if (longFrame[longFrame.Length - 1] == 0x16)
				{
					using (MBusDataHeaderInterpreter headerInterpreter = new MBusDataHeaderInterpreter())
					{
						// The header is read from the first start byte, and HeaderLength then
						// moves mainIndex on to the first record.
						telegram.Header = headerInterpreter.InterpretDataHeader(longFrame, mainIndex);
						mainIndex += headerInterpreter.HeaderLength;
					}

					// Records are read until the checksum byte, and InterpreteDib advances
					// mainIndex through its ref parameter.
					while (mainIndex < telLen)
					{
						MBusDataObject actualObject = InterpreteDib(longFrame, telegram.DifCount, ref mainIndex, telegram.Header);
						actualObject.ObjectType = TelegramTyp.MBus;

						if (actualObject != null)
						{
							// DIF 0x2F and idle-filter records are parsed so the index moves past
							// them, but they are not listed.
							if (actualObject.RelatedDif != null && actualObject.RelatedDif.Value != 0x2F &&
								actualObject.RelatedDif.SpecialFunction != SpecialFunctions.IdleFilter )
							{
								// A record with VIFE 0x3B is listed only when WirelessSettings is
								// None or includes AddMBusContainer; other records are always
								// listed.
								if (actualObject.RelatedVif.ExistExtension(0x3B) == false || this.WirelessSettings == WirelessSettings.None || this.WirelessSettings.HasFlag(WirelessSettings.AddMBusContainer) == true )
								{
									telegram.DataObjects.Add(actualObject);
								}
							}

							// With InterpreteWMBus set, each 0xFD record with VIFE 0x3B is decoded
							// by a nested interpreter. It shares the settings and stored
							// information and numbers its objects from telegram.DifCount on.
							if (this.WirelessSettings.HasFlag(WirelessSettings.InterpreteWMBus) == true && actualObject.RelatedVif.VifIntegralValue == VifIntegralValues.LinearExtensionFD && actualObject.RelatedVif.ExistExtension(0x3B) == true )
							{
								using (WirelessMBusInterpreter interpreter = new WirelessMBusInterpreter())
								{
									interpreter.WirelessSettings = this.WirelessSettings;
									interpreter.IsMBusContainer = true;
									interpreter.FirstNumber = telegram.DifCount;
									interpreter.SetInformation(this.information.ToArray());

									var wTel = (WirelessMBusTelegramObject)interpreter.InterpreteData(actualObject.RelatedRawData);
									if (wTel != null)
									{
										telegram.UserData.AddRange(wTel.UserData);
										foreach( var  item  in wTel.DataObjects )
										{
											telegram.DataObjects.Add( new MBusDataObject( item ) );
										}

										// From here on, telegram refers to the wrapped wireless
										// object, so later records are added to that instance.
										telegram = new WirelessMBusTelegramObject(telegram);

										// An error of an earlier container stays the state.
										if (telegram.State == TelegramState.UnInterpreted)
										{
											telegram.State = TelegramState.Valid;
										}
									}
									else
									{
										// On failure, the first container record already listed is
										// marked invalid and given a failure note. If none was
										// listed, a new object with the record's number and
										// description is added instead.
										var containerObject = telegram.DataObjects.Where(x => x.RelatedVif.VifIntegralValue == VifIntegralValues.LinearExtensionFD && x.RelatedVif.ExistExtension(0x3B) == true).FirstOrDefault();
										bool addContainerDescription = false ;
										if (containerObject == null)
										{
											containerObject = new MBusDataObject();
											containerObject.Number = actualObject.Number;
											containerObject.Description = actualObject.Description ?? "";
											addContainerDescription = true ;
										}

										containerObject.Valid = false;
										containerObject.Description += Environment.NewLine+Environment.NewLine+ "Container konnte nicht entschlüsselt werden";

										telegram.State = TelegramState.EncryptionError;

										if(addContainerDescription == true )
										{
											telegram.DataObjects.Add(containerObject);
										}
									}
								}
							}
						}
						else
						{
							throw new MBusTelegramParseException(LanguageSelector.ResourceHandler.GetString("MBus_TelegramParseException"));
						}
					}

					using (MBusDataFooterInterpreter footerInterpreter = new MBusDataFooterInterpreter())
					{
						using (var tel = footerInterpreter.InterpretDataFooter(longFrame))
						{
							telegram.Footer = tel;
							mainIndex += footerInterpreter.FooterLenght;
						}
					}

					telegram.TelegramLength = longFrame.Length;
					// A checksum or encryption error found above stays the state.
					if (telegram.State == TelegramState.UnInterpreted)
					{
						telegram.State = TelegramState.Valid;
					}

					using (MBusIdentifier ident = new MBusIdentifier())
					{
						// The hash is computed last, once footer, length and state are set.
						telegram.TelegramHash = ident.ComputeMD5Hash(telegram);
					}
				}
				else
				{
					// Without 0x16 as the last byte, no header, record or footer is read.
					telegram.State = TelegramState.StopError;
				}

				return telegram;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Accepts exactly five bytes: start, C field, A field, checksum and stop. The checksum is
		/// summed from index 1, and a helper result of -1 gives null. A mismatch throws
		/// MBusChecksumException instead of setting a state as long frames do.
		/// </summary>
		protected MBusTelegramObject InterpretShortFrame(byte[] shortFrame, MBusFrame frame)
		{
			if (shortFrame.Length > 5 || shortFrame.Length < 5)
			{
				return null;
			}

			int telegramEnd = GetFirstChecksumIndex(shortFrame, frame);

			MBusTelegramObject telegram = new MBusTelegramObject
			{
				RawData = shortFrame
			};
			int checksum = LibraryFunctions.CalculateChecksum(shortFrame, telegramEnd);

			if (checksum == -1)
			{
				return null;
			}

			int s = 0;
			using (MBusDataFooterInterpreter footerInterpreter = new MBusDataFooterInterpreter())
			{
				s = footerInterpreter.GetChecksumField(shortFrame);
			}
			if (checksum != s)
			{
				throw new MBusChecksumException(LanguageSelector.ResourceHandler.GetString("MBus_ChecksumException"));
			}

			telegram.Header = new MBusFixedDataHeaderObject()
			{
				CField = shortFrame[1],
				AField = shortFrame[2]
			};

			telegram.Footer = new MBusDataFooterObject()
			{
				Checksum = (byte)checksum,
				StopByte = shortFrame[shortFrame.Length - 1]
			};
			return telegram;
		}

		/// <summary>
		/// Accepts exactly one byte, the single-character acknowledge; it has no header or records
		/// and is flagged Valid and Acknowledge.
		/// </summary>
		protected MBusTelegramObject InterpretSingleFrame(byte[] shortFrame, MBusFrame frame)
		{
			if (shortFrame.Length > 1 || shortFrame.Length < 1)
			{
				return null;
			}

			MBusTelegramObject telegram = new MBusTelegramObject
			{
				RawData = shortFrame,
				State = TelegramState.Valid | TelegramState.Acknowledge
			};
			return telegram;
		}

		/// <summary>
		/// Undoes NormalizeValue: every value and unit goes back to the decoded originals, and the
		/// Normalized flag is removed.
		/// </summary>
		internal void RestoreOriginal(MBusTelegramObject telegram)
		{
			for (int i = 0; i < telegram.DataObjects.Count; i++)
			{
				MBusDataObject item = telegram.DataObjects[i];
				item.MbusValue = item.OriginalMbusValue;
				item.Unit = item.OriginalUnit;
			}

			telegram.State = telegram.State.RemoveFlag(TelegramState.Normalized);
		}

		/// <summary>
		/// Converts listed values into kWh, kW, m³ or m³/h. Values come from CalcValueWithFactor,
		/// which multiplies the raw value by the VIF factor and the correction factor. The unit
		/// tests compare the VIF unit string with its prefix plus a base unit, so one branch covers
		/// every prefixed variant. Items that cannot be normalized get their originals back, and
		/// each result is rounded to as many decimals as it needs, capped at 15.
		/// </summary>
		internal void NormalizeValue(MBusTelegramObject telegram)
		{
			// Telegrams with medium byte 0 or 0xFF are left untouched and do not get the
			// Normalized flag.
			if (telegram.Header.MediumByte != 0 && telegram.Header.MediumByte != 0xFF)
			{
				for (int i = 0; i < telegram.DataObjects.Count; i++)
				{
					MBusDataObject item = telegram.DataObjects[i];
					if (item.CanNormalize == false)
					{
						item.MbusValue = item.OriginalMbusValue;
						item.Unit = item.OriginalUnit;
					}
					else if (item != null && item.RelatedDif.Encoding != DifLengthEncodings.SpecialFunction)
					{
						double retValue = 0;
						string unitValue = string.Empty;

						if (item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + VifUnits.EnergyJ)
						{
							// 1 kWh is 3.6 MJ, so joules are divided by 3 600 000; for example, 7
							// 200 000 J gives 2 kWh.
							retValue = CalcValueWithFactor(item) / 3600000;
							unitValue = VifUnits.EnergykWh;
						}
						else if (item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + VifUnits.ApparentEnergykVAh)
						{
							retValue = CalcValueWithFactor(item) * 1;
							unitValue = VifUnits.EnergykWh;
						}
						else if (item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + VifUnits.ApparentPowerkVA)
						{
							retValue = CalcValueWithFactor(item) * 1;
							unitValue = VifUnits.ApparentPowerkVA;
						}
						else if (item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + VifUnits.Volumeft3)
						{
							// 1 m³ is about 35.315 ft³, so the 0.1 ft³ unit below is divided by
							// 353.15.
							retValue = CalcValueWithFactor(item) /35.315;
							unitValue = VifUnits.Volumem3;
						}
						else if (item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + VifUnits.Volume01ft3)
						{
							retValue = CalcValueWithFactor(item) /353.15;
							unitValue = VifUnits.Volumem3;
						}
						else if (item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + VifUnits.EnergyWh)
						{
							retValue = CalcValueWithFactor(item) / 1000;
							unitValue = VifUnits.EnergykWh;
						}
						else if (item.RelatedVif.Unit == VifUnits.EnergyMWh)
						{
							retValue = CalcValueWithFactor(item) * 1000;
							unitValue = VifUnits.EnergykWh;
						}
						else if (item.RelatedVif.Unit == VifUnits.EnergyMCal)
						{
							// 1 Mcal is about 1.163 kWh.
							retValue = CalcValueWithFactor(item) * 1.163;
							unitValue = VifUnits.EnergykWh;
						}
						else if (item.RelatedVif.Unit == VifUnits.PowerGJh)
						{
							// 1 GJ/h is 10^9 J per 3600 s, about 277.78 kW, hence the factor of
							// 10^6 / 3600 on a GJ/h value.
							retValue = CalcValueWithFactor(item) * Math.Pow(10, 6) / 3600;
							unitValue = VifUnits.PowerkW;
						}
						else if (item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + VifUnits.PowerJh)
						{
							retValue = CalcValueWithFactor(item) / 3600000;
							unitValue = VifUnits.PowerkW;
						}
						else if (item.RelatedVif.Unit == VifUnits.PowerMW)
						{
							retValue = CalcValueWithFactor(item) * 1000;
							unitValue = VifUnits.PowerkW;
						}
						else if (item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + VifUnits.PowerW)
						{
							retValue = CalcValueWithFactor(item) / 1000;
							unitValue = VifUnits.PowerkW;
						}
						else if (item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + "l" || item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + "l/h")
						{
							// Litre-based units: Factor is in m³, so the value is m³ or m³/h already.
							retValue = CalcValueWithFactor(item);
							unitValue = item.RelatedVif.Unit.EndsWith('l') ? VifUnits.Volumem3 : VifUnits.VolumeFlowm3h;
						}
						else if (item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + VifUnits.VolumeFlowm3min || item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + "l/min")
						{
							retValue = CalcValueWithFactor(item) * 60;
							unitValue = VifUnits.VolumeFlowm3h;
						}
						else if (item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + VifUnits.VolumeFlowm3s || item.RelatedVif.Unit == item.RelatedVif.UnitPrefix + "l/sek")
						{
							// m³/s times 3600 gives m³/h.
							retValue = CalcValueWithFactor(item) * 60 * 60;
							unitValue = VifUnits.VolumeFlowm3h;
						}
						else
						{
							// Other units keep the factored value. The unit text drops its first
							// occurrence of the prefix, so for example unit mbar with prefix m
							// gives bar. Failing that, it falls back by VIF code to m³ (0x13,
							// 0x14, 0x93, 0x94) or m³/h (0x3B), and otherwise stays as it is.
							retValue = CalcValueWithFactor(item);

							if (string.IsNullOrEmpty(item.RelatedVif.Unit) == false && string.IsNullOrEmpty(item.RelatedVif.UnitPrefix) == false
								&& item.RelatedVif.Unit.Contains(item.RelatedVif.UnitPrefix))
							{
								int suffixStart = item.RelatedVif.Unit.IndexOf(item.RelatedVif.UnitPrefix);
								unitValue = item.RelatedVif.Unit.Remove(suffixStart, item.RelatedVif.UnitPrefix.Length);
							}
							else if (item.RelatedVif.Value == 0x13 || item.RelatedVif.Value == 0x14 || item.RelatedVif.Value == 0x93 || item.RelatedVif.Value == 0x94)
							{
								unitValue = VifUnits.Volumem3;
							}
							else if (item.RelatedVif.Value == 0x3B)
							{
								unitValue = VifUnits.VolumeFlowm3h;
							}
							else
							{
								unitValue = item.RelatedVif.Unit;
							}
						}

						// Math.Round on a double accepts at most 15 decimals and throws beyond
						// that, hence the cap. Example: 12.345 needs 3 decimals and is rounded to
						// 3.
						decimals = GetDecimalPlaces(retValue);
						item.MbusValue = Math.Round(retValue, Math.Min(decimals, 15));
						item.Unit = unitValue;
					}
				}

				telegram.State = telegram.State.AddFlag(TelegramState.Normalized);
			}
		}

		/// <summary>
		/// Multiplies the decoded value, parsed from its text with the current culture, by the VIF
		/// factor, and also by the correction factor when that factor differs from 1.
		/// </summary>
		private double CalcValueWithFactor(MBusDataObject actualObject)
		{
			double retValue = 1;

			double tmpValue = 0;
			// ToString and the parse both use the current culture, so the decimal separator
			// matches for double and decimal values.
			if (double.TryParse(actualObject.OriginalMbusValue.ToString(),NumberStyles.Any, Thread.CurrentThread.CurrentCulture.NumberFormat , out tmpValue))
			{
				if (actualObject.RelatedVif.CorrectionFactor != 1)
				{
					retValue = tmpValue * actualObject.RelatedVif.Factor * actualObject.RelatedVif.CorrectionFactor;
				}
				else
				{
					retValue = tmpValue * actualObject.RelatedVif.Factor;
				}
			}

			return retValue;
		}

		/// <summary>
		/// Adds the bytes only when no stored array has equal content, so repeated calls with the
		/// same data keep a single copy.
		/// </summary>
		public virtual void SetInformation(byte[] information)
		{
			if (this.information.Exists(x => x.ByteArrayCompare(information)) == false)
			{
				this.information.Add(information);
			}
		}

		/// <summary>
		/// Hex text is decoded and then stored like the byte overload, with the same duplicate
		/// check.
		/// </summary>
		public void SetInformation(string information)
		{
			this.SetInformation(information.HexToBytes());
		}

		/// <summary>
		/// Each string is decoded and stored in turn.
		/// </summary>
		public void SetInformation(string[] information)
		{
			for (int i = 0; i < information.Length; i++)
			{
				this.SetInformation(information[i].HexToBytes());
			}
		}

		/// <summary>
		/// Each array is stored in turn, with the same duplicate check.
		/// </summary>
		public void SetInformation(byte[][] information)
		{
			for (int i = 0; i < information.Length; i++)
			{
				this.SetInformation(information[i]);
			}
		}

		/// <summary>
		/// Reads the DIF at telegramIndex and then, while the extension bit is set, each following
		/// DIFE. telegramIndex is left on the last byte read, and callers step past it themselves.
		/// A DIFE chain that runs to the end of the frame stops there, and the storage number is
		/// then derived from the DIF and its DIFEs.
		/// </summary>
		private MBusDifObject BuildRelatedDif(byte[] telegramData, ref int telegramIndex)
		{
			MBusDifObject actualDif = null;

			if (telegramData.Length > telegramIndex)
			{
				actualDif = new MBusDifObject(telegramData[telegramIndex], telegramIndex);
				if (actualDif.HasExtension)
				{
					MBusDifExtensionObject difE = null;
					while (true)
					{
						telegramIndex++;
						if (telegramData.Length <= telegramIndex)
						{
							break;
						}

						difE = new MBusDifExtensionObject(telegramData[telegramIndex], telegramIndex);
						actualDif.AddDifEToDif(difE);
						if (difE == null || !difE.HasExtension)
						{
							break;
						}
					}
				}
			}

			MBusDifInterpreter interpreter = new MBusDifInterpreter(actualDif);
			actualDif.StorageNumber = interpreter.CalcStorageNumber();
			return actualDif;
		}

		/// <summary>
		/// Returns the smallest n ≥ 1 for which value × 10^n is whole; 0 for values that are not
		/// decimal, double or float. Zero gives 1. Examples: 4 → 1, 2.5 → 1, -0.002 → 3,
		/// 2.125 → 3.
		/// </summary>
		public int GetDecimalPlaces(object a)
		{
			decimal b = 0;
			int decimalPlaces = 0;

			if (a is decimal)
			{
				b = Convert.ToDecimal(a);
			}
			else if (a is double || a is float)
			{
				if (a is double)
				{
					// The decimal constructor keeps at most 15 significant digits of a double, so
					// values such as 0.1 end the loop below after one step.
					b = new decimal((double)a);
				}
				else
				{
					b = new decimal((float)a);
				}
			}
			else
			{
				return decimalPlaces;
			}

			decimalPlaces = 1;
			// decimal(100, 0, 0, false, 1) is 100 with scale 1, which is 10; decimal(0, 0, 0,
			// false, 1) below is zero written as 0.0.
			decimal tmpValue = new decimal(100, 0, 0, false, 1);

			if (b != new decimal(0, 0, 0, false, 1))
			{
				// Multiplies by a further 10 each round until the product has no fractional part.
				// Example: 2.125 × 10 = 21.25, × 100 = 212.5, × 1000 = 2125, which gives 3.
				while (((b * tmpValue) % 1) != new decimal(0, 0, 0, false, 1))
				{
					tmpValue *= new decimal(100, 0, 0, false, 1);
					decimalPlaces++;
				}
			}

			return decimalPlaces;
		}

		/// <summary>
		/// Returns the index of the C field, where the checksummed part starts. That is the first
		/// 0x68 byte + 4 for long and control frames, 1 for short frames, and 0 otherwise; for 68
		/// 03 03 68 C A CI CS 16 it is 4.
		/// </summary>
		private int GetFirstChecksumIndex(byte[] telegram, MBusFrame frame)
		{
			int telegramEnd = 0;

			if (frame == MBusFrame.Long || frame == MBusFrame.Control)
			{
				for (int i = 0; i < telegram.Length; i++)
				{
					if (telegram[i] == 0x68)
					{
						telegramEnd = i + 4;
						break;
					}
				}
			}
			else if (frame == MBusFrame.Short)
			{
				telegramEnd = 1;
			}

			return telegramEnd;
		}

		/// <summary>
		/// Copies count bytes from startIndex. If the range runs past the end, a zero-filled array
		/// of the requested length comes back instead of a partial copy.
		/// </summary>
		private byte[] GetObjektData(int startIndex, int count, byte[] data)
		{
			byte[] objektData = new byte[count];
			if (data.Length >= startIndex + count)
			{
				for (int i = 0; i < count; i++)
				{
					objektData[i] = data[startIndex + i];
				}
			}

			return objektData;
		}

		private byte[] GetObjektData(int startIndex, MBusDataObject relatedMBus, byte[] data)
		{
			int count = relatedMBus.RelatedDif.Length;
			// A container whose first data byte is 0x44 is read from one byte earlier with one
			// byte more, which takes in the LVAR byte before it.
			if (relatedMBus.RelatedVif.VifIntegralValue == VifIntegralValues.LinearExtensionFD && relatedMBus.RelatedVif.ExistExtension(0x3B) == true && data[startIndex] == 0x44)
			{
				startIndex--;
				count++;
			}

			return this.GetObjektData(startIndex, count, data);
		}

		/// <summary>
		/// Reads the VIF and its VIFEs from telegramIndex and leaves telegramIndex on the first
		/// byte after them. For a plain-text VIF, the next byte is the text length, so VIF, length
		/// byte and text are read together as length + 2 bytes, and VarLength keeps the length.
		/// Example: plain-text VIF, length 3, three characters: len is 5, and the index moves four
		/// bytes to the last character before the final step.
		/// </summary>
		private MBusVifObject GetRelatedVif(byte[] telegramData, ref int telegramIndex)
		{
			MBusVifObject vif = new MBusVifObject(telegramData[telegramIndex]);
			int len = 1;
			if (vif.VifIntegralValue == VifIntegralValues.PlainText)
			{
				len = telegramData[telegramIndex + 1] + 2;
			}

			vif = new MBusVifObject(GetObjektData(telegramIndex, len, telegramData))
			{
				Index = telegramIndex
			};
			if (len > 1)
			{
				vif.VarLength = telegramData[telegramIndex + 1];
				telegramIndex += len - 1;
			}

			// VIFEs are read while the previous one has its extension bit set, or until the frame
			// ends; each VIFE is built with the VIF value as context.
			if (vif.HasExtension)
			{
				MBusVifExtensionObject vifE = new MBusVifExtensionObject();
				do
				{
					telegramIndex++;
					if (telegramIndex < telegramData.Length)
					{
						vifE = new MBusVifExtensionObject(telegramData[telegramIndex], telegramIndex, vif.Value);
						vif.AddVifEToVif(vifE);
					}
				} while (vifE.HasExtension && telegramIndex < telegramData.Length);
			}

			telegramIndex++;
			return vif;
		}

		/// <summary>
		/// For manufacturer data, returns every byte from telegramIndex up to, but not including,
		/// the checksum and stop byte; when none are left, telegramIndex still moves by one. Other
		/// special functions give an empty array and leave telegramIndex as it was.
		/// </summary>
		private byte[] InterpretSpecialFuntion(byte[] frame, ref int telegramIndex, MBusDataObject mbusobject)
		{
			if (mbusobject.RelatedDif.SpecialFunction == SpecialFunctions.ManufactureData || mbusobject.RelatedDif.SpecialFunction == SpecialFunctions.ManufactureDataMoreRecords)
			{
				var startValue = telegramIndex;
				int count = frame.Length - 2 - startValue;
				var buffer = this.GetObjektData(telegramIndex, count, frame);
				if (count == 0)
				{
					count++;
				}

				telegramIndex += count;
				return buffer;
			}

			return Array.Empty<byte>();
		}

		/// <summary>
		/// Maps a byte to one of the three start kinds this class handles; every other byte gives
		/// None.
		/// </summary>
		private FixedBytes InterpretStartByte(byte start)
		{
			var retValue = FixedBytes.None;

			switch ((FixedBytes)start)
			{
				case FixedBytes.Start:
					retValue = FixedBytes.Start;
					break;
				case FixedBytes.StartShort:
					retValue = FixedBytes.StartShort;
					break;
				case FixedBytes.Acknowledge:
					retValue = FixedBytes.Acknowledge;
					break;
				default:
					retValue = FixedBytes.None;
					break;
			}

			return retValue;
		}

		/// <summary>
		/// True for the long and short start bytes; the acknowledge byte does not count.
		/// </summary>
		private bool IsStartByte(byte start)
		{
			FixedBytes value = (FixedBytes)start;
			if (value == FixedBytes.StartShort || value == FixedBytes.Start)
			{
				return true;
			}

			return false;
		}

		#region IDisposable Support

		private bool disposed = false; // To detect redundant calls

		/// <summary>
		/// Runs Dispose(false) when Dispose was never called, since Dispose suppresses
		/// finalization.
		/// </summary>
		~MBusInterpreter()
		{
			Dispose(false);
		}

		// This code added to correctly implement the disposable pattern.
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Marks the instance as disposed on the first call and ignores later calls; derived
		/// classes can override this to release their own resources.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposed)
			{
				return;
			}

			disposed = true;
		}

		#endregion IDisposable Support

		/// <summary>
		/// Splits the buffer and checks its frames in order, stopping at the first long, control or
		/// short frame that passes; the result is the verdict on the last frame examined. A
		/// checksum helper result of -1 makes the whole call return false at once. Unknown frames
		/// are not checked and keep the previous verdict.
		/// </summary>
		public virtual bool Validate(byte[] received)
		{
			try
			{
				bool valid = false;
				foreach (var tData in GetTelegramData(received))
				{
					var tFrame = GetTelegramFormat(tData);
					bool isLength = false;
					bool isStop = false;
					bool isLengthLength = false;
					bool isStart = false;
					int mainIndex = 0;
					// A single-character frame passes only as exactly one byte, 0xE5.
					if (tFrame == MBusFrame.Single)
					{
						mainIndex = 0;
						isStart = tData[mainIndex] == 0xE5;
						isLength = tData.Length == 1;
						valid = isStart && isLength;
					}
					else
					{
						int checkSumIndex = GetFirstChecksumIndex(tData, tFrame);
						mainIndex = checkSumIndex - 4;
						int telLen = tData.Length - 2;
						int tChkSum = LibraryFunctions.CalculateChecksum(tData, checkSumIndex);
						if (tChkSum == -1)
						{
							return false;
						}

						switch (tFrame)
						{
							// For short frames, mainIndex becomes 0, the index of the start byte.
							case MBusFrame.Short:
								mainIndex = checkSumIndex - 1;
								isStart = IsStartByte(tData[mainIndex]);
								isLength = tChkSum == tData[tData.Length - 2];
								isLengthLength = tData.Length == 5;
								isStop = tData[tData.Length - 1] == 0x16;
								valid = isLength && isStart && isStop && isLengthLength;
								break;

							case MBusFrame.Control:
								isStart = IsStartByte(tData[mainIndex]) == IsStartByte(tData[mainIndex + 3]);
								if (isStart)
								{
									isStart = tData[mainIndex] == tData[mainIndex + 3];
								}

								isLengthLength = tData[mainIndex + 1] == tData[mainIndex + 2];
								if (isLengthLength)
								{
									// The length must also equal the byte count from C field to
									// checksum and be 3, the size of a control frame's C, A and CI
									// fields. Example: 68 03 03 68 C A CI CS 16 gives telLen 7 −
									// checksum index 4 = 3.
									isLengthLength = tData[mainIndex + 1] == telLen - checkSumIndex && tData[mainIndex + 1] == 3;
								}

								if (tData.Length > 3)
								{
									isLength = tChkSum == tData[tData.Length - 2];
								}

								isStop = tData[tData.Length - 1] == 0x16;
								valid = isLength && isStart && isStop && isLengthLength;
								break;

							case MBusFrame.Long:
								isStart = IsStartByte(tData[mainIndex]) == IsStartByte(tData[mainIndex + 3]);
								if (isStart)
								{
									isStart = tData[mainIndex] == tData[mainIndex + 3];
								}

								isLengthLength = tData[mainIndex + 1] == tData[mainIndex + 2];
								if (isLengthLength)
								{
									// Example: a long frame starting at index 0 with L = 0x1F must
									// be 37 bytes long, since telLen − 4 = 37 − 2 − 4 = 31.
									isLengthLength = tData[mainIndex + 1] == telLen - checkSumIndex;
								}

								isLength = tChkSum == tData[tData.Length - 2];
								isStop = tData[tData.Length - 1] == 0x16;
								valid = isLength && isStart && isStop && isLengthLength;
								break;
						}

						if (valid)
						{
							break;
						}
					}
				}

				return valid;
			}
			catch (ArgumentException x)
			{
				throw x;
			}
		}

		/// <summary>
		/// Liefert den Offset des Telegramms ab Anfang des empfangenen BLOBs.
		/// </summary>
		public int GetOffset()
		{
			// Returns the header index stored by the most recent GetTelegramFormat or
			// GetSingleTelegram call, so its value depends on call order.
			return telegramOffset;
		}
	}
}
