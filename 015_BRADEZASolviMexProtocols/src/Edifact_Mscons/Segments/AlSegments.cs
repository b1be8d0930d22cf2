/*
 * Turns the components of parsed EDIFACT segments into typed segment objects, one class per
 * segment tag given in its Segment attribute. Most Store overrides walk the component list by
 * index and pick, per index, either a plain string setter or a composite element object. For a
 * composite, a fresh object is first filled from the component through the ref overload of
 * SetProperty, then stored under the same index. Component index i lines up with the property
 * whose Position attribute is i + 1. DTM alone also turns its stored content into a value, parsing
 * its date text with a format looked up from the DateFormat enumeration.
 */
using BRADEZA.SolviMex.Core;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Enummerations;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.FieldElements;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Segments
{
    [Segment("CCI")]
    public class CCI : SegmentInstance
    {
        #region Methods

        /// <summary>
        /// Components arrive in segment order, so the loop index alone decides the target. Indexes
        /// past 3 match no case and are skipped without error, and a short list simply leaves the
        /// later properties unset.
        /// </summary>
        public override void Store(List<ComponentText> components)
        {
            for (int i = 0; i < components.Count; i++)
            {
                switch (i)
                {
                    // Indexes 0 and 3 hold single data elements and are stored as text, matching
                    // ClassTypeCode at Position 1 and CharacteristicRelevanceCode at Position 4.
                    case 0:
                    case 3:
                        SetProperty(components[i], i);
                        break;
                    case 1:
                        // The composite is filled from the component before it is stored, so the
                        // object set at index 1 already carries the parsed measurement data for
                        // MeasurementDetails.
                        C502 c502 = new C502();
                        this.SetProperty(components[i], ref c502);
                        SetProperty(c502, i);
                        break;

                    //Store as c240
                    case 2:

                        C240 c240 = new C240();
                        this.SetProperty(components[i], ref c240);
                        SetProperty(c240, i);
                        break;


                }
            }
        }

        internal override object InterpreteAsValue()
        {
            throw new NotImplementedException();
        }

        #endregion Methods

        #region Properties

        [Position(3)]
        internal C240 CharacteristicDescription

        {
            get; set;
        }



        [Position(4)]
        [DataElement("4051")]
        internal string CharacteristicRelevanceCode
        {
            get; set;
        }
        [DataElement("7059")]
        [Required]
        [Position(1)]
        internal string ClassTypeCode
        {
            get; set;
        }


        [Position(2)]

        internal C502 MeasurementDetails
        {
            get; set;
        }

        #endregion Properties
    }

    [Segment("CNT")]
    public class CNT : SegmentInstance
    {
        #region Methods

        /// <summary>
        /// Stores the control composite only when the segment has exactly one component. With zero
        /// or several components nothing is set and Controls stays null, even though it is marked
        /// Required.
        /// </summary>
        public override void Store(List<ComponentText> components)
        {
            if (components.Count == 1)
            {
                C270 c270 = new C270();
                this.SetProperty(components[0], ref c270);
                SetProperty(c270, 0);
            }
        }

        internal override object InterpreteAsValue()
        {
            throw new NotImplementedException();
        }

        #endregion Methods

        #region Properties


        [Required]
        [Position(1)]
        internal C270 Controls
        {
            get; set;
        }



        #endregion Properties
    }

    [Segment("COM")]
    public class COM : SegmentInstance
    {
        #region Methods

        /// <summary>
        /// Same single-component rule as CNT: any other count leaves CommunicationContact null.
        /// </summary>
        public override void Store(List<ComponentText> components)
        {
            if (components.Count == 1)
            {
                C076 c076 = new C076();
                this.SetProperty(components[0], ref c076);
                SetProperty(c076, 0);
            }
        }

        internal override object InterpreteAsValue()
        {
            throw new NotImplementedException();
        }

        #endregion Methods

        #region Properties


        [Required]
        [Position(1)]
        internal C076 CommunicationContact
        {
            get; set;
        }

        #endregion Properties
    }

    [Segment("CTA")]

    public class CTA : SegmentInstance
    {
        #region Methods

        /// <summary>
        /// Index 0 becomes the contact function code and index 1 the C056 composite. Any further
        /// components are ignored.
        /// </summary>
        public override void Store(List<ComponentText> components)
        {
            for (int i = 0; i < components.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        SetProperty(components[i], i);
                        break;

                    case 1:
                        C056 c056 = new C056();
                        this.SetProperty(components[i], ref c056);
                        SetProperty(c056, i);
                        break;


                }
            }
        }

        internal override object InterpreteAsValue()
        {
            throw new NotImplementedException();
        }

        #endregion Methods

        #region Properties


        [DataElement("3139")]
        [Position(1)]
        internal string ContactFunctionCode

        {
            get; set;
        }

        [Position(2)]
        internal C056 DepartmentOrEmployyDetails

        {
            get; set;
        }

        #endregion Properties
    }

    [Segment("CUX")]
    public class CUX : SegmentInstance
    {
        #region Methods

        public override void Store(List<ComponentText> components)
        {
            for (int i = 0; i < components.Count; i++)
            {
                switch (i)
                {
                    // Indexes 0 and 1 each get their own C504 object, which lands in
                    // CurrencyDetails1 or CurrencyDetails2 according to the Position attribute
                    // that matches the index.
                    case 0:
                    case 1:

                        C504 c504 = new C504();
                        this.SetProperty(components[i], ref c504);
                        SetProperty(c504, i);
                        break;

                    // Indexes 2 and 3 are plain data elements: the exchange rate text and the
                    // market identifier. Both are kept as strings and not converted to numbers.
                    case 2:
                    case 3:


                        SetProperty(components[i],i);
                        break;

                   
                }
            }
        }

       

        internal override object InterpreteAsValue()
        {
            throw new NotImplementedException();
        }

        #endregion Methods

        #region Properties

        [Position(1)]
        internal C504 CurrencyDetails1

        {
            get; set;
        }

        [Position(2)]
        internal C504 CurrencyDetails2

        {
            get; set;
        }

        [DataElement("5402")]
        [Position(3)]
        internal string CurrencyExchangeRate

        {
            get; set;
        }

        [DataElement("6341")]
        [Position(4)]
        internal string ExchangeRateCurrencyMarketIdentifier

        {
            get; set;
        }

        #endregion Properties
    }

    [Segment("DTM")]
    public class DTM : SegmentInstance
    {
        #region Methods

        public override void Store(List<ComponentText> components)
        {
            // Only a segment with exactly one component holding one to three data elements is
            // stored. For example, a component with four data elements leaves DateTimePeriod null,
            // and InterpreteAsValue then returns the default DateTime.
            if (components.Count == 1 && components[0].DataElements.Length >= 1 && components[0].DataElements.Length < 4)
            {
                C507 c507 = new C507();
                
                this.SetProperty(components[0], ref c507);
                
                SetProperty(c507, 0);
            }
        }
        
        /// <summary>
        /// Looks up the parse format string for a format code by casting it to DateFormat and
        /// reading the FormatAttribute on the matching enum field. The result is null when the code
        /// has no named member, the empty string when the member has no attribute, and the
        /// attribute's Id otherwise.
        /// </summary>
        internal string GetDateFormat(uint functionCode)
        {
            try

            {

                DateFormat dateFormat = (DateFormat)functionCode;
                // For a value with no named member, ToString yields the digits instead of a name,
                // so GetField finds nothing and the method returns null.
                var fi = dateFormat.GetType().GetField(dateFormat.ToString());
                if (fi == null)
                {
                    return null;
                }
                var attributes = (FormatAttribute[])fi.GetCustomAttributes(typeof(FormatAttribute), false);
                // When a member carries several FormatAttribute entries, the first one returned by
                // reflection wins.
                if (attributes != null && attributes.Any())
                    return attributes.First().Id;
                return string.Empty;
            }
            catch (Exception x)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns a boxed DateTime, or null when parsing fails. When there is no stored period,
        /// the function code is 0 or the text is empty, the method returns new DateTime(), the
        /// minimum date, and not null.
        /// </summary>
        internal override object InterpreteAsValue()
        {
            DateTime value = new DateTime();
            // The guard checks DateTimeFunctionCode, but the format is chosen by
            // DateTimeFormatCode. A period with a function code but no usable format code
            // therefore still reaches the parse and ends in the null return.
            if (DateTimePeriod != null && DateTimePeriod.DateTimeFunctionCode > 0 && !string.IsNullOrEmpty(DateTimePeriod.DateTimeText))
            {
                try
                {
                    string format = GetDateFormat(DateTimePeriod.DateTimeFormatCode);
                    // Every question mark, the default EDIFACT release character, is removed
                    // before parsing. For example, text "x?y" is parsed as "xy".
                    var valueText = DateTimePeriod.DateTimeText.Replace("?", string.Empty);
                    try
                    {
                        switch (DateTimePeriod.DateTimeFormatCode)
                        {
                            case 301:
                            case 302:
                            case 303:
                            case 304:
                                // Codes 301 to 304 get ":00" appended before parsing, so the
                                // format found for these codes has to end with a matching minutes
                                // part; if it does not, ParseExact throws and null is returned.
                                valueText += ":00";
                                value = DateTime.ParseExact(valueText, format, null);
                                // Only codes 301 to 304 are converted with ToUniversalTime. The
                                // other codes return the DateTime exactly as ParseExact produced
                                // it.
                                value = value.ToUniversalTime();
                                break;
                            default:
                                // A null format from GetDateFormat makes ParseExact throw, and an
                                // empty one makes it throw a FormatException; both are caught,
                                // so an unknown format code also ends as null.
                                value = DateTime.ParseExact(valueText, format, null);
                                break;
                        }
                    }
                    catch (Exception x)
                    {
                        return null;
                    }
                }
                catch
                {

                }
            }
            return value;
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// The sole composite; InterpreteAsValue reads its function code, format code and text.
        /// </summary>
        [Required]
        [Position(1)]

        internal C507 DateTimePeriod
        {
            get; set;
        }

        #endregion Properties
    }

    public class FTX : SegmentInstance
    {
        #region Methods

        public override void Store(List<ComponentText> components)
        {
            throw new NotImplementedException();
        }

        internal override object InterpreteAsValue()
        {
            throw new NotImplementedException();
        
        }

        #endregion Methods
    }

    [Segment("IMD")]
    public class IMD : SegmentInstance
    {
        #region Methods

        /// <summary>
        /// Indexes 0 and 3 are stored as text, index 1 as a C272 characteristic and index 2 as a
        /// C273 description. Components beyond index 3 are ignored.
        /// </summary>
        public override void Store(List<ComponentText> components)
        {
            for (int i = 0; i < components.Count; i++)
            {
                switch (i)
                {
                   

                    
                    case 0:
                    case 3:
                        SetProperty(components[i], i);
                        break;


                    case 1:
                        C272 c272 = new C272();

                        this.SetProperty(components[i], ref c272);
                        SetProperty(c272, i);
                        break;


                    case 2:

                        C273 c273 = new C273();
                        this.SetProperty(components[i], ref c273);
                        SetProperty(c273, i);
                        break;


                }
            }
        }

        internal override object InterpreteAsValue()
        {
            throw new NotImplementedException();
        }

        #endregion Methods

        #region Properties
        [DataElement("7077")]
        [Position(1)]

        internal string DescriptionFormatCode

        {
            get; set;
        }



        [Position(2)]

        internal C272 ItemCharacteristic

        {
            get; set;
        }



        [Position(3)]

        internal C273 ItemDescription

        {
            get; set;
        }

        [DataElement("7383")]
        [Position(4)]
        internal string SurfaceOrLayerCode

        {
            get; set;
        }

        #endregion Properties
    }

    [Segment("LIN")]

    public class LIN : SegmentInstance
    {
        #region Methods

        public override void Store(List<ComponentText> components)
        {
            for (int i = 0; i < components.Count; i++)
            {
                switch (i)
                {



                    case 0:
                    case 1:
                    case 4:
                    case 5:
                        // Plain elements are kept only when the component holds exactly one data
                        // element. Otherwise continue moves on to the next component, so a
                        // two-element component at index 0 leaves LineItemIdentifier unset while
                        // indexes 1 to 5 are still processed.
                        if (components[i].DataElements.Length != 1)  
                                continue;
                        SetProperty(components[i], i);
                        break;
                    case 2:
                        // Index 2 fills a C212 object and index 3 a C829 object, each filled
                        // before being stored at its index.
                        C212 c212 = new C212();

                        this.SetProperty(components[i], ref c212);
                        SetProperty(c212, i);
                        break;

                    case 3:

                        C829 c829 = new C829();
                        this.SetProperty(components[i], ref c829);
                        SetProperty(c829, i);
                        break;


                }
            }
        }

        internal override object InterpreteAsValue()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Line item identifier
        /// </summary>
        [DataElement("1082")]
        [Position(1)]
        [StringLength(1, 6)]
        internal string LineItemIdentifier
        {
            get; set;
        }





        /// <summary>
        /// Action request/notification description code
        /// </summary>
        [DataElement("1229")]
        [Position(2)]
        internal string ActionRequestNotificationDescriptionCode
        {
            get; set;
        }




        /// <summary>
        /// Item number identification
        /// </summary>
        [Position(3)]

        internal C212 ItemNumberIdentification
        {
            get; set;
        }




        /// <summary>
        /// Subline information
        /// </summary>
        [Position(4)]

        internal C829 SublineInformation
        {
            get; set;
        }




        /// <summary>
        /// Configuration level number
        /// </summary>
        [DataElement("1222")]
        [Position(5)]
        [StringLength(1,2)]
        internal string ConfigurationLevelNumber
        {
            get; set;
        }




        /// <summary>
        /// Configuration operation code
        /// </summary>
        [DataElement("7083")]
        [Position(6)]
        internal string ConfigurationOperationCode
        {
            get; set;
        }

        #endregion Properties
    }

    [Segment("LOC")]

    public class LOC : SegmentInstance
    {
        #region Methods

        /// <summary>
        /// Indexes 0 and 4 are plain text: the qualifier and the relation code. Indexes 1 to 3 each
        /// fill their own composite type (C517, C519, C553) in Position order 2 to 4.
        /// </summary>
        public override void Store(List<ComponentText> components)
        {
            for (int i = 0; i < components.Count; i++)
            {
                switch (i)
                {


                    case 0:
                    case 4:
                        SetProperty(components[i], i);
                        break;
                    case 1:
                        C517 c517 = new C517();

                        this.SetProperty(components[i], ref c517);
                        SetProperty(c517, i);
                        break;


                    case 2:

                        C519 c519 = new C519();
                        this.SetProperty(components[i], ref c519);
                        SetProperty(c519, i);
                        break;


                    case 3:

                        C553 c553 = new C553();
                        this.SetProperty(components[i], ref c553);
                        SetProperty(c553, i);
                        break;


                }
            }
        }

        internal override object InterpreteAsValue()
        {
            throw new NotImplementedException();
        }

        #endregion Methods

        #region Properties
        /// <summary>
        /// Marked Required, yet Store sets it only when at least one component is present.
        /// </summary>
        [DataElement("3227")]
        [Position(1)]
        [Required]
        internal string LocationFunctionCodeQualifier

        {
            get; set;
        }





        /// <summary>
        /// Location identification
        /// </summary>
        [Position(2)]

        internal C517 LocationIdentification

        {
            get; set;
        }




        /// <summary>
        /// Related location one identification
        /// </summary>
        [Position(3)]

        internal C519 RelatdLocationOneIdentification

        {
            get; set;
        }




        /// <summary>
        /// Related location two identification
        /// </summary>
        [Position(4)]

        internal C553 RelatedLocationTwoIdentification

        {
            get; set;
        }




        /// <summary>
        /// Relation code
        /// </summary>
        [DataElement("5479")]
        [Position(5)]
        public string RelationCode

        {
            get; set;
        }

        #endregion Properties
    }

    [Segment("MEA")]

    public class MEA : SegmentInstance
    {
        #region Methods

        public override void Store(List<ComponentText> components)
        {
            // Same shape as CCI: indexes 0 and 3 are text, index 1 is a C502 and index 2 a C174
            // value range. Components beyond index 3 are ignored.
            for (int i = 0; i < components.Count; i++)
            {
                switch (i)
                {
                  

                    case 0:
                    case 3:
                        SetProperty(components[i], i);
                        break;
                    case 1:
                        C502 c502 = new C502();

                        this.SetProperty(components[i], ref c502);
                        SetProperty(c502, i);
                        break;


                    case 2:

                        C174 c174 = new C174();
                        this.SetProperty(components[i], ref c174);
                        SetProperty(c174, i);
                        break;


                }
            }
        }

        internal override object InterpreteAsValue()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Measurement attribute code
        /// </summary>
        [DataElement("6311")]
        [Position(1)]

        [Required]

        internal string Measurementattributecode_01
        {
            get; set;
        }





        /// <summary>
        /// Measurement details
        /// </summary>
        [Position(2)]

        internal C502 MeasurementDetails
        {
            get; set;
        }




        /// <summary>
        /// Value range
        /// </summary>
        [Position(3)]

        internal C174 ValueRange
        {
            get; set;
        }

        /// <summary>
        /// Surface or layer code
        /// </summary>
        [DataElement("7383")]
        [Position(4)]
        internal string SurfaceorLayerCode
        {
            get; set;
        }


        #endregion Properties
    }

    [Segment("MOA")]
    public class MOA : SegmentInstance
    {
        #region Methods

        public override void Store(List<ComponentText> components)
        {
            // Stores the monetary amount composite only for exactly one component; any other count
            // leaves MonetaryAmount null.
            if (components.Count == 1)
            {
                C516 c516 = new C516();
                this.SetProperty(components[0], ref c516);
                SetProperty(c516, 0);
            }
        }

        internal override object InterpreteAsValue()
        {
            throw new NotImplementedException();
        }

        #endregion Methods

        #region Properties

        [Required]
        [Position(1)]

        internal C516 MonetaryAmount

        {
            get; set;
        }

        #endregion Properties
    }
}
