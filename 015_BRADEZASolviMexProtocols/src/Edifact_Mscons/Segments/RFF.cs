/*
 * Holds an RFF (reference) segment with one C506 composite. Store builds it only when exactly one
 * component is present; zero or several components leave Reference unset, and no error is raised.
 */
using System.Collections.Generic;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Segments
{
	[Segment("RFF")]
	public class RFF : SegmentInstance
	{
		[Position(1)]
		[RequiredAttribute()]
		internal C506 Reference { get; set; }

		public override void Store(List<ComponentText> components)
		{
			if (components.Count == 1)
			{
				var reference = new C506();
				this.SetProperty<C506>(components[0], ref reference);
				this.SetProperty(reference, 0);
			}

		}
	}
}
