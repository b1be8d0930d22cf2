/*
 * Holds one parsed interchange and implements ITelegram over it. It carries the UNA service-string
 * advice, the UNB header, the list of messages and the UNZ trailer. The constructor starts with an
 * empty message list, so Validate, GetSerialNumber and OutputFormated can enumerate it as long as
 * Messages is not replaced by null. Validate compares the header with the trailer and then asks
 * each message for its own IsValid. The two output overrides flatten Messages into their Location
 * values in list order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Messages;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects
{
	public class EDITransmission : ITelegram
	{
		private UNA serviceStringsAdvice;
		private UNB interchargeHeader;
		private List<EdiMessageStructure> messages;
		private UNZ interchargeTrailer;

		public EDITransmission()
		{
			this.Messages = new List<EdiMessageStructure>();
		}

		#region Properties
		public UNA ServiceStringsAdvice
		{
			get
			{
				return this.serviceStringsAdvice;
			}

			set
			{
				this.serviceStringsAdvice = value;
			}
		}

		public UNB InterchargeHeader
		{
			get
			{
				return this.interchargeHeader;
			}

			set
			{
				this.interchargeHeader = value;
			}
		}

		public List<EdiMessageStructure> Messages
		{
			get
			{
				return this.messages;
			}

			set
			{
				this.messages = value;
			}
		}

		public UNZ InterchargeTrailer
		{
			get
			{
				return this.interchargeTrailer;
			}

			set
			{
				this.interchargeTrailer = value;
			}
		}
		#endregion

		public bool Validate()
		{
			bool result = false;
			// The result is true only when header and trailer both exist and carry the same
			// control reference; otherwise it stays false without looking at the messages.
			if (this.interchargeTrailer != null
				&& this.interchargeHeader != null
				&& this.interchargeHeader.InterchangeControlReference == this.interchargeTrailer.InterchangeControlReference)
			{
				// This is true when no message reports itself invalid, so an empty message list
				// passes.
				result = !this.Messages.Where(x => !x.IsValid()).Any();
			}

			return result;
		}

		/// <summary>
		/// The first location (metering point) of the messages; empty without one.
		/// </summary>
		public override string GetSerialNumber()
		{
			// FirstOrDefault gives null when there is no location or the first name is null, and
			// both cases become empty text.
			return this.Messages.SelectMany(x => x.Values).Select(x => x.Name).FirstOrDefault() ?? string.Empty;
		}

		/// <summary>
		/// The values of each message: location, item with its unit, then one line a quantity.
		/// </summary>
		public override string OutputFormated()
		{
			StringBuilder sb = new StringBuilder();
			foreach (var location in this.Messages.SelectMany(x => x.Values))
			{
				sb.AppendLine(location.Name);
				foreach (var item in location.Items)
				{
					sb.AppendLine(string.Format("  {0} [{1}]", item.Name, item.Unit));
					foreach (var quantity in item.Values)
					{
						// A null TimeStamp or EndTimeStamp prints as nothing in its slot, and so
						// does a null Value.
						sb.AppendLine(string.Format("    {0} - {1}: {2}", quantity.TimeStamp, quantity.EndTimeStamp, quantity.Value));
					}
				}
			}
			return sb.ToString();
		}
	}
}
