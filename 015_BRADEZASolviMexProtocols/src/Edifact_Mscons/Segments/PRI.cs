/*
 * Holds a PRI (price details) segment: a C509 price composite followed by the simple element 5213.
 * Store turns index 0 into a new C509 before storing it, passes index 1 as raw text and ignores
 * any further components.
 */
using System.Collections.Generic;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Segments
{
	[Segment("PRI")]
	public class PRI : SegmentInstance
	{
		[Position(1)]
		internal C509 PriceInformations { get; set; }

		[Position(2)]
		[DataElementAttribute("5213")]
		internal string SublineItemPriceChangeOperationCode { get; set; }

		public override void Store(List<ComponentText> components)
		{
			for (int i = 0; i < components.Count; i++)
			{
				switch (i)
				{
					case 0:

						var priceInformation = new C509();
						this.SetProperty<C509>(components[i], ref priceInformation);
						this.SetProperty(priceInformation, i);
						break;
					case 1:
						this.SetProperty(components[i], i);
						break;
				}
			}
		}
	}
}
