namespace SolviMex.Finance
{
    /// <summary>
    /// Values for one appraisal year; the properties are independent and none is derived from
    /// another here.
    /// </summary>
    public class PresentValues
    {
        /// <summary>
        /// Monetäre Werte unserer Investition (Einnahmen/Ausgaben) 
        /// </summary>
        public decimal PresentValue { get; set; } = new decimal();

        /// <summary>
        /// Monetäre Werte unserer Investition (Einnahmen/Ausgaben) (der Überschuss);
        /// Implementiert aus PresentValue
        /// </summary>
        public decimal Surplus { get; set; } = new decimal();

        /// <summary>
        /// Das Betrachtungsjahr unserer Investition
        /// </summary>
        public int Year { get; set; }

        /// <summary>
        /// Monetäre Werte unserer Investition (Einnahmen/Ausgaben) (Kapitalisierter Wert)
        /// </summary>
        public decimal CapitalisedValue { get; set; } = new decimal();

        /// <summary>
        /// Zeigt an ob die monetären Werte postiv sind
        /// </summary>
        public bool IsPositive
        {
            get
            {
                // Depends only on CapitalisedValue; zero counts as not positive, and PresentValue
                // and Surplus are ignored.
                return (CapitalisedValue > 0.0M);
            }
        } // end IsPositive

        /// <summary>
        /// Monetäre Werte unserer Investition (Einnahmen)
        /// </summary>
        public decimal Earnings { get; set; } = new decimal();

        /// <summary>
        /// Monetäre Werte unserer Investition (Ausgaben)
        /// </summary>
        public decimal Expenditure { get; set; } = new decimal();
    } // end class PresentValues
} // end namespace SolviMex
