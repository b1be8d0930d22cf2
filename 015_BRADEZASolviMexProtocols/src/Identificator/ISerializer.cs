/*
 * Internal generic contract for loading, validating, saving and serializing T values, mostly
 * addressed by a path string.
 */
namespace BRADEZA.SolviMex.Protocols.Identificator
{
    internal interface ISerializer<T>
    {
        T CreateObjectFromSerializer(string path);

        T DeserializeSigned(string path);

        void Save(string path);

        void Serialize(T type);

        bool Validate(string data);
    }
}
