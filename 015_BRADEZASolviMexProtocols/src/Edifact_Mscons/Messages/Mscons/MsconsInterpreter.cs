/*
 * Builds the nested group tree of an MSCONS message from its segments, which arrive one call at a
 * time in file order. Header segments (UNH, BGM, UNS, UNT, and DTMs before any group) are stored
 * on the message itself. Each segment that opens a group gets a fresh node, and a segment that
 * opens none is attached through the node opened last. ActualNode and ParentNode carry this state
 * between calls. InterpretLvl1, InterpreteLvl2, InterpreteLvl3 and the InterpreteLvl4 overloads
 * each descend one level into the last entry of a list, so a segment lands under the most recent
 * delivery party, location, line and quantity. Whether a UNS has been seen decides if a NAD is a
 * header party or a delivery party.
 */
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Enummerations;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Interpreter;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Segments;
using System;
using System.Collections.Generic;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Messages.Mscons
{
    public class MsconsInterpreter : MessageTypeInterpreter
    {
        /// <summary>
        /// Node of the current segment: the node that segment opened, or the node opened last when
        /// it opens none.
        /// </summary>
        private Node ActualNode;
        /// <summary>
        /// Last node opened by an earlier segment; null until the first group segment, which is how
        /// CreateMessage tells a message-level DTM from a group DTM.
        /// </summary>
        private Node ParentNode;

        /// <summary>
        /// Routes one segment by its tag and returns the same message object, now updated; a
        /// message that is not Mscons yields null.
        /// </summary>
        public override EdiMessageStructure CreateMessage(SegmentInstance segment, EdiMessageStructure message)
        {
            var msg = message as Mscons;
            if (msg == null)
            {
                return null;
            }

            switch (segment.SegmentType)
            {
                case SegmentType.UNH:
                case SegmentType.UNS:
                case SegmentType.UNT:
                    InterpretLvl0(segment, ref msg);
                    break;
                case SegmentType.BGM:
                    InterpretLvl0(segment, ref msg);
                    break;
                case SegmentType.DTM:
                    // Before any group node exists, a DTM dates the whole message; after that, it
                    // goes to the group opened last, such as an RFF or a QTY.
                    if (ParentNode == null)
                    {
                        InterpretLvl0(segment, ref msg);
                    }
                    else
                    {
                        InterpretLvl1(segment, ref msg);
                    }
                    break;
                default:
                    InterpretLvl1(segment, ref msg);
                    break;
            }

            segment = null;

            return msg;
        }

        public override EdiMessageStructure CreateMessage(SegmentInstance[] message)
        {
            throw new NotImplementedException();
        }

        public override EdiMessageStructure ReturnInstance()
        {
            // A fresh, empty message for each UNH; EdifactInterpreter passes it back in with every
            // later segment.
            return new Mscons();
        }

        /// <summary>
        /// Creates the node that a group-opening segment starts, or returns null for segments that
        /// only fill a group already open.
        /// </summary>
        private Node GetActualNode(SegmentInstance segment, ref Mscons msg)
        {
            Node returnNode = null;

            switch (segment.SegmentType)
            {
                case SegmentType.RFF:
                    returnNode = new MSCONS_RFFLoop
                    {
                        Rff = segment as RFF
                    };
                    break;
                case SegmentType.NAD:
                    // Before UNS a NAD names a party of the message header; after UNS it opens a
                    // delivery party group.
                    if (msg.ControlSegment == null)
                    {
                        var node = new MSCONS_NADMPID();

                        var nad = segment as NAD;

                        // Only an MS qualifier sets the sender; other qualifiers still get a node,
                        // and InterpretLvl1 decides what is done with it.
                        if (nad.PartyFunctionCodeQualifier == "MS")
                        {
                            node.Nad_Sender = nad;
                        }

                        returnNode = node;
                    }
                    else
                    {
                        returnNode = new MSCONS_NADDeliver
                        {
                            Nad_Name = segment as NAD
                        };
                    }
                    break;
                case SegmentType.LOC:
                    returnNode = new MSCONS_LOCLoop
                    {
                        Loc = segment as LOC
                    };
                    break;
                case SegmentType.CTA:
                    returnNode = new MSCONS_CTALoop
                    {
                        Cta = segment as CTA
                    };
                    break;
                case SegmentType.CCI:
                    returnNode = new MSCONS_CCILoop
                    {
                        Cci = segment as CCI,
                    };
                    break;
                case SegmentType.LIN:
                    returnNode = new MSCONS_LINLoop
                    {
                        Lin = segment as LIN,
                    };
                    break;
                case SegmentType.QTY:
                    returnNode = new MSCONS_QTYLoop
                    {
                        Qty = segment as QTY,
                    };
                    break;
                default:
                    break;
            }

            return returnNode;
        }

        private void InterpreteLvl2(SegmentInstance segment, ref Mscons msg)
        {
            // A NAD after UNS opens a new delivery group; every other segment at this level
            // belongs inside the last one.
            if (ActualNode is MSCONS_NADDeliver)
            {
                if (msg.SG5 == null)
                {
                    msg.SG5 = new List<MSCONS_NADDeliver>();
                }

                msg.SG5.Add(ActualNode as MSCONS_NADDeliver);
            }
            else
            {
                // If no delivery group has been added yet, the segment is not placed in the tree.
                if (msg.SG5.Count > 0)
                {
                    var parent = msg.SG5[msg.SG5.Count - 1];
                    InterpreteLvl3(segment, ref parent);
                }
            }
        }

        private void InterpreteLvl3(SegmentInstance segment, ref MSCONS_NADDeliver parent)
        {
            // A LOC opens a new location group; a DTM that follows it dates the last location.
            if (ActualNode is MSCONS_LOCLoop)
            {
                if (segment.SegmentType == SegmentType.LOC)
                {
                    if (parent.SG6 == null)
                    {
                        parent.SG6 = new List<MSCONS_LOCLoop>();
                    }

                    parent.SG6.Add(ActualNode as MSCONS_LOCLoop);
                }
                else if (segment.SegmentType == SegmentType.DTM)
                {
                    if (parent.SG6.Count > 0)
                    {
                        if (parent.SG6[parent.SG6.Count - 1].Dtm == null)
                        {
                            parent.SG6[parent.SG6.Count - 1].Dtm = new List<DTM>();
                        }

                        parent.SG6[parent.SG6.Count - 1].Dtm.Add(segment as DTM);
                    }
                }
            }
            else
            {
                // Anything else descends into the last location of this delivery party.
                var part = parent.SG6[parent.SG6.Count - 1];
                InterpreteLvl4(segment, ref part);
            }
        }

        private void InterpreteLvl4(SegmentInstance segment, ref MSCONS_LOCLoop parent)
        {
            // A LIN opens a line group; a PIA that follows it is added to the last line's Pia
            // list.
            if (ActualNode is MSCONS_LINLoop)
            {
                if (segment.SegmentType == SegmentType.LIN)
                {
                    if (parent.SG9 == null)
                    {
                        parent.SG9 = new List<MSCONS_LINLoop>();
                    }

                    parent.SG9.Add(ActualNode as MSCONS_LINLoop);
                }
                else if (segment.SegmentType == SegmentType.PIA)
                {
                    if (parent.SG9.Count > 0)
                    {
                        if (parent.SG9[parent.SG9.Count - 1].Pia == null)
                        {
                            parent.SG9[parent.SG9.Count - 1].Pia = new List<PIA>();
                        }

                        parent.SG9[parent.SG9.Count - 1].Pia.Add(segment as PIA);
                    }
                }
            }
            else if (ActualNode is MSCONS_QTYLoop)
            {
                // A QTY, and the segments filed through its node, belong to the last line, so they
                // descend one level further.
                var part = parent.SG9[parent.SG9.Count - 1];
                InterpreteLvl4(segment, ref part);
            }
            else if (ActualNode is MSCONS_CCILoop && segment.SegmentType == SegmentType.CCI)
            {
                if (parent.SG8 == null)
                {
                    parent.SG8 = new List<MSCONS_CCILoop>();
                }

                parent.SG8.Add(ActualNode as MSCONS_CCILoop);
            }
        }

        private void InterpreteLvl4(SegmentInstance segment, ref MSCONS_LINLoop parent)
        {
            // Each QTY starts a new quantity entry under this line. A DTM or STS after it fills
            // the last entry, and a later STS replaces an earlier one.
            if (segment.SegmentType == SegmentType.QTY)
            {
                if (parent.SG10 == null)
                {
                    parent.SG10 = new List<MSCONS_QTYLoop>();
                }

                parent.SG10.Add(ActualNode as MSCONS_QTYLoop);
            }
            else if (segment.SegmentType == SegmentType.DTM)
            {
                // Trace for a DTM after a QTY: it opens no node, so ActualNode is the QTY node.
                // InterpreteLvl2 then takes the last delivery party, InterpreteLvl3 its last
                // location and InterpreteLvl4 the last line, and here the DTM joins the last
                // quantity's Dtm.
                if (parent.SG10.Count > 0)
                {
                    if (parent.SG10[parent.SG10.Count - 1].Dtm == null)
                    {
                        parent.SG10[parent.SG10.Count - 1].Dtm = new List<DTM>();
                    }

                    parent.SG10[parent.SG10.Count - 1].Dtm.Add(segment as DTM);
                }
            }
            else if (segment.SegmentType == SegmentType.STS)
            {
                if (parent.SG10.Count > 0)
                {
                    parent.SG10[parent.SG10.Count - 1].Sts = segment as STS;
                }
            }
        }

        private void InterpretLvl0(SegmentInstance segment, ref Mscons msg)
        {
            switch (segment.SegmentType)
            {
                case SegmentType.UNH:
                    msg.Unh = segment as UNH;
                    // The message's identifier is copied from the UNH's message type.
                    msg.MessageIdentifier = msg.Unh.MessageIdentifier.MessageTypeIdentifier;
                    break;
                case SegmentType.UNS:
                    // Storing UNS is what makes later NAD segments open delivery groups in
                    // GetActualNode.
                    msg.ControlSegment = segment as UNS;
                    break;
                case SegmentType.BGM:
                    msg.BeginningOfMessage = segment as BGM;
                    break;
                case SegmentType.UNT:
                    msg.Unt = segment as UNT;
                    break;
                case SegmentType.DTM:
                    if (msg.Dtm == null)
                    {
                        msg.Dtm = new List<DTM>();
                    }

                    msg.Dtm.Add(segment as DTM);
                    break;
                default:
                    break;
            };
        }

        /// <summary>
        /// Handles header-level groups (RFF, party NAD, CTA) itself and passes every other node
        /// down to InterpreteLvl2. Either way the current node becomes ParentNode for the next
        /// segment.
        /// </summary>
        private void InterpretLvl1(SegmentInstance segment, ref Mscons msg)
        {
            ActualNode = GetActualNode(segment, ref msg);

            if (ActualNode != null)
            {
                // Parent is set to the node opened last before this one, whatever its level.
                ActualNode.Parent = ParentNode;
            }
            else
            {
                // A segment that opens nothing, such as a DTM or COM, continues the group opened
                // last.
                ActualNode = ParentNode;
            }

            if (ActualNode is MSCONS_RFFLoop || ActualNode is MSCONS_NADMPID || ActualNode is MSCONS_CTALoop)
            {
                if (ActualNode is MSCONS_RFFLoop)
                {
                    // A DTM after an RFF dates the last reference; any other segment appends the
                    // current node to SG1, as the opening RFF does.
                    if (segment.SegmentType == SegmentType.DTM)
                    {
                        if (msg.SG1.Count > 0)
                        {
                            if (msg.SG1[msg.SG1.Count - 1].Dtm == null)
                            {
                                msg.SG1[msg.SG1.Count - 1].Dtm = new List<DTM>();
                            }

                            msg.SG1[msg.SG1.Count - 1].Dtm.Add(segment as DTM);
                        }
                    }
                    else
                    {
                        if (msg.SG1 == null)
                        {
                            msg.SG1 = new List<MSCONS_RFFLoop>();
                        }

                        msg.SG1.Add(ActualNode as MSCONS_RFFLoop);
                    }
                }
                else
                {
                    // For party NADs the qualifier decides: MS opens a new SG2 entry, MR adds the
                    // receiver to the last one, and other qualifiers store nothing.
                    var nad = segment as NAD;

                    if (nad == null)
                    {
                        // A CTA opens a contact under the last party; any other non-NAD segment
                        // here, such as a COM, goes to the last contact of the last party.
                        if (segment.SegmentType == SegmentType.CTA)
                        {
                            if (msg.SG2.Count > 0)
                            {
                                msg.SG2[msg.SG2.Count - 1].SG4.Add(ActualNode as MSCONS_CTALoop);
                            }
                        }
                        else
                        {
                            if (msg.SG2[msg.SG2.Count - 1].SG4.Count > 0)
                            {
                                var index1 = msg.SG2.Count - 1;
                                var index2 = msg.SG2[index1].SG4.Count - 1;
                                msg.SG2[index1].SG4[index2].Com = segment as COM;
                            }
                        }
                    }
                    else if (nad.PartyFunctionCodeQualifier == "MS")
                    {
                        if (msg.SG2 == null)
                        {
                            msg.SG2 = new List<MSCONS_NADMPID>();
                        }

                        // Example: NAD with MS, NAD with MR, CTA, COM give one SG2 entry holding
                        // sender and receiver, with one contact in SG4 that holds the COM.
                        msg.SG2.Add(ActualNode as MSCONS_NADMPID);
                    }
                    else if (nad.PartyFunctionCodeQualifier == "MR")
                    {
                        if (msg.SG2.Count > 0)
                        {
                            // The node GetActualNode made for the MR party is added to no list;
                            // only its NAD moves into the last SG2 entry.
                            msg.SG2[msg.SG2.Count - 1].Nad_Receiver = segment as NAD;
                        }
                    }
                }

            }
            else
            {
                InterpreteLvl2(segment, ref msg);
            }

            // ActualNode is null here only when ParentNode was null too, so ParentNode stays null.
            if(ActualNode != null)
            {
                // Keeps the node for the next call, so a following segment that opens nothing is
                // filed through it.
                ParentNode = ActualNode;
            }
            
        }
    }
}
