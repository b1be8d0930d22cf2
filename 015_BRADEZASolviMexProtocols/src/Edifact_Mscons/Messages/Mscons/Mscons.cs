using System.Collections.Generic;
using System.Linq;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Annotation;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Segments;
using System;
using System.Globalization;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Enummerations;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Messages.Mscons
{
    /* Meter readings */
    public sealed class Mscons : EdiMessageStructure
    {
        public Mscons()
        {
        }

        public override bool IsValid()
        {
            bool valid = false;
            if(Unh != null && Unt != null)
            {
                // The message counts as valid only when both UNH and UNT exist and carry the same
                // message reference number (an..14, compared as text); a missing one gives false.
                valid = Unh.MessageReferenceNumber == Unt.MessageReferenceNumber;
            }
            return valid;
        }

        /// <summary>
        /// Fehlerkorrektur- und Segmenttrennzeichen-Segment (MSCONS)
        /// Comment: Fehlerkorrektur (UNS)
        /// Conditions ([Required]/optional/dependent): Required
        /// </summary>
        [Required]
        [Position(16)] // MSCONS segment #16
        public UNS ControlSegment { get; set; }

        /// <summary>
        /// <see cref="MSCONS_RFFLoop"/>
        /// Documentreferences and belong
        /// conditions ([Required]/optional/dependent): Optional
        /// </summary>
        [Position(5)] // MSCONS segment #5
        public List<MSCONS_RFFLoop> SG1 { get; set; }

        /// <summary>
        /// <see cref="MSCONS_NADMPID"/>
        /// Addressdetails
        /// conditions ([Required]/optional/dependent): Optional
        /// </summary>
        [Position(8)] // MSCONS segment #8
        public List<MSCONS_NADMPID> SG2 { get; set; }

        /// <summary>
        /// <see cref="MSCONS_NADDeliver"/>
        /// Location and detailed information on measurements
        /// conditions ([Required]/optional/dependent): Optional
        /// </summary>
        [Position(17)] // MSCONS segment #17
        public List<MSCONS_NADDeliver> SG5 { get; set; }

        /// <summary>
        /// Nachrichten-Endesegment (MSCONS)
        /// Comment: Nachrichten-Endesegment (UNT)
        /// Conditions ([Required]/optional/dependent): Required
        /// </summary>
        [Required]
        [Position(34)] // MSCONS segment #34
        public UNT Unt { get; set; }

        /// <summary>
        /// Returns all Values MSCONS Segments into readable values.
        /// These values combine information on Zeitstempel, id, Value, and Einheit.
        /// </summary>
        public override List<Location> Values
        {
            get
            {
                // The readable locations are rebuilt on every read of the property, so callers
                // should cache the result instead of reading it again in a loop.
                return CreateReadebles();
            }
        }


        /// <summary>
        /// Returns the indexes of all segments containing quantity information
        /// </summary>
        /// <returns></returns>
        public IEnumerable<int> GetQuantityIndexes()
        {
            // IndexOf returns the first equal entry, so a QTY segment that appears twice reports
            // the first index twice. The query is also lazy and runs again against Segments on
            // each enumeration.
            var quantityIndexes = this.Segments.Where(i => i.SegmentType == SegmentType.QTY).Select(i => this.Segments.IndexOf(i));

            return quantityIndexes;
        }

        private List<Location> CreateReadebles()
        {
            List<Location> locations = new List<Location>();

            /* Find all possible Quantities from each linked LinLoop */
            /* But step by step! */

            /* ------------------- Each SG5 Conditions into a List with Locations ------------------ */
            for (int i = 0; i < SG5.Count; i++)
            {
                /* ------------------- Each SG6 into a List with QuantityItems  ------------------ */
                MSCONS_NADDeliver dev = SG5[i];
                for (int j = 0; j < dev.SG6.Count; j++)
                {
                    /* ------------------- Each LIN Segment ID with readbale values ------------------ */
                    MSCONS_LOCLoop loop = dev.SG6[j];
                    Location loc = new Location();
                    // A LOC segment without a location identification gives a Location with no
                    // Name, and it is still added to the result.
                    if (loop.Loc.LocationIdentification != null)
                        loc.Name = loop.Loc.LocationIdentification.LocationIdentifier;

                    for (int k = 0; k < loop.SG9.Count; k++)
                    {
                        MSCONS_LINLoop li = loop.SG9[k];

                        // A LIN loop without a PIA gives an empty OBIS code. Only the first PIA
                        // is used.
                        string obis = li.Pia?.FirstOrDefault()?.ItemNumberIdentification1.ItemIdentifier ?? string.Empty;

                        // The OBIS details are looked up before the emptiness check below, so
                        // GetObisDetails must cope with an empty code.
                        ObisObject item = ObisIdentifier.GetObisDetails(obis);

                        string unit = item.Unit;

                        QuantityItem it = new QuantityItem();

                        it.Unit = item.Unit;
                        it.Name = obis;


                        // An empty OBIS code still adds a QuantityItem, but one with no values.
                        if (!String.IsNullOrEmpty(obis))
                        {
                            /* Loop for each LIN Loop */
                            for (int l = 0; l < li.SG10.Count; l++)
                            {
                                MSCONS_QTYLoop qty = li.SG10[l];

                                // Only quantities with qualifier "220" are collected; every other
                                // QTY in the loop is skipped.
                                if (qty.Qty.QuantitiyDetails.QuantityTypeCodeQualifier == "220")
                                {
                                    Quantity q = new Quantity();

                                    double quantity = 0;
                                    // The interchange's decimal mark is read as a point and the
                                    // value parsed with en-US culture, so "12,5" under UNA:+,? '
                                    // gives 12.5 on any machine. Text that fails to parse drops
                                    // the quantity altogether.
                                    if (double.TryParse(qty.Qty.QuantitiyDetails.Quantity.Replace(DecimalMark, '.'), NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out quantity))
                                    {
                                        q.Value = quantity;
                                        DTM dtm = qty.Dtm.Where(x => x.DateTimePeriod.DateTimeFunctionCode == 163).FirstOrDefault();
                                        if (dtm != null)
                                            q.TimeStamp = (DateTime?)dtm.InterpreteAsValue();

                                        DTM dtm2 = qty.Dtm.Where(x => x.DateTimePeriod.DateTimeFunctionCode == 164).FirstOrDefault();
                                        if (dtm2 != null)
                                            q.EndTimeStamp = (DateTime?)dtm2.InterpreteAsValue();

                                        // A DTM with code 9 is applied after code 163, so when
                                        // both are present it overwrites the start timestamp.
                                        DTM dtm3 = qty.Dtm.Where(x => x.DateTimePeriod.DateTimeFunctionCode == 9).FirstOrDefault();
                                        if (dtm3 != null)
                                            q.TimeStamp = (DateTime?)dtm3.InterpreteAsValue();

                                        it.Values.Add(q);
                                    }
                                }
                            }
                        }

                        // The item is added even when none of its quantities survived the filters,
                        // so Items can contain entries whose Values is empty.
                        loc.Items.Add(it);
                    }

                    locations.Add(loc);
                }
            }
            return locations;
        }
    }

    /* ---------------------------------------------------------------------------- */

    /* 1.1.1 Nachricht */

    /* ---------------------------------------------------------------------------- */

    /* ---------------------------------------------------------------------------- */

    /* 1.1.1.1 Allgemeine Informationen zur Dokumenteinleitung */

    /* MSCONS Segment Group 8 */
    /* CCI Klasseninformationen */
    [Group("SG8")]
    public class MSCONS_CCILoop : Node
    {
        /// <summary>
        /// Klasseninformationen (CCI)
        /// Conditions ([Required]/optional/dependent): Required
        /// </summary>
        [Required]
        [Position(1)] // MSCONS segment #25.1
        public CCI Cci { get; set; }

        public MSCONS_CCILoop()
        {
        }
    }

    /* ---------------------------------------------------------------------------- */

    /* 1.1.1.2 Ansprechpartner */

    /* MSCONS Segment Group 4 */
    /* CTA Ansprechpartner */
    [Group("SG4")]
    public class MSCONS_CTALoop : Node
    {
        /// <summary>
        /// Kommunikationsverbindung (COM)
        /// Conditions ([Required]/optional/dependent): Optional
        /// </summary>
        [Position(2)] // MSCONS segment #14.2
        public COM Com { get; set; }

        /// <summary>
        /// Ansprechpartner (CTA)
        /// Conditions ([Required]/optional/dependent): Required
        /// </summary>
        [Required]
        [Position(1)] // MSCONS segment #14.1
        public CTA Cta { get; set; }

        public MSCONS_CTALoop()
        {
        }
    }

    /* ---------------------------------------------------------------------------- */

    /* 1.1.1.3 Positionsdetails-Informationen */

    /* MSCONS Segment Group 9 */
    /* LIN Positionsdaten */
    [Group("SG9")]
    public class MSCONS_LINLoop : Node
    {
        public MSCONS_LINLoop()
        {
        }


        /// <summary>
        /// Positionspezifische Daten (LIN)
        /// Comment: Auf der Ebene des MSCONS-Loops sind neben den in den Belegungsrichtlinien BHandR vorgeschriebenen Anzahlen an OBIS-Kennzahlen maximal erlaubt:
        ///* die empfohlene Anzahl an OBIS-Kennzahlen (siehe Codeliste Kennzahl_MSCONS) + die im AHB angegebene Anzahl die ggf. in den Nutzdaten
        ///* aufgeführt werden soll. Die OBIS-Kennzahlen gemäß der empfehlenden OBIS-Codeliste müssen nicht verwendet werden. Alle aufgeführt verwendeten
        ///* OBIS-Kennzahlen müssen in einer anderen EBD-Tabelle (App.1-6) definiert sein. Das heißt, der von App.7.1 ausgehende Suchbaum darf nicht mehrfache
        ///* identische OBIS-Kennzahlen finden. Dies impliziert auch nach kommunizierten Änderung an OBIS-Kennzahlen im Wochenformat mit dem Kommunikationsstart
        ///* der äquivalenten alten OBIS-Kennzahl. Beide Regeln sind zu beachten.
        /// Conditions ([Required]/optional/dependent): Required
        /// </summary>
        [Required]
        [Position(1)] // MSCONS segment #26.1
        public LIN Lin { get; set; }

        /// <summary>
        /// Zusätzliche Produktidentifikation (PIA)
        /// Comment: Zusätzliche Produktidentifikation für die IDs der Zählpunkte
        /// </summary>
        [Position(2)] // MSCONS segment #26.3
        public List<PIA> Pia { get; set; }

        /// <summary>
        /// <see cref="MSCONS_QTYLoop"/>
        /// Brutto-, Netto-, Tara-Menge*
        /// conditions ([Required]/optional/dependent): Optional
        /// </summary>
        [Position(3)] // MSCONS segment #27
        public List<MSCONS_QTYLoop> SG10 { get; set; }
    }

    /* ---------------------------------------------------------------------------- */

    /* 1.1.1.4 Position des Lieferorts */

    /* MSCONS Segment Group 6 */
    /* LOC Ortsangaben */
    [Group("SG6")]
    public class MSCONS_LOCLoop : Node
    {
        public MSCONS_LOCLoop()
        {
        }

        /// <summary>
        /// Datum Uhrzeit Zeitraum (DTM)
        /// Conditions ([Required]/optional/dependent): Optional
        /// </summary>
        [Position(2)] // MSCONS segment #17.2
        public List<DTM> Dtm { get; set; }

        /// <summary>
        /// Ortsangabe (LOC)
        /// Comment: Ortsangabe der Zählpunkte
        /// Conditions ([Required]/optional/dependent): Required
        /// </summary>
        [Required]
        [Position(1)] // MSCONS segment #17.1
        public LOC Loc { get; set; }

        /// <summary>
        /// <see cref="MSCONS_RFFLoop"/>
        /// Dokumentenreferenzen und Zugehörigkeiten auf der Ebene des Lieferorts
        /// conditions ([Required]/optional/dependent): Optional
        /// </summary>
        [Position(3)] // MSCONS segment #18
        public List<MSCONS_RFFLoop> SG7 { get; set; }

        /// <summary>
        /// <see cref="MSCONS_CCILoop"/>
        /// Klasseninformationen
        /// conditions ([Required]/optional/dependent): Dependent
        /// </summary>
        [Position(4)] // MSCONS segment #20
        public List<MSCONS_CCILoop> SG8 { get; set; }

        /// <summary>
        /// <see cref="MSCONS_LINLoop"/>
        /// Positionsdetails-Informationen
        /// conditions ([Required]/optional/dependent): Required
        /// </summary>
        [Position(5)] // MSCONS segment #22
        public List<MSCONS_LINLoop> SG9 { get; set; }
    }

    /* ---------------------------------------------------------------------------- */

    /* 1.1.1.5 Angelegenheitsteilnehmer/Beteiligte */

    /* MSCONS Segment Group 5 */
    /* NAD Angelegenheitsteilnehmer/Beteiligte */
    [Group("SG5")]
    public class MSCONS_NADDeliver : Node
    {
        public MSCONS_NADDeliver()
        {
        }

        /// <summary>
        /// Name und Adresse (NAD)
        /// Comment: Name des Messstellenbetreibers
        ///Conditions ([Required]/optional/dependent): Required
        /// </summary>
        [Required]
        [Position(1)] // MSCONS segment #28.1
        public NAD Nad_Name { get; set; }

        /// <summary>
        /// <see cref="MSCONS_LOCLoop"/>
        /// Lieferort
        /// conditions ([Required]/optional/dependent): Required
        /// </summary>
        [Required]
        [Position(2)] // MSCONS segment #29
        public List<MSCONS_LOCLoop> SG6 { get; set; }
    }

    /* ---------------------------------------------------------------------------- */

    /* 1.1.1.6 Adressdetails */

    /* MSCONS Segment Group 2 */
    /* NAD Verpflichteter MP ID bzw. Datenübermittler ID */
    [Group("SG2")]
    public class MSCONS_NADMPID : Node
    {
        public MSCONS_NADMPID()
        {
            SG4 = new List<MSCONS_CTALoop>();
        }

        /// <summary>
        /// <see cref="MSCONS_NADMPID"/>
        /// Name und Adresse (NAD)
        /// Comment: Daten des Empfängers nach EDIFACT Codeliste 3035
        /// Conditions ([Required]/optional/dependent): Required
        /// 
        /// Name and address according to the EDIFACT code list 3035
        /// </summary>
        [Required]
        [Position(3)] // MSCONS segment #9.3
        public NAD Nad_Receiver { get; set; }

        /// <summary>
        /// <see cref="MSCONS_NADMPID"/>
        /// Name und Adresse (NAD)
        /// Comment: Daten des Absenders nach EDIFACT Codeliste 3035
        /// Conditions ([Required]/optional/dependent): Required
        /// 
        /// Name and address according to the EDIFACT code list 3035
        /// </summary>
        [Required]
        [Position(1)] // MSCONS segment #9.1
        public NAD Nad_Sender { get; set; }

        /// <summary>
        /// <see cref="MSCONS_CTALoop"/>
        /// Ansprechpartner
        /// conditions ([Required]/optional/dependent): Optional
        /// </summary>
        [Position(2)] // MSCONS segment #14
        public List<MSCONS_CTALoop> SG4 { get; set; }
    }

    /* ---------------------------------------------------------------------------- */

    /* 1.1.1.7 Mehrwertangaben/Textangaben */

    /* MSCONS Segment Group 1 */
    /* RFF Referenznummer pro Nachricht nach EDIFACT-Codeliste 1153 */
    [Group("SG1")]
    public class MSCONS_RFFLoop : Node
    {
        public MSCONS_RFFLoop()
        {
        }

        /// <summary>
        /// Datum Uhrzeit Zeitraum (DTM)
        /// Comment: Eingrenzung des Zeitstempels der Nachricht
        /// Conditions ([Required]/optional/dependent): Optional
        /// </summary>
        [Position(2)] // MSCONS segment #5.2
        public List<DTM> Dtm { get; set; }

        /// <summary>
        /// Referenz (RFF)
        /// Comment: Referenznummer pro Nachricht nach EDIFACT-Codeliste 1153
        /// Conditions ([Required]/optional/dependent): Required
        /// </summary>
        [Required]
        [Position(1)] // MSCONS segment #5.1
        public RFF Rff { get; set; }
    }

    /* ---------------------------------------------------------------------------- */

    /* 1.1.1.8 Mengenangaben */

    /* MSCONS Segment Group 10 */
    /* QTY Mengen/Referenzwerte */
    [Group("SG10")]
    public class MSCONS_QTYLoop : Node
    {
        public MSCONS_QTYLoop()
        {
            // Only this loop starts with an empty DTM list, so the Dtm filters in CreateReadebles
            // cannot hit a null here.
            Dtm = new List<DTM>();
        }

        /// <summary>
        /// Datum Uhrzeit Zeitraum (DTM)
        /// Comment: Gerundete Messwerte für ist, max, min und arithmetische Mittel 
        ///Conditions ([Required]/optional/dependent): Optional
        /// </summary>
        [Position(2)] // MSCONS segment #27.2
        public List<DTM> Dtm { get; set; }

        /// <summary>
        /// Menge (QTY)
        /// Comment: Brutto-, Netto-, Tara-Menge
        /// Conditions ([Required]/optional/dependent): Required
        /// </summary>
        [Required]
        [Position(1)] // MSCONS segment #27.1
        public QTY Qty { get; set; }

        /// <summary>
        /// Status (STS)
        /// Comment: Angabe zur Bedeutung des Messwertes
        /// Conditions ([Required]/optional/dependent): Optional
        /// </summary>
        [Position(3)] // MSCONS segment #27.3
        public STS Sts { get; set; }
    }
}
