/*
 * Declares an empty class whose only member is a public parameterless constructor.
 */
namespace BRADEZA.SolviMex.Core.Serialisation.Cryptography
{
    public class CaesarChiffre
    {
        public CaesarChiffre() { }



    }
}
