/*
 * Turns IC-G2 logbook data into IcG2LogEntry objects or lists of strings. Lines read from a file
 * and rows already split from the device both go through CreateLogEntry, which needs exactly eight
 * fields: a date, a time and six integer codes. ParseLogBook instead cuts raw received bytes into
 * frames that start with 0x02 and end with 0x03. It hands each frame, with the command that asked
 * for it, to Icg2Interpreter.
 */
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.IC_G2.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BRADEZA.SolviMex.Protocols.IC_G2.Interpreter
{
    public class Icg2LogbookInterpreter
    {

        /// <summary>
        /// interprets the generated logbook
        /// </summary>
        /// <param name="file">The logbook</param>
        /// <param name="filter">The filter for the interpretation</param>
        /// <returns>One or more IcG2LogEntry</returns>
        public List<IcG2LogEntry> InterpretLogBook(string file, string filter)
        {
            List<IcG2LogEntry> result = new List<IcG2LogEntry>();

            // File.OpenText reads the file as UTF-8. Each line is split on commas with empty
            // pieces dropped, so a line becomes an entry only when it yields eight fields.
            using (TextReader reader = File.OpenText(file))
            {
                while (reader.Peek() != -1)
                {
                    var line = reader.ReadLine().Split(new string[] { ",", ", " }, StringSplitOptions.RemoveEmptyEntries);

                    IcG2LogEntry entry = CreateLogEntry(line);
                    if (entry != null)
                        result.Add(entry);
                }
            }

            return result;
        }

        /// <summary>
        /// Converts the byte layout of the logbook to readable strings.
        /// </summary>
        /// <param name="receivedBytes">The reyeived logbook</param>
        /// <returns>List of ArrayLists with the formatted log data</returns>
        public List<ArrayList> ParseLogBook(byte[] receivedBytes, BaseCommandObject outCommand)
        {
            int startPosition = 0;
            int endPosition = 0;

            //Extract all certrain LogBook Entries
            List<byte[]> logEntries = new List<byte[]>();
            // Frames are found only by the byte values 0x02 and 0x03. startPosition moves on every
            // 0x02, and a frame is taken when the current byte is an 0x03 that comes after it.
            for (int i = 0; i < receivedBytes.Length; i++) 
            {
                if (receivedBytes[i] == 2)
                    startPosition = i;
                if (receivedBytes[i] == 3)
                    endPosition = i;

                if (startPosition >= 0 && endPosition > startPosition && endPosition == i)
                {
                    // The copy keeps both delimiters. With 0x02 at index 4 and 0x03 at index 9,
                    // length is 5 and the six bytes at indexes 4 to 9 are copied.
                    int length = endPosition - startPosition;
                    byte[] tempvalue = new byte[length + 1];
                    Buffer.BlockCopy(receivedBytes, startPosition, tempvalue, 0, length + 1);
                    logEntries.Add(tempvalue);
                }
            }

            //Parse the extracted bytes
            List<ArrayList> resultEntries = new List<ArrayList>();
            var ic2interpreter = new Icg2Interpreter();

            foreach (byte[] entry in logEntries)
            {
                // A null result drops the frame. Any other result is split on '|' into one
                // ArrayList per frame.
                string res = ic2interpreter.InterpreteTelegram(entry, outCommand);
                if (res != null)
                {
                    ArrayList resultEntry = new ArrayList(res.Split(new char[] { '|' }));
                    resultEntries.Add(resultEntry);
                }
            }

            return resultEntries;
        }

        /// <summary>
        /// Extracts important value and generates a list with the interpreted logData
        /// </summary>
        public List<IcG2LogEntry> GetEntriesFromDevice(List<string[]> deviceLogEntries)
        {
            var resultEntrys = new List<IcG2LogEntry>();
            foreach (var entrys in deviceLogEntries)
            {
                if (entrys.Any() == true && entrys.Length == 8)
                {
                    IcG2LogEntry entry = this.CreateLogEntry(entrys);
                    // Duplicates are judged by List.Contains, which uses IcG2LogEntry.Equals, so
                    // whether equal rows collapse depends on that type.
                    if (entry != null && !resultEntrys.Contains(entry))
                    {
                        resultEntrys.Add(entry);
                    }
                }
            }

            if (resultEntrys.Count > 0)
            {
                // Entries are returned newest first.
                resultEntrys = resultEntrys.OrderByDescending(x => x.LogDateTime).ToList();
            }

            return resultEntrys;
        }

        private IcG2LogEntry CreateLogEntry(string[] entries)
        {
            try
            {
                if (entries.Any() && entries.Length == 8)
                {
                    IcG2LogEntry result = null;
                    DateTime dTime;

                    // Date and time are joined with a space and parsed as the German device writes them.
                    if(DateTime.TryParse((entries[0] + " " + entries[1]), CultureInfo.GetCultureInfo("de-DE"), DateTimeStyles.None, out dTime))
                    {
                        result = new IcG2LogEntry();
                        result.LogDateTime = dTime;

                        // Fields 2 to 7 are treated as the six code fields. The German culture
                        // above applies only to the date.
                        string[] temp = entries.GetSubArray(2, 6);
                        int tempInt = 0;
                        // Where writes tempInt and Select reads it straight away for the same
                        // element, because LINQ passes each element through both steps before
                        // taking the next. Non-numeric fields are dropped, so "12,3,x,0,0,0"
                        // yields only five numbers.
                        int[] addData = temp.Where(s => int.TryParse(s, out tempInt)).Select(s => tempInt).ToArray();
                        // With fewer than six numbers the entry keeps its date, but its codes stay
                        // at their defaults. With "12,3,0,0,1,4", ErrorCode is 12, DetailCode is 3
                        // and AdvancedDetail holds the last four.
                        if(addData.Length == 6)
                        {
                            result.ErrorCode = addData[0];
                            result.DetailCode = addData[1];
                            result.AdvancedDetail = addData.GetSubArray(2, 4);
                        }
                    }

                    return result;
                }
                return null;
            }

            catch (Exception e)
            {
                // Any failure is rethrown as a plain Exception whose German message is built from
                // the caught exception's "reason" data entry.
                throw new Exception("Logbucheintrag konnte nicht erstellt werden: " + e.Data["reason"].ToString());
            }
        }
        /// <summary>
        /// Joins fields 2 and 3 and removes their spaces, so "10" and "21 " give 1021, which is
        /// then cast to the LogBook enum and read through GetEnumMember.
        /// </summary>
        private string GenerateErrorText(string[] entries)
        {
            try
            {
                string temp = entries[2] + entries[3];
                if (!String.IsNullOrEmpty(temp))
                {
                    temp = temp.Replace(" ", ""); //Warnung [1021 ] HLP
                }

                string errorText = null;
                int errorCode = 0;
                if (int.TryParse(temp, out errorCode))
                {
                    errorText = ((LogBook)errorCode).GetEnumMember();
                }
                else
                {
                    throw new Exception("Der Fehlercode konnte nicht gelesen werden.");
                }

                return errorText;
            }
            catch (Exception e)
            {
                // Tags the exception with the "reason" entry that the message in CreateLogEntry
                // reads.
                e.Data["reason"] = "Der Fehlercode konnte nicht interpretiert werden.";
                throw e;
            }
        }
    }
}
