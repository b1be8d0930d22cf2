/*
 * Defines the abstract base for message-type interpreters and the composite data element classes
 * that describe the parts of EDIFACT segments. Each composite is a FieldElement tagged with its
 * composite code. Each property carries a data element code and a one-based Position inside the
 * composite. Properties are mostly declared alphabetically, not by position, so the Position
 * value, not source order, gives a member's place. Most members are internal strings that start as
 * null. C506 and C507 expose public properties, and C507 also holds numeric codes.
 */
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
#pragma warning disable CS0649
namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Interpreter
{
    #region MessageTypeClasses
    /// <summary>
    /// Each concrete message type derives from this class and supplies three members that produce
    /// EdiMessageStructure objects. It also inherits everything from EdifactInterpreter.
    /// </summary>
    public abstract class MessageTypeInterpreter : EdifactInterpreter
    {
        /// <summary>
        /// Builds a message structure from a whole array of parsed segment instances.
        /// </summary>
        public abstract EdiMessageStructure CreateMessage(SegmentInstance[] message);
        /// <summary>
        /// Takes one segment together with an existing message structure and returns a structure.
        /// This lets a caller feed segments one at a time instead of as a full array.
        /// </summary>
        public abstract EdiMessageStructure CreateMessage(SegmentInstance segment, EdiMessageStructure message);
        /// <summary>
        /// Returns an EdiMessageStructure without taking any segment input.
        /// </summary>
        public abstract EdiMessageStructure ReturnInstance();
    }
    #endregion
}

#region FieldElements


namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements
{
    /// <summary>
    /// DocumentNameCode is declared last but sits at position 1, ahead of the code list identifier
    /// (2), the agency (3) and the name (4).
    /// </summary>
    [Composite("C002")]
    public class C002 : FieldElement
    {
        [DataElement("1131"), Position(2)]
        internal string CodeListIdentificationCode { get; set; }
        [DataElement("3055"), Position(3)]
        internal string CodeListResponsibleAgencyCode { get; set; }
        [DataElement("1000"), Position(4)]
        internal string DocumentName { get; set; }
        [DataElement("1001"), Position(1)]
        internal string DocumentNameCode { get; set; }
    }
    /// <summary>
    /// The name code comes first (position 1) and the free-text name second, the reverse of the
    /// declaration order.
    /// </summary>
    [Composite("C056")]
    public class C056 : FieldElement
    {
        [DataElement("3412"), Position(2)]
        internal string DepartmentOrEmployeeName { get; set; }
        [DataElement("3413"), Position(1)]
        internal string DepartmentOrEmployeeNameCode { get; set; }
    }
    /// <summary>
    /// All five properties share data element 3124, so only Position tells the repeated description
    /// lines apart. A new line must get the next free position, 6.
    /// </summary>
    [Composite("C058")]
    public class C058 : FieldElement
    {
        [DataElement("3124"), Position(1)]
        internal string NameAndAdressDescription1 { get; set; }
        [DataElement("3124"), Position(2)]
        internal string NameAndAdressDescription2 { get; set; }
        [DataElement("3124"), Position(3)]
        internal string NameAndAdressDescription3 { get; set; }
        [DataElement("3124"), Position(4)]
        internal string NameAndAdressDescription4 { get; set; }
        [DataElement("3124"), Position(5)]
        internal string NameAndAdressDescription5 { get; set; }
    }
    /// <summary>
    /// Data element 3042 repeats four times. Positions 1 to 4 match the numeric suffixes of the
    /// property names.
    /// </summary>
    [Composite("C059")]
    public class C059 : FieldElement
    {
        [DataElement("3042"), Position(1)]
        internal string StreetAndNumberOrPostOfficeBoxIdentifier1 { get; set; }
        [DataElement("3042"), Position(2)]
        internal string StreetAndNumberOrPostOfficeBoxIdentifier2 { get; set; }
        [DataElement("3042"), Position(3)]
        internal string StreetAndNumberOrPostOfficeBoxIdentifier3 { get; set; }
        [DataElement("3042"), Position(4)]
        internal string StreetAndNumberOrPostOfficeBoxIdentifier4 { get; set; }
    }
    /// <summary>
    /// The number is at position 1 and its qualifier at position 2.
    /// </summary>
    [Composite("C076")]
    public class C076 : FieldElement
    {
        [DataElement("3148"), Position(1)]
        internal string CommunicationNumber { get; set; }
        [DataElement("3155"), Position(2)]
        internal string CommunicationNumberCodeQualifier { get; set; }
    }
    /// <summary>
    /// Five repetitions of element 3036 fill positions 1 to 5. The format code 3045 follows at
    /// position 6, so inserting another name line would mean moving the format code.
    /// </summary>
    [Composite("C080")]
    public class C080 : FieldElement
    {
        [DataElement("3036"), Position(1)]
        internal string PartyName1 { get; set; }
        [DataElement("3036"), Position(2)]
        internal string PartyName2 { get; set; }
        [DataElement("3036"), Position(3)]
        internal string PartyName3 { get; set; }
        [DataElement("3036"), Position(4)]
        internal string PartyName4 { get; set; }
        [DataElement("3036"), Position(5)]
        internal string PartyName5 { get; set; }
        [DataElement("3045"), Position(6)]
        internal string PartyNameFormatCode { get; set; }
    }
    /// <summary>
    /// PartyIdentifier is declared last but is position 1, followed by the code list identifier and
    /// the responsible agency.
    /// </summary>
    [Composite("C082")]
    public class C082 : FieldElement
    {
        [DataElement("1131"), Position(2)]
        internal string CodeListIdentificationCode { get; set; }
        [DataElement("3055"), Position(3)]
        internal string CodeListResponsibleAgencyCode { get; set; }
        [DataElement("3039"), Position(1)]
        internal string PartyIdentifier { get; set; }
    }
    /// <summary>
    /// The positions run document identifier (1), version (2), revision (3), while the declaration
    /// order puts revision before version.
    /// </summary>
    [Composite("C106")]
    public class C106 : FieldElement
    {
        [DataElement("1004"), Position(1)]
        internal string DocumentIdentifier { get; set; }  
        [DataElement("1060"), Position(3)]
        internal string RevisionIdentifier { get; set; }
        [DataElement("1056"), Position(2)]
        internal string VersionIdentifier { get; set; }
    }
    /// <summary>
    /// The range minimum is at position 3 and the maximum at position 4, the reverse of the
    /// declaration order. Significant digits close the composite at position 5.
    /// </summary>
    [Composite("C174")]
    public class C174 : FieldElement
    {
        [DataElement("6411"), Position(1)]
        internal string MeasurementUnitCode { get; set; }
        [DataElement("6314"), Position(2)]
        internal string MeasurementValue { get; set; }
        [DataElement("6152"), Position(4)]
        internal string RangeMaximumValue { get; set; }
        [DataElement("6162"), Position(3)]
        internal string RangeMinimumValue { get; set; }
        [DataElement("6432"), Position(5)]
        internal string SignificantDigitsQuantity { get; set; }
    }
    /// <summary>
    /// The qualifier leads at position 1, then the quantity (2), then the measurement unit (3).
    /// </summary>
    [Composite("C186")]
    public class C186 : FieldElement
    {
        [DataElement("6411"), Position(3)]
        internal string MeasurementUnitCode { get; set; }
        [DataElement("6060"), Position(2)]
        internal string Quantity { get; set; }
        [DataElement("6063"), Position(1)]
        internal string QuantityTypeCodeQualifier { get; set; } 
    }
    [Composite("C212")]
    public class C212 : FieldElement
    {
        [DataElement("1131"), Position(3)]
        internal string CodeListIdentificationCode { get; set; }
        [DataElement("3055"), Position(4)]
        internal string CodeListResponsibleAgencyCode { get; set; }
        /// <summary>
        /// The length attribute gives ItemIdentifier a span of 1 to 35 characters. Nothing in this
        /// class checks the value, so any enforcement depends on whatever reads the attribute.
        /// </summary>
        [StringLength(1, 35)]
        [DataElement("7140"), Position(1)]
        internal string ItemIdentifier { get; set; }
        [DataElement("7143"), Position(2)]
        internal string ItemTypeIdentificationCode { get; set; }
    }
    [Composite("C240")]
    public class C240 : FieldElement
    {
        [DataElement("7036"), Position(4)]
        internal string CharacteristicDescription1 { get; set; }
        [DataElement("7036"), Position(5)]
        internal string CharacteristicDescription2 { get; set; }
        /// <summary>
        /// The description code at position 1 is followed by the code list (2) and agency (3). The
        /// two 7036 descriptions occupy positions 4 and 5.
        /// </summary>
        [DataElement("7037"), Position(1)]
        internal string CharacteristicDescriptionCode { get; set; }
        [DataElement("1131"), Position(2)]
        internal string CodeListIdentificationCode { get; set; }
        [DataElement("3055"), Position(3)]
        internal string CodeListResponsibleAgencyCode { get; set; }
    }
    /// <summary>
    /// Qualifier, value and unit occupy positions 1, 2 and 3 in the same order as declared.
    /// </summary>
    [Composite("C270")]
    public class C270 : FieldElement
    {
        [DataElement("6069"), Position(1)]
        internal string ControlTotalTypeCodeQualifier { get; set; }
        [DataElement("6066"), Position(2)]
        internal string ControlTotalValue { get; set; }
        [DataElement("6411"), Position(3)]
        internal string MeasurementUnitCode { get; set; }
    }
    [Composite("C272")]
    public class C272 : FieldElement
    {
        [DataElement("1131"), Position(2)]
        internal string CodeListIdentificationCode { get; set; }
        [DataElement("3055"), Position(3)]
        internal string CodeListResponsibleAgencyCode { get; set; }
        [DataElement("7081"), Position(1)]
        internal string ItemCharacteristicCode { get; set; }
    }
    [Composite("C273")]
    public class C273 : FieldElement
    {
        [DataElement("1131"), Position(2)]
        internal string CodeListIdentificationCode { get; set; }
        [DataElement("3055"), Position(3)]
        internal string CodeListResponsibleAgencyCode { get; set; }
        /// <summary>
        /// Both 7008 description slots allow 1 to 256 characters. The second slot differs only by
        /// Position 5.
        /// </summary>
        [StringLength(1, 256)]
        [DataElement("7008"), Position(4)]
        internal string ItemDescription1 { get; set; }
        [StringLength(1,256)]
        [DataElement("7008"), Position(5)]
        internal string ItemDescription2 { get; set; }
        [DataElement("7009"), Position(1)]
        internal string ItemDescriptionCode { get; set; }
        /// <summary>
        /// The language code comes last at position 6 and is limited to 1 to 3 characters.
        /// </summary>
        [StringLength(1, 3)]
        [DataElement("3453"), Position(6)]
        internal string LanguageNameCode { get; set; }
    }
    /// <summary>
    /// The non-discrete measurement name code is at position 3, before the name at position 4. The
    /// attribute and significance codes lead at positions 1 and 2.
    /// </summary>
    [Composite("C502")]
    public class C502 : FieldElement
    {
        [DataElement("6313"), Position(1)]
        internal string MeasuredAttributeCode { get; set; }
        [DataElement("6321"), Position(2)]
        internal string MeasurementSignifiCancecode { get; set; }
        [DataElement("6154"), Position(4)]
        internal string NonDiscreteMeasurementName { get; set; }
        [DataElement("6155"), Position(3)]
        internal string NonDiscreteMeasurementNameCode { get; set; }
    }
    public class C504 : FieldElement
    {
    }
    /// <summary>
    /// Unlike the neighbouring composites, these properties are public. The positions run qualifier
    /// (1), identifier (2), line (3), version (4) and revision (5).
    /// </summary>
    [Composite("C506")]
    public class C506 : FieldElement
    {
        [DataElement("1156"), Position(3)]
        public string DocumentLineIdentifier { get; set; }
        [DataElement("1153"), Position(1)]
        public string ReferenceFunctionCodeQualifier { get; set; }
        [DataElement("1154"), Position(2)]
        public string ReferenceIdentifier { get; set; }
        [DataElement("4000"), Position(4)]
        public string ReferenceVersionIdentifier { get; set; }
        [DataElement("1060"), Position(5)]
        public string RevisionIdentifier { get; set; }
    }
    [Composite("C507")]
    public class C507 : FieldElement
    {
        /// <summary>
        /// Presets every member, so a new instance holds zero codes and an empty text rather than
        /// defaults a reader would need to null-check.
        /// </summary>
        public C507()
        {
            DateTimeFormatCode = 0;
            DateTimeFunctionCode = 0;
            DateTimeText = string.Empty;
        }
        /// <summary>
        /// Typed uint, so this code can only hold non-negative whole numbers. It defaults to 0 when
        /// no value is assigned.
        /// </summary>
        [DataElement("2379"), Position(3)]
        public uint DateTimeFormatCode { get; set; }
        /// <summary>
        /// The function code is position 1 and is numeric like the format code, also starting at 0.
        /// </summary>
        [DataElement("2005"), Position(1)]
        public uint DateTimeFunctionCode { get; set; }
        [DataElement("2380"), Position(2)]
        public string DateTimeText { get; set; }
    }
    /// <summary>
    /// The positions run qualifier (1), amount (2), type (3), specification (4), unit price basis
    /// (5), and measurement unit (6) last.
    /// </summary>
    [Composite("C509")]
    public class C509 : FieldElement
    {
        [DataElement("6411"), Position(6)]
        internal string MeasurementUnitCode { get; set; }
        [DataElement("5118"), Position(2)]
        internal string PriceAmount { get; set; }
        [DataElement("5125"), Position(1)]
        internal string PriceCodeQualifier { get; set; }
        [DataElement("5387"), Position(4)]
        internal string PriceSpecificationCode { get; set; }
        [DataElement("5375"), Position(3)]
        internal string PriceTypeCode { get; set; }
        [DataElement("5284"), Position(5)]
        internal string UnitPriceBasisValue { get; set; }
    }
    /// <summary>
    /// The amount type qualifier and amount take positions 1 and 2. The currency code and currency
    /// qualifier follow at 3 and 4, and the status code closes at 5.
    /// </summary>
    [Composite("C516")]
    public class C516 : FieldElement
    {
        [DataElement("6345"), Position(3)]
        internal string CurrencyIdentificationCode { get; set; }
        [DataElement("6343"), Position(4)]
        internal string CurrencyTypeCodeQualifie { get; set; }
        [DataElement("5004"), Position(2)]
        internal string MonetaryAmount { get; set; }
        [DataElement("5025"), Position(1)]
        internal string MonetaryAmountTypeCodeQualifier { get; set; }
        [DataElement("4405"), Position(5)]
        internal string StatusDescriptionCode { get; set; }
    }
    /// <summary>
    /// LocationIdentifier is declared last but is position 1. The location name is the final part
    /// at position 4.
    /// </summary>
    [Composite("C517")]
    public class C517 : FieldElement
    {
        [DataElement("1131"), Position(2)]
        internal string CodeListIdentificationCode { get; set; }
        [DataElement("3055"), Position(3)]
        internal string CodeListResponsibleAgencyCode { get; set; }
        [DataElement("3224"), Position(4)]
        internal string LocationName { get; set; }
        [DataElement("3225"), Position(1)]
        internal string LocationIdentifier { get; set; }
    }
    /// <summary>
    /// Mirrors C517: the name code at position 1, then the code list (2), agency (3) and free-text
    /// name (4).
    /// </summary>
    [Composite("C519")]
    public class C519 : FieldElement
    {
        [DataElement("1131"), Position(2)]
        internal string CodeListIdentificationCode { get; set; }
        [DataElement("3055"), Position(3)]
        internal string CodeListResponsibleAgencyCode { get; set; }
        [DataElement("3222"), Position(4)]
        internal string FirstRelatedLocationName { get; set; }
        [DataElement("3223"), Position(1)]
        internal string FirstRelatedLocationNameCode { get; set; }
    }
}
#endregion
#pragma warning restore CS0649
