/*
 * Reads the last two bytes of an M-Bus frame as checksum and stop byte, and stores them with their
 * positions in one reusable footer object. InterpretDataFooter fills that object only for frames
 * longer than two bytes. A last byte other than FixedBytes.Stop raises
 * DefaultCharakterNotFoundException. Dispose also disposes the owned footer object.
 */
using BRADEZA.SolviMex.Protocols.Objects;

using System;
using System.Xml.Serialization;
using BRADEZA.SolviMex.Protocols.Exceptions;

namespace BRADEZA.SolviMex.Protocols.Interpreter
{
	internal class MBusDataFooterInterpreter : IDisposable
	{
		private int footerLenght;
		/// <summary>
		/// Every InterpretDataFooter call returns this same instance, so a later call overwrites
		/// earlier results.
		/// </summary>
		private MBusDataFooterObject footerObject;
		private bool disposed = false;

		public MBusDataFooterInterpreter ()
		{
			this.footerObject = new MBusDataFooterObject ();
		}

		public Int32 FooterLenght
		{
			get { return footerLenght; }
			set { footerLenght = value; }
		}

		/// <summary>
		/// Returns the byte before the last, e.g. index 8 of a 10-byte frame; frames of two bytes
		/// or fewer give 0.
		/// </summary>
		public byte GetChecksumField ( byte [] data)
		{
			Byte checksum = 0;

			if ( data.Length > 2)
				checksum = data [data.Length -2];
			
			return checksum;
		}

		public MBusDataFooterObject InterpretDataFooter ( byte [] data)
		{
			// For data of length 2 or less nothing is set, and the object keeps its previous or
			// default values.
			if ( data.Length > 2)			
			{
				footerObject.CheckSumIndex = data.Length -2;
				footerObject.Checksum = this.GetChecksumField ( data);
				footerObject.StopIndex = data.Length -1;
				footerObject.StopByte = this.GetStopField ( data);					
			}

			return footerObject;
		}

		private byte GetChecksumField ( byte [] data, ref int index)
		{
			try
			{
				Byte checksum = 0;

				if ( data.Length > 2)
					checksum = data [data.Length -2];
			
				return checksum;
			}
			finally
			{
				index++;
			}
		}

		private byte GetStopField ( byte [] data, ref int index)
		{
			try
			{
				if ( data [ index] == ( Byte) FixedBytes.Stop )
					return data [ index];
				else
					return 0;
			}
			finally
			{
				index++;
			}
		}

		/// <summary>
		/// Unlike the checksum reader, a mismatched last byte throws instead of returning 0.
		/// </summary>
		private byte GetStopField ( byte [] data)
		{
			Byte footer = 0;

			if ( data.Length > 0)
				footer = data [data.Length -1];

			if ( footer == ( Byte) FixedBytes.Stop)
				return footer;
			else
				throw new DefaultCharakterNotFoundException ();
		}

		~MBusDataFooterInterpreter()
		{
			this.Dispose ( false);
		}

		public bool Disposed
		{
			get { return disposed; }
			set { disposed = value; }
		}

		public void Dispose()
		{
			this.Dispose ( true);
			GC.SuppressFinalize ( this);
		}

		/// <summary>
		/// Only the explicit Dispose path touches the owned footer object; the finalizer path just
		/// marks this instance disposed.
		/// </summary>
		private void Dispose ( bool disposing)
		{
			if ( this.Disposed)
				return;

			if ( disposing && !this.footerObject.Disposed)
				this.footerObject.Dispose ();		

			this.Disposed = true;
		}
	}
}
