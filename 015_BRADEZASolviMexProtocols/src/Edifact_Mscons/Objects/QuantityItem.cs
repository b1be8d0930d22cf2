/*
 * One measured item of a Location: its name, its unit and the series of Quantity readings.
 * OutputFormated prints it as "name [unit]" followed by one line per reading. Values starts empty
 * and can be replaced through the public setter.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects
{
	public class QuantityItem
	{
		private string name;
		private string unit;
		private List<Quantity> values;
		public QuantityItem()
		{
			this.Values = new List<Quantity>();
		}

		#region Properties
		public string Name
		{
			get
			{
				return this.name;
			}

			set
			{
				this.name = value;
			}
		}
		public string Unit
		{
			get
			{
				return this.unit;
			}

			set
			{
				this.unit = value;
			}
		}
		public List<Quantity> Values
		{
			get
			{
				return this.values;
			}

			set
			{
				this.values = value;
			}
		}
		#endregion
	}
}
