/*
 * Holds an STS (status) segment: a C601 status category, a C555 status and up to five C556
 * reasons. Store maps each component index to a fresh composite of the matching type, fills it
 * from that component and stores it at the same index.
 */
using System.Collections.Generic;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Segments
{
	[Segment("STS")]
	public class STS : SegmentInstance
	{
		[Position(1)]
		internal C601 StatusCategory { get; set; }

		[Position(2)]
		internal C555 Status { get; set; }

		[Position(3)]
		internal C556 StatusReason1 { get; set; }

		[Position(4)]
		internal C556 StatusReason2 { get; set; }

		[Position(5)]
		internal C556 StatusReason3 { get; set; }

		[Position(6)]
		internal C556 StatusReason4 { get; set; }

		[Position(7)]
		internal C556 StatusReason5 { get; set; }


		public override void Store(List<ComponentText> components)
		{
			for (int i = 0; i < components.Count; i++)
			{
				switch (i)
				{
					case 0:
						var statusCategory = new C601();
						this.SetProperty<C601>(components[i], ref statusCategory);
						this.SetProperty(statusCategory, i);
						break;
					case 1:
						var status = new C555();
						this.SetProperty<C555>(components[i], ref status);
						this.SetProperty(status, i);
						break;
					// Indexes 2 to 6 share the C556 reason type; index 7 and above match no case
					// and are dropped, so at most seven components are used.
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
						var statusReason = new C556();
						this.SetProperty<C556>(components[i], ref statusReason);
						this.SetProperty(statusReason, i);
						break;
				}
			}
		}
	}
}
