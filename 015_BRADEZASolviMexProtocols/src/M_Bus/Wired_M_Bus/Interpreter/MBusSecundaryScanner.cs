/*
 * Steps through a search over 8-digit M-Bus secondary addresses, held as BCD nibbles in four
 * bytes, one state per call. Start sets the mode and the first digit to fix. Each ExecuteNextState
 * call then either sets the undecided digits to 0xF, checks the response, fixes one more digit or
 * counts the current digit up. Fast scan fixes digits from index 7 down to 0 and masks the lower
 * indexes, while the other mode goes from 0 up and masks the higher ones. A carry past the last
 * digit calls Stop, after which ExecuteNextState returns true.
 */
using BRADEZA.SolviMex.Extensions;
using BRADEZA.SolviMex.Protocols.Interpreter;

using System;
using System.Threading;


namespace BRADEZA.SolviMex.Protocols.M_Bus.Wired_M_Bus.Interpreter
{
    public class MBusSecundaryScanner
    {
        /// <summary>
        /// Aktueller schreib/lesekopf Position
        /// </summary>
        private int position = 0;
        /// <summary>
        /// Aktueller Scan Status
        /// </summary>
        private SecScanStateEnum state = SecScanStateEnum.COMPLETE;
        /// <summary>
        /// Decide how to do the scan of the 8 digit
        /// </summary>
        private bool fastScan = true;
        /// <summary>
        /// Baudrate zu beginn des scannens
        /// </summary>
        private int baudRate = 0;
        /// <summary>
        /// Maximale Wartezeit auf eine Antwort eines Steuergeräts.
        /// </summary>
        private int timeOut = 0;
        /// <summary>
        /// secunär adresse im BCD-Format
        /// </summary>
        private byte[] secAddressBcd;

        /// <summary>
        /// Counts responses judged valid during the scan and is reset only in the constructor.
        /// </summary>
        private int found;
        public MBusSecundaryScanner()
        {
            state = SecScanStateEnum.COMPLETE;
            position = 0;
            fastScan = true;
            baudRate = 0;
            found = 0;
            progress = 0;
            // A new byte array is all zero, so the digit at the starting position begins at 0.
            secAddressBcd = new byte[4];
            secAddressBcd.ForEach(x => x = 0);
        }


        /// <summary>
        /// Starte den 8 stelligen M-Bus Sekundäradresse scan.
        /// Hinweis: Diese Methode startet den Scan nicht von alleine.
        /// </summary>
        private void Start(int baudRate, bool fastScan = true, int timeOut = 1000)
        {
            this.fastScan = fastScan;
            this.baudRate = baudRate;
            this.timeOut = timeOut;
            // Fast scan fixes digit 7 first and the other mode fixes digit 0 first.
            // MASK_ADDRESS_DIGITS is the entry state for the next ExecuteNextState call.
            if (fastScan)
                position = 7;
            else
                position = 0;
            state = SecScanStateEnum.MASK_ADDRESS_DIGITS;
        }

        private void Stop()
        {
            switch (state)
            {
                case SecScanStateEnum.MASK_ADDRESS_DIGITS:
                    break;
                case SecScanStateEnum.SELECT_SLAVE:
                    break;
                case SecScanStateEnum.SND_REQ_UD2:
                    break;
                case SecScanStateEnum.INC_CURRENT_POS:
                    break;
                case SecScanStateEnum.INC_CURRENT_VALUE:
                    break;
                case SecScanStateEnum.COMPLETE:
                    break;
                default:
                    break;
            }
            // Whatever the current state, the scanner ends in COMPLETE, so the next
            // ExecuteNextState call returns true.
            state = SecScanStateEnum.COMPLETE;
        }

        /// <summary>
        /// Führe Schritte des sekundäradressen scans aus.
        /// </summary>
        /// <param name="data">von der Schnittstelle empfangene Daten</param>
        /// <returns></returns>
        private bool ExecuteNextState(byte[] data)
        {
            // Exceptions from any step are swallowed and give false, the same result as a step
            // that did not finish the scan.
            try
            {
                switch (state)
                {
                    case SecScanStateEnum.MASK_ADDRESS_DIGITS:
                        // Undecided digits become 0xF: those below the current position in fast
                        // scan, those above it otherwise. E.g. fast scan at position 5 masks
                        // indexes 4 down to 0 and leaves 5 to 7 concrete.
                        if (fastScan)
                        {
                            for (int i = position - 1; i >= 0; i--)
                                SetBcdAddess(i, 0xF);
                        }
                        else
                        {
                            for (int i = position + 1; i < 8; i++)
                                SetBcdAddess(i, 0xF);
                        }
                        state = SecScanStateEnum.SELECT_SLAVE;
                        break;
                    case SecScanStateEnum.SELECT_SLAVE:
                        state = SecScanStateEnum.SND_REQ_UD2;
                        // The recursion runs the SND_REQ_UD2 step within the same call, so
                        // ReportProgress runs in the nested call and again here.
                        ExecuteNextState(data);
                        break;
                    case SecScanStateEnum.SND_REQ_UD2:
                        {
                            byte[] response = new byte[0];

                            // The factory picks an interpreter from the response bytes, and
                            // anything other than an MBusInterpreter is treated like an invalid
                            // answer.
                            IInterpreter interpreter = new ProtocolInterpreterFactory().GetInterpreter(response);

                            if ((interpreter is MBusInterpreter) == false)
                            {
                                state = SecScanStateEnum.INC_CURRENT_POS;
                            }
                            else
                            {
                                // A valid telegram counts the current digit up. An invalid one
                                // moves on to fix one more digit.
                                if (interpreter.InterpreteData(response).State == TelegramState.Valid)
                                {
                                    found++;
                                    interpreter.Dispose();
                                    state = SecScanStateEnum.INC_CURRENT_VALUE;
                                }
                                else
                                {
                                    state = SecScanStateEnum.INC_CURRENT_POS;
                                }
                            }

                            break;
                        }
                    case SecScanStateEnum.INC_CURRENT_POS:
                        // Moves one digit further in the scan direction, sets it to 0 and masks
                        // again. Once the last digit in that direction is fixed, it counts the
                        // current digit up instead.
                        if ((fastScan) && (position > 0))
                        {
                            position--;
                            SetBcdAddess(position, 0);
                            state = SecScanStateEnum.MASK_ADDRESS_DIGITS;
                        }
                        else if ((fastScan == false) && (position < 7))
                        {
                            position++;
                            SetBcdAddess(position, 0);
                            state = SecScanStateEnum.MASK_ADDRESS_DIGITS;
                        }
                        else
                            state = SecScanStateEnum.INC_CURRENT_VALUE;

                        Thread.Sleep(10);
                        break;

                    case SecScanStateEnum.INC_CURRENT_VALUE:
                        {
                            // Digits run from 0 to 9. Reaching 10 carries back one position toward
                            // the starting digit, and the digit just left keeps 9 until the next
                            // masking overwrites it with 0xF. E.g. in fast scan, 9 at position 6
                            // moves to position 7 and counts that digit up, while 9 at position 7
                            // ends the scan.
                            byte bcd = GetBcdAdress(position);
                            bcd++;
                            if (bcd < 10)
                            {
                                SetBcdAddess(position, bcd);
                                state = SecScanStateEnum.MASK_ADDRESS_DIGITS;
                            }
                            else
                            {
                                if ((fastScan) && (position < 7))
                                {
                                    position++;
                                    state = SecScanStateEnum.INC_CURRENT_VALUE;
                                }
                                else if ((fastScan == false) && (position > 0))
                                {
                                    position--;
                                    state = SecScanStateEnum.INC_CURRENT_VALUE;
                                }
                                else
                                    Stop();
                            }

                            Thread.Sleep(10);

                            break;
                        }
                    case SecScanStateEnum.COMPLETE:
                        {
                            return true;
                        }

                }

                // Reached after every state except COMPLETE, which returns first.
                ReportProgress();
            }
            catch
            { }
            return false;
        }

        /// <summary>
        /// Gibt den Inhalt Index einer BCD umgewandelten Adresse zurück
        /// </summary>
        /// <param name="index">index 0 ... 8</param>
        /// <returns></returns>
        private byte GetBcdAdress(int index)
        {
            // Each byte holds two digits: even indexes are the high nibble and odd ones the low
            // nibble, e.g. index 3 is the low nibble of byte 1. With four bytes, usable indexes
            // are 0 to 7.
            int intIndex = index / 2;
            if ((index % 2) == 0)
                return (byte)(secAddressBcd[intIndex] >> 4);
            return (byte)(secAddressBcd[intIndex] & 0xF);
        }

        /// <summary>
        /// Setzt den Inhalt Index einer BCD umgewandelten Adresse zurück
        /// </summary>
        /// <param name="index">index 0 ... 8</param>
        /// <param name="value">Wert 0 ... 15</param>
        /// <returns></returns>
        private void SetBcdAddess(int index, byte value)
        {
            int intIndex = index / 2;
            // Only the low 4 bits of value are kept, and the other nibble is preserved. E.g.
            // setting index 2 to 0xF in a byte holding 0x12 gives 0xF2.
            value &= 0xF;
            if ((index % 2) == 0)
            {
                secAddressBcd[intIndex] &= 0xF;
                secAddressBcd[intIndex] |= (byte)(value << 4);
            }
            else
            {
                secAddressBcd[intIndex] &= 0xF0;
                secAddressBcd[intIndex] |= value;
            }
        }

        private int progress;
        private void ReportProgress()
        {
            // Reads the digits as one decimal number, from index 7 down in fast scan and from 0 up
            // otherwise, counting masked digits as 0, then scales by 99999999 to a percentage.
            // E.g. fast scan with digit 7 = 5 and the rest masked gives 50000000, so progress is
            // 50.
            int secundary = 0;
            int i = 0;
            if (fastScan)
                i = 7;
            while (((fastScan) && (i >= 0)) || ((fastScan == false) && (i < 8)))
            {
                secundary *= 10;
                byte val = GetBcdAdress(i);
                if (val == 0xF)
                    val = 0;
                secundary += val;
                if (fastScan)
                    i--;
                else
                    i++;
            }

            progress = (int)(secundary * 100d / 99999999);
        }
    }
}
