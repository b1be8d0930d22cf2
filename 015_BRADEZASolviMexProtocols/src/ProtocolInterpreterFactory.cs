using System;
using System.Collections.Generic;
using BRADEZA.SolviMex.Protocols.StxEtx;
using BRADEZA.SolviMex.Protocols.IC_G2.Interpreter;
using BRADEZA.SolviMex.Protocols.Interpreter;

namespace BRADEZA.SolviMex.Protocols;

/// <summary>
/// ProtocolInterpreterFactory class to build interpreter factory
/// </summary>
public class ProtocolInterpreterFactory : InterpreterFactory
{
    /// <summary>
    /// Constructor of ProtocolInterpreterFactory class to build interpreter factory
    /// </summary>
    public ProtocolInterpreterFactory()
        : base()
    {
    }

    /// <summary>
    /// Overwriting of GetInterpreter function to build specified interpreter instance
    /// </summary>
    /// <param name="data">submitted data buffer</param>
    /// <returns>Interpreter which fulfil given set or null</returns>
    public override IInterpreter? GetInterpreter(byte[] data)
    {
        // A single-byte reply is treated as an acknowledgement: 0xE5 selects M-Bus and 0x06
        // selects the WZ STX/ETX interpreter, without validation.
        if(data.Length == 1)
        {
            if (data[0] == 0xE5)
            {
                return new MBusInterpreter();
            }
            else if (data[0] == 0x06)
            {
                return new WzStxEtxInterpreter();
            }
        }

        var protocols = new List<IInterpreter>();

        try
        {
            // Order matters, because the first interpreter whose Validate accepts the data is
            // returned. Moving an entry changes which protocol wins when several would accept the
            // same data. The plain STX/ETX check (an STX anywhere, ETX last) accepts the most, so
            // it comes last.
            protocols.Add(new WzStxEtxInterpreter());
            protocols.Add(new Icg2Interpreter());
            protocols.Add(new BradezaMLogXInterpreter());
            protocols.Add(new WirelessMBusInterpreter());
            protocols.Add(new MBusInterpreter());
            protocols.Add(new StxEtxInterpreter());

            for (int index = 0; index < protocols.Count; index++)
            {
                if (protocols[index].Validate(data))
                {
                    var interpreter = protocols[index];
                    protocols.RemoveAt(index);
                    return interpreter;
                }
            }

            return default;
        }
        catch (System.Exception)
        {
            // An exception thrown by any Validate call yields null, and no later interpreter is
            // tried.
            return default;
        }
        finally
        {
            foreach (var protocol in protocols)
                protocol.Dispose();

            protocols.Clear();
        }
    }

    /// <summary>
    /// Build the STX/ETX interpreter matching the checksum of the given data
    /// </summary>
    /// <param name="data">submitted data buffer</param>
    /// <returns>WZ STX/ETX interpreter if the checksum fits, otherwise plain STX/ETX interpreter</returns>
    private IInterpreter GetStxEtxInterpreter(byte[] data)
    {
        // Needs more than 6 bytes. The sum of all bytes except the last two, modulo 256, must
        // equal the second-to-last byte.
        if (data.Length > 6 && data[data.Length - 2] == (byte) LibraryFunctions.CalculateChecksum(data, 0))
        {
            return new WzStxEtxInterpreter();
        }

        return new StxEtxInterpreter();
    }
}
