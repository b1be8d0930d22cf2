using BRADEZA.SolviMex.Protocols;

namespace BRADEZA.SolviMex.Core.Cryptography
{
    /// <summary>
    /// The Triple DES service under the name the devices' code uses: the protocols part's
    /// <see cref="TripleDESCrypto"/>, whose file this project compiles.
    /// </summary>
    public class TripleDESCryptoService : TripleDESCrypto
    {
    }
}
