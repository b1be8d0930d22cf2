/*
 * Base for one parsed EDIFACT message. It holds the positioned UNH, BGM and DTM segments, the raw
 * segment list, and the Location values that EDITransmission flattens for output. Each subclass
 * decides validity through IsValid. MessageType is worked out again on each read from
 * MessageIdentifier.
 */
using System;
using System.Collections.Generic;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Enummerations;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Segments;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects
{
	public abstract class EdiMessageStructure
	{
		private string messageIdentifier;
		private List<SegmentInstance> segments;
		private List<Location> values;

		[Position(1)]
		public UNH Unh { get; set; }

		[Position(2)]
		[RequiredAttribute()]
		public BGM BeginningOfMessage { get; set; }

		[Position(3)]
		[RequiredAttribute()]
		public List<DTM> Dtm { get; set; }
		public virtual List<Location> Values { get; } = new List<Location>();
		/// <summary>
		/// The decimal mark of the interchange (UNA position 3), a point without UNA.
		/// </summary>
		public char DecimalMark { get; internal set; } = '.';

		public EdiMessageStructure()
		{
			this.segments = new List<SegmentInstance>();
			this.values = new List<Location>();
		}
		#region Properties

		public string MessageIdentifier
		{
			get
			{
				return this.messageIdentifier;
			}

			internal set
			{
				this.messageIdentifier = value;
			}
		}

		public MessageType MessageType
		{
			get
			{
				MessageType result = MessageType.UNDEFINED;
				if (!string.IsNullOrEmpty(this.MessageIdentifier))
				{
					// Parsing goes by member name and is case-sensitive. A numeric string such as
					// "5" parses to that value even if no member has it. A failed parse leaves
					// result at default(MessageType), which is not necessarily UNDEFINED.
					Enum.TryParse(this.MessageIdentifier, out result);
				}

				return result;
			}
		}

		public List<SegmentInstance> Segments
		{
			get
			{
				return this.segments;
			}

			set
			{
				this.segments = value;
			}
		}

		/// <summary>
		/// EDITransmission.Validate requires every message in the interchange to return true here.
		/// </summary>
		public abstract bool IsValid();
		#endregion
	}
}
