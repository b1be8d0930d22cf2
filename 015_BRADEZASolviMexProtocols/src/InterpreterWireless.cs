/*
 * Flag enums for telegram kinds and wireless interpretation options; every nonzero member is its
 * own bit, so values combine, e.g. MBus | LoadProfile is 0x41, and zero means no bit is set.
 */
using System;
using BRADEZA.SolviMex.Core;
using BRADEZA.SolviMex.Extensions;

namespace BRADEZA.SolviMex.Protocols
{
    [Flags]
    public enum TelegramTyp
    {
        Unknown = 0x0,
        MBus = 0x1,
        WirelessMBus = 0x2,
        WirelessMBusMode0 = 0x4,
        WirelessMBusMode5 = 0x8,
        WirelessMBusMode6 = 0x10,
        WirelessMBusMode7 = 0x20,
        LoadProfile = 0x40,
        LoadProfileDate = 0x80,
        DataBehind = 0x100,
    }

    [Flags]
    public enum WirelessSettings
    {
        None = 0x0,
        InterpreteWMBus = 0x01,
        TryDefaultKeys = 0x02,
        AddMBusContainer = 0x04
    }
}
