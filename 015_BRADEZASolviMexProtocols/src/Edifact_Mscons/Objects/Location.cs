/*
 * One location of a message: a name and its quantity items, between a message's Values and the
 * printed Quantity readings.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects
{
	public class Location
	{
		private string name;
		private List<QuantityItem> items;

		public Location()
		{
			this.Items = new List<QuantityItem>();
		}

		#region Properties

		public List<QuantityItem> Items
		{
			get
			{
				return this.items;
			}

			// Items can only be replaced inside the class, so callers add to the list made in the
			// constructor.
			private set
			{
				this.items = value;
			}
		}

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
		#endregion
	}
}
