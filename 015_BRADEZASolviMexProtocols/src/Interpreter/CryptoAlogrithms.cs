namespace BRADEZA.SolviMex.Protocols.Interpreter
{
    /// <summary>
    ///     Verfügbare Chiffrierungsalgorithmen.
    /// </summary>
    public enum CryptoAlogrithms
    {
        /// <summary>
        ///     Aes-Rijndael
        /// </summary>
        AesRijndel,

        /// <summary>
        ///     Aes-Verfahren der NIST FIPS 197
        /// </summary>
        AesFips197,

        /// <summary>
        ///     Aes im Electronic-Code-Book-Verfahren
        /// </summary>
        AesElectronicCodeBookMode
    }
}
