/*
 * Contract for interpreters that split raw bytes into per-telegram byte arrays, validate data and
 * build an ITelegram from bytes or a string, optionally synchronized and normalized; implementers
 * are disposable.
 */
using System;
using BRADEZA.SolviMex.Core;
using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Protocols
{
    public interface IInterpreter : IDisposable
    {
        byte[][] GetTelegramData(byte[] data);

        ITelegram InterpreteData(byte[] data,
                                 bool syncronize = false,
                                 bool normalized = false);

        ITelegram InterpreteData(string path,
                                 bool syncronize = false,
                                 bool normalized = false,
                                 bool isPath = false);

        bool Validate(byte[] data);

        int GetOffset();
    }
}
