/*
 * Parses an M-Bus long-frame header from a given offset by moving a shared cursor through small
 * reader methods. Each reader returns one field and advances the cursor by the bytes it covers,
 * even when it returns 0. InterpretDataHeader requires the start and length bytes in the order
 * start, length, length, start, then reads the C, A and CI fields. For the variable-data CI values
 * it fills an MBusVariableDataHeaderObject; every other path returns null. HeaderLength records
 * how many bytes were consumed and is set in finally, even when an exception escapes.
 */
using BRADEZA.SolviMex.Protocols.Objects;

using System;
using System.Xml.Serialization;
using System.Collections;
using BRADEZA.SolviMex.Protocols.Exceptions;


namespace BRADEZA.SolviMex.Protocols.Interpreter
{
	internal class MBusDataHeaderInterpreter : IDisposable
	{
		#region constant declarations

		private const Int32 StartLengthByteCount = 4;
		private const Int32 StopChecksumByteCount = 2;

		#endregion constant declarations

		#region private fields

		private bool disposed = false;
		/// <summary>
		/// Overwritten at the end of every InterpretDataHeader call with the bytes consumed,
		/// including calls that return null or throw.
		/// </summary>
		private Int32 headerLength;

		#endregion private fields

		#region construction and destruction

		~MBusDataHeaderInterpreter()
		{
			this.Dispose ( false);
		}

		#endregion construction and destruction

		#region public properties

		public int HeaderLength
		{
			get { return headerLength; }
			set { headerLength = value; }
		}

		#endregion public properties

		#region public methods

		public void Dispose()
		{
			this.Dispose ( true);
			GC.SuppressFinalize ( this);
		}

		/// <summary>
		/// Interpretes the dataheader of a wmbus frame
		/// </summary>
		/// <returns>Returns an object that contains the datas decoded data</returns>
		public virtual MBusDataHeaderObject InterpretDataHeader ( byte [] data
			, int index)
		{
			// currentIndex is the cursor each reader advances by ref; index stays fixed so the
			// consumed count can be computed in finally.
			int currentIndex = index;

			try
			{
				Byte start = this.GetStartField    ( data, ref currentIndex);
				// The next condition rereads length and then start. Because && short-circuits, a
				// length mismatch leaves the second start byte unread, so HeaderLength counts 3
				// bytes instead of 4.
				Byte length = this.GetLengthField  ( data, ref currentIndex);

				//Note: Sometimes the startfield could be twice.
				if ( length == this.GetLengthField ( data, ref currentIndex) && start == this.GetStartField ( data, ref currentIndex))
				{
					// This tests the whole array length, not the bytes remaining after index, so a
					// nonzero index can still run past the end and raise IndexOutOfRangeException.
					if ( data.Length > 6)
					{
						// C, A and CI take one byte each; the C and CI readers return 0 for values
						// outside their enums but still advance.
						Byte c = this.GetCField ( data, ref currentIndex);
						Byte a = this.GetAddressField ( data, ref currentIndex);
						Byte ci = this.GetCIField ( data, ref currentIndex);

						if ( ci == ( Byte) ControlInformationField.FixedDateAndDataTelegram
							|| ci == ( Byte) ControlInformationField.FixedDateEncryptedDataTelegram1)
						{
							bool isBinary;
							bool fixedDate;
							bool powerLow;
							bool permanentError;
							bool temporaryError;
							bool specific1;
							bool specific2;
							bool specific3;

							this.GetFixedDataStatus ( data [ index], out isBinary, out fixedDate, out powerLow, out permanentError
								, out temporaryError, out specific1, out specific2, out specific3, ref headerLength);
						}
						else if ( ci == ( Byte) ControlInformationField.VariableDataTelegram 
							|| ci == ( Byte) ControlInformationField.VariableEncryptedDataTelegram 
							|| ci == ( Byte) ControlInformationField.VariableEncryptedData3TelegramAlternative)
						{
							// The cursor moves through 4 identification bytes, 2 manufacturer
							// bytes, then generation, medium, access number and status, then 2
							// signature bytes: 12 bytes after CI. A header at index 0 therefore
							// ends with HeaderLength 4 + 3 + 12 = 19.
							MBusVariableDataHeaderObject headerObject = new MBusVariableDataHeaderObject ();

							headerObject.AField = a;
							headerObject.CField = c;
							headerObject.CIField = ci;
							headerObject.Length = length;
							headerObject.Start = start;
							headerObject.IdentificationNumberBytes = this.GetIdeficationNumber ( data, ref currentIndex);
							headerObject.ManufacturerBytes = this.GetVariableDataManufacturer ( data, ref currentIndex);
							headerObject.GenerationByte = this.GetGeneration ( data, ref currentIndex);
							headerObject.MediumByte = this.GetMedium ( data, ref currentIndex);
							headerObject.AccessNumber = this.GetAccessNumber ( data, ref currentIndex);
							headerObject.Status = this.GetVariableDataStatus ( data, ref currentIndex);
							headerObject.SignatureBytes = this.GetSignature ( data, ref currentIndex);

							return headerObject;
						}
					}
				}

				return null;
			}
			catch ( IndexOutOfRangeException)
			{
				// Rethrows unchanged; finally still records how far the cursor got before the
				// failure.
				throw;
			}
			finally
			{
				headerLength = currentIndex - index;
			}
		}

		#endregion public methods

		#region private and virtual methods

		/// <summary>
		/// Holds nothing to release; it only sets the flag so that repeated calls return early.
		/// </summary>
		private void Dispose ( bool disposing)
		{
			if ( disposed)
				return;

			disposed = true;
		}

		private byte GetAccessNumber ( byte[] data, ref int index)
		{
			try
			{
				return data [ index];
			}
			finally
			{
				index++;
			}
		}

		private byte GetAddressField ( byte[] data, ref int index)
		{
			try
			{
				return data [ index];
			}
			finally
			{
				index++;
			}
		}

		/// <summary>
		/// Compares the byte with each ControlFieldFunctions value cast to int. An unknown value
		/// gives 0 but still moves the cursor one byte, so later fields stay aligned.
		/// </summary>
		private byte GetCField ( byte[] data, ref int index)
		{
			Array controlValues = Enum.GetValues ( typeof ( ControlFieldFunctions));

			try
			{
				for ( int i = 0; i < controlValues.Length; i++)
				{
					if ( (int) controlValues.GetValue ( i) == data [ index])
						return data [ index];					
				}
				return 0;
			}
			finally
			{
				index++;
			}			
		}

		private byte GetCIField ( byte[] data, ref int index)
		{
			Array controlValues = Enum.GetValues ( typeof ( ControlInformationField));

			try
			{
				for ( int i = 0; i < controlValues.Length; i++)
				{
					if ( (int) controlValues.GetValue ( i) == data [ index])
						return data [ index];					
				}
				return 0;
			}
			finally
			{
				index ++;
			}
		}

		/// <summary>
		/// BitArray index 0 is the least significant bit of status, so 0x05 sets isBinary and
		/// isPowerLow. The ref cursor advances by one.
		/// </summary>
		private void GetFixedDataStatus ( byte status, out bool isBinary, out bool isFixedDate, out bool isPowerLow, out bool hasPermanentError, out bool hasTemporaryError, out bool specific1, out bool specific2, out bool specific3, ref int index)
		{
			BitArray statusvalues = new BitArray ( new byte [] { status});
			isBinary = statusvalues [0];
			isFixedDate = statusvalues [1];
			isPowerLow = statusvalues [2];
			hasPermanentError = statusvalues [3];
			hasTemporaryError = statusvalues [4];
			specific1 = statusvalues [5];
			specific2 = statusvalues [6];						
			specific3 = statusvalues [7];

			index++;

			statusvalues = null;			
		}

		private byte GetGeneration ( byte[] data, ref int index)
		{
			try
			{
				return data [ index];
			}
			finally
			{
				index++;
			}
		}		

		/// <summary>
		/// Copies 4 bytes starting at the cursor. If fewer remain, the copy throws, but finally
		/// still advances the cursor by 4.
		/// </summary>
		private byte[] GetIdeficationNumber ( byte[] data, ref int index)
		{
			byte[] idNumber = new byte [4];

			try
			{
				for ( int i = 0; i < idNumber.Length; i++)
					idNumber [ i] = data [ index + i];

				return idNumber;
			}
			finally
			{
				index += idNumber.Length;
				idNumber = null;
			}
		}

		private byte GetLengthField ( byte[] data, ref int index)
		{
			try
			{
				return data [ index];
			}
			finally
			{
				index ++;
			}
		}

		private byte GetMedium ( byte[] data, ref int index)
		{
			try
			{
				return data [ index];
			}
			finally
			{
				index++;
			}
		}

		private byte[] GetSignature ( byte[] data, ref int index)
		{
			byte[] signature = new byte [ 2];

			try
			{
				for ( int i = 0; i < signature.Length; i++)
					signature [ i] = data [ index + i];

				return signature;
			}
			finally
			{
				index += signature.Length;
				signature = null;
			}			
		}

		/// <summary>
		/// Accepts any FixedBytes value, Stop included; a byte outside the enum yields 0.
		/// </summary>
		private byte GetStartField ( byte[] data, ref int index)
		{
			Array startValues = Enum.GetValues ( typeof ( FixedBytes));

			try
			{
				for ( int i = 0; i < startValues.Length; i++)
				{
					if ( (int) startValues.GetValue ( i) == data [ index])
						return data [ index];					
				}

				return 0;
			}
			finally
			{
				index++;
			}
		}

		/// <summary>
		/// Uses the same copy-and-advance pattern as the identification number, over 2 bytes.
		/// </summary>
		private byte[] GetVariableDataManufacturer ( byte[] data, ref int index)
		{
			byte[] manufacturerBytes = new byte [2];			

			try
			{
				for ( int i = 0; i < manufacturerBytes.Length; i++)
					manufacturerBytes [ i] = data [ index + i];
			
				return manufacturerBytes;
			}
			finally
			{
				index += manufacturerBytes.Length;
				// The local is cleared only after the return value was captured, so the caller
				// still receives the filled array.
				manufacturerBytes = new byte[0];
				manufacturerBytes = null;
			}
		}

		/// <summary>
		/// Returns the status byte raw, with no bit decoding as in GetFixedDataStatus.
		/// </summary>
		private byte GetVariableDataStatus ( byte[] data, ref int index)
		{
			try
			{
				return data [ index];
			}
			finally
			{
				index++;
			}			
		}

		#endregion private and virtual methods
	}
}
