/*
 * Holds one OBIS entry as settable text properties and a preselection flag, plus a Medium getter
 * that needs Obis to be set first.
 */
using System;
using System.Linq;

namespace BRADEZA.SolviMex.Protocols.Obis
{
    public class ObisInfo
    {
        #region Properties
        public string Obis
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string Unit
        {
            get;
            set;
        }

        public Boolean Preselected
        {
            get;
            set;
        }

        public String Medium
        {
            // Reads Obis's first character, so an empty Obis throws InvalidOperationException and
            // a null one throws ArgumentNullException; otherwise the getter returns String.Empty.
            get {
                char first = Obis.First();
                return String.Empty;
            }
        }
        #endregion
    }
}
