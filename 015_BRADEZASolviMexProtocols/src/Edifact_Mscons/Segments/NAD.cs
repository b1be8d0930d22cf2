/*
 * Holds a NAD (name and address) segment as nine positioned fields: four simple data elements and
 * five composites. Store walks the component list in order. By index, it either hands the text
 * component straight to SetProperty or first fills a fresh composite from it and then hands that
 * over.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Segments
{
	[Segment("NAD")]
	public class NAD : SegmentInstance
	{
		[Position(1)]
		[DataElementAttribute("3035")]
		[RequiredAttribute()]
		internal string PartyFunctionCodeQualifier { get; set; }

		[Position(2)]
		internal C082 PartyIdentificationDetails { get; set; }

		[Position(3)]
		internal C058 NameAndAdress { get; set; }

		[Position(4)]
		internal C080 PartyName { get; set; }

		[Position(5)]
		internal C059 Street { get; set; }

		[Position(6)]
		[DataElementAttribute("3164")]
		internal string CityName { get; set; }

		[Position(7)]
		public C819 CountrySubEntityDetails { get; set; }

		[Position(8)]
		[DataElementAttribute("3251")]
		internal string PostalIdentificationCode { get; set; }

		[Position(9)]
		[DataElementAttribute("3207")]
		internal string ContryIdentifier { get; set; }


		public override void Store(List<ComponentText> components)
		{
			// With fewer than nine components the later fields stay unset; indexes above 8 match
			// no case and are dropped.
			for (int i = 0; i < components.Count; i++)
			{
				switch (i)
				{
					// Indexes 0, 5, 7 and 8 carry the simple elements 3035, 3164, 3251 and 3207,
					// so the ComponentText is passed unconverted.
					case 0:
					case 5:
					case 7:
					case 8:
						this.SetProperty(components[i], i);
						break;
					case 1:

						// A new composite is filled from the component by the generic SetProperty,
						// passed by ref, and then stored at the same index; cases 2, 3, 4 and 6
						// repeat these two steps with their own types.
						var partyIdentification = new C082();
						SetProperty<C082>(components[i], ref partyIdentification);
						this.SetProperty(partyIdentification, i);

						break;
					case 2:
						var nameAndAddress = new C058();
						this.SetProperty<C058>(components[i], ref nameAndAddress);

						this.SetProperty(nameAndAddress, i);

						break;
					case 3:
						var partyName = new C080();
						this.SetProperty<C080>(components[i], ref partyName);
						this.SetProperty(partyName, i);

						break;
					case 4:
						var street = new C059();
						this.SetProperty<C059>(components[i], ref street);
						this.SetProperty(street, i);
						break;
					case 6:
						var countrySubEntity = new C819();
						this.SetProperty<C819>(components[i], ref countrySubEntity);
						this.SetProperty(countrySubEntity, i);
						break;
				}
			}
		}
	}
}
