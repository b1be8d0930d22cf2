namespace BRADEZA.SolviMex.Protocols.Edifact_Mscons.Enummerations
{
    /// <summary>
    /// The segment tags that are read; each name equals the class of its segment.
    /// </summary>
    public enum SegmentType
    {
        None,
        UNA,
        UNB,
        UNG,
        UNH,
        UNS,
        UNT,
        UNZ,
        BGM,
        CCI,
        CNT,
        COM,
        CTA,
        CUX,
        DTM,
        FTX,
        IMD,
        LIN,
        LOC,
        MEA,
        MOA,
        NAD,
        PIA,
        PRI,
        QTY,
        RFF,
        STS
    }
}
