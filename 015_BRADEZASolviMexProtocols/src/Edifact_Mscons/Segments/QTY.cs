/*
 * Holds a QTY segment with one required C186 quantity composite. Store accepts exactly one
 * component; any other count leaves QuantitiyDetails unset.
 */
using System.Collections.Generic;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Segments
{
	[Segment("QTY")]
	public class QTY : SegmentInstance
	{
		[Position(1)]
		[RequiredAttribute()]
		internal C186 QuantitiyDetails { get; set; }

		public override void Store(List<ComponentText> components)
		{
			if (components.Count == 1)
			{
				var quantity = components[0];
				// Only two or three data elements are used, for example qualifier and quantity, or
				// those plus a unit; one element, or four or more, are skipped without error.
				if (quantity.DataElements.Length >= 2 && quantity.DataElements.Length < 4)
				{
					var quantityDetails = new C186();
					this.SetProperty<C186>(quantity, ref quantityDetails);
					this.SetProperty(quantityDetails, 0);
				}
			}
		}
	}
}
