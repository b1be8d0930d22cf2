namespace BRADEZA.SolviMex.Protocols.Objects
{
    /// <summary>
    /// Beschreibung zum Vif.
    /// </summary>
    public class Description
    {
        /// <summary>
        /// Schlüssel aus der Dif
        /// </summary>
        public int key;
        /// <summary>
        /// Beschreibung aus der Value.Xml
        /// </summary>
        public string value;
    }
}
