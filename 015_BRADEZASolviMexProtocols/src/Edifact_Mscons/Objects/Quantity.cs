/*
 * One reading in the output tree: an untyped value with an optional start and end time, both null
 * until they are set. OutputFormated prints all three, showing null times as empty text and Value
 * through its ToString.
 */
using System;
using System.CodeDom.Compiler;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects
{
	public class Quantity
	{
		private object value;
		private DateTime? timeStamp;
		private DateTime? endTimeStamp;
		public Quantity()
		{
			this.timeStamp = null;
			this.endTimeStamp = null;
		}
		#region Properties
		public DateTime? EndTimeStamp
		{
			get
			{
				return this.endTimeStamp;
			}

			set
			{
				this.endTimeStamp = value;
			}
		}
		public DateTime? TimeStamp
		{
			get
			{
				return this.timeStamp;
			}

			set
			{
				this.timeStamp = value;
			}
		}
		public object Value
		{
			get
			{
				return this.value;
			}

			set
			{
				this.value = value;
			}
		}
		#endregion
	}
}
