/*
 * Reads EDIFACT text one segment at a time and gathers the segments into one transmission. The
 * text is cut at the first unreleased segment terminator, and the segment's tag picks a class that
 * is created by reflection and filled from the split data elements. BuildUpMessage then files each
 * segment. The transmission, the current message and its message-type interpreter are kept in
 * fields between calls, so the byte overload can be fed segment by segment and keeps adding to the
 * same result. A UNA changes the delimiters that every later split uses, so it must be handled
 * before the text after it is cut. From a UNH on, segments go to the message-type interpreter and
 * onto the current message, until a UNG, a UNZ or a UNH of a type without an interpreter clears
 * it.
 */
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Enummerations;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Messages.Mscons;
using BRADEZA.SolviMex.Protocols.Edifact_Mscons.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Interpreter
{
    public class EdifactInterpreter : IInterpreter, IDisposable
    {
        /// <summary>
        /// Namespace for the classes of the tags listed in CreateSegment's switch; the tag is
        /// appended to it to form the class name.
        /// </summary>
        private readonly string ControlSegmentNameSpace = "BRADEZA.SolviMex.Protocols.Edifact_Mscons.Edi.BaseTypes";
        /// <summary>
        /// Namespace for every other segment class, so a LOC segment needs a class named LOC in it.
        /// </summary>
        private readonly string SegmentNameSpace = "BRADEZA.SolviMex.Protocols.Edifact_Mscons.Segments";
        /// <summary>
        /// The transmission being filled. It outlives single calls, so the byte overload, which
        /// handles one segment per call, adds to one result; the path overload replaces it.
        /// </summary>
        private EDITransmission edt;
        private EdiGrammar grammar;

        /// <summary>
        /// Interpreter for the current message, chosen at its UNH; null when the message type has
        /// none.
        /// </summary>
        private MessageTypeInterpreter interpreter;

        /// <summary>
        /// Message that segments are added to; null before the first UNH and after a UNG or UNZ.
        /// </summary>
        private EdiMessageStructure msg;
        private int segmentLength;

        private bool segmentParsed;

        public EdifactInterpreter()
        {
            Grammar = new EdiGrammar();
            SegmentParsed = false;
            // Latin-1 maps each byte to exactly one character, so with this default SegmentLength
            // is also the number of bytes the segment took up in the data.
            StringEncoding = Encoding.Latin1;
            SegmentLength = 0;
        }

        public Encoding StringEncoding { get; set; }

        public EdiGrammar Grammar
        {
            get => grammar;
            set => grammar = value;
        }

        /// <summary>
        /// Length in characters of the last segment cut by the byte overload, as returned by the
        /// split before any trimming.
        /// </summary>
        public int SegmentLength
        {
            get => segmentLength;
            internal set => segmentLength = value;
        }

        /// <summary>
        /// True only once the byte overload has cut a whole segment and passed it on, even when its
        /// tag was not recognised.
        /// </summary>
        public bool SegmentParsed
        {
            get => segmentParsed;
            private set => segmentParsed = value;
        }

        /// <summary>
        /// Files one parsed segment and returns the message it was added to, or null when it
        /// belongs to none; the transmission is updated along the way. A null segment, as given for
        /// unknown tags, changes nothing.
        /// </summary>
        public EdiMessageStructure BuildUpMessage(SegmentInstance segment)
        {
            if (segment == null)
            {
                return null;
            }

            switch (segment.SegmentType)
            {
                case SegmentType.UNA:
                    // The new delimiters apply to every later split, since both InterpreteData
                    // overloads read them from Grammar before cutting the next segment.
                    Grammar.SetDelimiters(segment as UNA);
                    edt.ServiceStringsAdvice = segment as UNA;
                    break;
                case SegmentType.UNB:
                    edt.InterchargeHeader = segment as UNB;
                    break;
                case SegmentType.UNH:
                    // A new message starts here. Any type other than MSCONS gets no interpreter,
                    // which leaves msg null and keeps the segments that follow out of every
                    // message.
                    var type = EvaluateType(segment as UNH);
                    interpreter = SetInterpreter(type);
                    msg = interpreter?.ReturnInstance();
                    if (msg != null)
                    {
                        // Each message is added once, at its header, so an invalid one makes the
                        // transmission invalid; its quantities are read with the UNA decimal mark.
                        msg.DecimalMark = Grammar.DecimalMark ?? '.';
                        edt.Messages.Add(msg);
                    }
                    break;
                case SegmentType.UNG:
                    // A group header carries no message data, so it is added to no message.
                    msg = null;
                    break;
                case SegmentType.UNZ:
                    edt.InterchargeTrailer = segment as UNZ;
                    // The trailer is stored on the transmission only; clearing msg keeps it out of
                    // the last message's segment list.
                    msg = null;
                    break;
            }

            // UNA and UNB sit outside messages and are excluded. The UNH that just created msg
            // passes, so the interpreter sees it as the message's first segment. A null result
            // from the interpreter detaches the later segments from the message.
            if (interpreter != null && msg != null && segment.SegmentType != SegmentType.UNA &&
                segment.SegmentType != SegmentType.UNB)
            {
                msg = interpreter.CreateMessage(segment, msg);
            }

            if (msg != null)
            {
                // Every segment that reaches a message is kept here in order, whether or not the
                // interpreter placed it in the tree.
                msg.Segments.Add(segment);
            }

            return msg;
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        public int GetOffset()
        {
            throw new NotImplementedException();
        }

        public byte[][] GetTelegramData(byte[] data)
        {
            throw new NotImplementedException();
        }

        public SegmentInstance InterpredSegment(string segment)
        {
            // Whitespace and control characters left between segments are dropped so that the tag
            // starts at position 0.
            segment = segment.TrimStart(new[] {'\n', '\r', '\b', '\t', ' ', '\v', '\0'});
            var type = SegmentType.None;
            if (ValidateSegmentType(segment, out type))
            {
                // Every segment but UNA loses its last character, the segment terminator. In UNA
                // that character declares the terminator itself, so it is kept.
                if (type != SegmentType.UNA)
                {
                    segment = segment.Remove(segment.Length - 1, 1);
                }

                return CreateSegment(type, segment);
            }

            // Unknown or too-short tags yield null, which BuildUpMessage ignores.
            return null;
        }

        public ITelegram InterpreteData(byte[] data, bool syncronize = false, bool normalized = false)
        {
            // Cleared first, so a caller sees false after any early return.
            SegmentParsed = false;

            // Created once and kept across calls, so successive chunks build up the same
            // transmission.
            if (edt == null)
            {
                edt = new EDITransmission();
            }

            if (data == null || data.Length == 0)
            {
                return null;
            }

            var segment = StringEncoding.GetString(data);
            // Only the first segment in the data is interpreted per call; SegmentLength reports
            // how much text it took up.
            var segmentString = segment.SplitInSegments(Grammar.ReleaseCharacter, Grammar.SegmentTerminator);

            if (string.IsNullOrEmpty(segmentString))
            {
                return null;
            }

            SegmentLength = segmentString.Length;

            var segmentObject = InterpredSegment(segmentString);

            BuildUpMessage(segmentObject);

            segmentObject = null;

            SegmentParsed = true;

            return edt;
        }

        public ITelegram InterpreteData(string path, bool syncronize = false, bool normalized = false,
            bool isPath = false)
        {
            edt = new EDITransmission();

            var fileContent = File.ReadAllText(path);

            while (fileContent != string.Empty)
            {
                var segment = string.Empty;

                var sb = new StringBuilder(fileContent);

                var bstring = new StringBuilder();

                // Grows the window by 150 characters per pass until the split finds a terminator.
                // A first segment ending at character 400 is found on the third pass, with 450
                // characters in bstring.
                while (string.IsNullOrEmpty(segment))
                {
                    var readLength = 150;
                    if (sb.Length < readLength)
                    {
                        readLength = sb.Length;
                    }

                    bstring.Append(sb.ToString().Substring(0, readLength));

                    segment = bstring.ToString().SplitInSegments(Grammar.ReleaseCharacter, Grammar.SegmentTerminator);

                    if (string.IsNullOrEmpty(segment))
                    {
                        // readLength 0 means all the remaining text has been appended without a
                        // terminator turning up.
                        if (readLength == 0)
                        {
                            // Text after the last terminator is taken as a last segment, which
                            // is read as none.
                            segment = bstring.ToString();
                            break;
                        }

                        sb = sb.Remove(0, readLength);
                    }
                    else
                    {
                        bstring.Clear();
                    }
                }

                var segmentObject = InterpredSegment(segment);

                BuildUpMessage(segmentObject);

                // Cutting the segment's length off the front moves on to the next segment; after
                // the last one fileContent is empty and the loop ends.
                fileContent = fileContent.Remove(0, segment.Length);
            }

            return edt;
        }

        public bool Validate(byte[] data)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Splits one data element into its components at the unreleased separators; then each
        /// release character gives up its place to the character it releases.
        /// </summary>
        private void AddField(ref List<ComponentText> components, string field)
        {
            var release = Regex.Escape(Grammar.ReleaseCharacter.ToString());
            // With release '?' and separator ':', "a?:b:c" splits into "a?:b" and "c", and the
            // replace turns the first into "a:b". "a??:b" splits into "a??" and "b", and the first
            // becomes "a?".
            var elems = SplitUnreleased(field, Grammar.ComponentDataElementSeparator)
                .Select(x => Regex.Replace(x, release + "(.)", "$1")).ToList();

            // Component keeps the raw text with its release characters; DataElements holds the
            // released parts.
            components.Add(new ComponentText {Component = field, DataElements = elems.ToArray()});
        }

        /// <summary>
        /// Splits text at each separator that does not follow an odd number of release characters
        /// (those are released); the release characters stay in the parts.
        /// </summary>
        private string[] SplitUnreleased(string text, char separator)
        {
            var release = Regex.Escape(Grammar.ReleaseCharacter.ToString());
            return Regex.Split(text, "(?<=(?<!" + release + ")(?:" + release + release + ")*)" + Regex.Escape(separator.ToString()));
        }

        private SegmentInstance CreateSegment(SegmentType type, string segment)
        {
            var returnSegment = (SegmentInstance) null;
            // Data elements are split at Grammar.ComponentSeparator; AddField then splits each one
            // at Grammar.ComponentDataElementSeparator.
            var dataElements = SplitUnreleased(segment, Grammar.ComponentSeparator);

            var components = new List<ComponentText>();
            // Starts at 1 because element 0 is the segment tag. A released segment terminator in
            // the last element loses its release character in AddField, as every released character.
            for (var i = 1; i < dataElements.Length; i++)
            {
                AddField(ref components, dataElements[i]);
            }

            var typeName = string.Empty;
            // The enum name becomes the class name, so every tag that parses needs a class of
            // exactly that name in the chosen namespace.
            switch (type)
            {
                case SegmentType.UNA:
                case SegmentType.UNB:
                case SegmentType.UNZ:
                case SegmentType.UNG:
                case SegmentType.UNH:
                case SegmentType.UNT:
                case SegmentType.BGM:
                case SegmentType.UNS:
                    typeName = ControlSegmentNameSpace;
                    break;
                default:
                    typeName = SegmentNameSpace;
                    break;
            }

            typeName = typeName + "." + type;
            var segmentInstance = Assembly.GetExecutingAssembly().CreateInstance(typeName);
            var segmentType = Type.GetType(typeName);
            var seg = Convert.ChangeType(segmentInstance, segmentType);

            dynamic dynSeg = seg;
            // Store is bound at run time, so each segment class must have a Store method that
            // takes the component list.
            dynSeg.Store(components);

            returnSegment = dynSeg;
            if (returnSegment != null && returnSegment.SegmentType == SegmentType.UNA)
            {
                // UNA's service characters are positional, not separated, so its unsplit text is
                // kept in Raw with the terminator included.
                returnSegment.Raw = segment;
            }

            return returnSegment;
        }

        private MessageType EvaluateType(UNH segment)
        {
            var msgIdentifier = MessageType.UNDEFINED;
            // Parsing is case-sensitive and must match a MessageType name exactly; only MSCONS
            // leads to an interpreter in SetInterpreter.
            Enum.TryParse<MessageType>(segment.MessageIdentifier.MessageTypeIdentifier, out msgIdentifier);
            return msgIdentifier;
        }

        private MessageTypeInterpreter SetInterpreter(MessageType type)
        {
            switch (type)
            {
                case MessageType.MSCONS:
                    // A fresh instance per UNH, so its node state starts empty for each message.
                    return new MsconsInterpreter();
                default:
                    break;
            }

            return null;
        }

        private bool ValidateSegmentType(string segment, out SegmentType segmentType)
        {
            // The tag is the first three characters, so shorter text cannot hold one.
            if (segment.Length < 3)
            {
                segmentType = SegmentType.None;
                return false;
            }

            return Enum.TryParse<SegmentType>(segment.Substring(0, 3), out segmentType);
        }
    }
}
