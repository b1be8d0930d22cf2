using System;

namespace SolviMex.Finance
{
    /// <summary>
    /// Static helpers for plant investment appraisal; all money values are decimal, while rates,
    /// lifetimes and efficiency arrive as double and are cast.
    /// </summary>
    public static class FinanceFunctions
    {
        /// <summary>
        /// Der Zinssatz gibt im Rahmen der Investitionsrechnung wieder um wieviel Prozent der gebundene Kapitalbestand innerhalb einer
        /// Zeitperiode durchschnittlich zugenommen hat
        /// </summary>
        /// <param name="investment">Die Anschaffungskosten</param>
        /// <param name="rate">Der Zinssatz als Dezimalzahl</param>
        /// <param name="liquidationProceeds">(Optional) Der Liquiiationserlös; Standard: 0</param>
        /// <returns>2 Nachkommastellen</returns>
        public static decimal CalculateInterestRate(decimal investment, double rate, decimal liquidationProceeds = 0)
        {
            // Interest on average tied-up capital: half of (investment plus proceeds) times rate,
            // where rate is a percentage, not a fraction. Example: 10000 invested, 2000 proceeds,
            // rate 5 gives 6000 * 5 / 100 = 300. No rounding is applied.
            return ((investment + liquidationProceeds) / 2) * (decimal)rate / 100;

        } // end CalculateInterestRate

        /// <summary>
        /// Die Abschreibung ist ein Mittel zum indirekten Ausweis des täglichen Wertverfalls eines unbeweglichen Anlagegutes.
        /// </summary>
        /// <param name="investment">Die Anschaffungskosten</param>
        /// <param name="economicLife">Die Nutzungsdauer in Jahren</param>
        /// <param name="liquidationProceeds">(Optional) Der Liquiiationserlös; Standard: 0</param>
        /// <returns>2 Nachkommastellen</returns>
        public static decimal CalculateWriteOff(decimal investment, double economicLife, decimal liquidationProceeds = 0)
        {
            // Straight-line yearly depreciation; an economicLife of zero throws
            // DivideByZeroException. Example: (10000 - 2000) / 8 = 1000.
            return ((investment - liquidationProceeds)) / (decimal)economicLife;
        } // end CalculateWriteOff

        /// <summary>
        /// Berechne Verbrauchskosten in MWh
        /// Durchschnittliche Verbrauchskosten nach VDI-Definition = Summe der gewichteten Durchschnittskosten aller eingesetzten Energien
        /// durch die Anlagenleistung
        /// </summary>
        /// <param name="variableCosts">Variable Kosten (Kosten für alle Energieträger addiert)</param>
        /// <param name="efficiency">Effizienz der Anlage über den gesamten Mittelungszeitraum</param>
        public static decimal CalculateProportionalCosts(decimal[] variableCosts, double efficiency)
        {
            decimal proportionalCosts = 0.0M;

            // An empty array returns 0 without dividing, so efficiency is not checked in that
            // case.
            if (variableCosts.Length != 0)
            {
                decimal variableCostsSum = 0.0M;

                for (int i = 0; i < variableCosts.Length; i++)
                {
                    variableCostsSum += variableCosts[i];
                }

                // Efficiency must be non-zero; values below 1 raise cost per output unit, e.g. 90
                // / 0.9 = 100.
                proportionalCosts = variableCostsSum / (decimal)efficiency;
            }

            return proportionalCosts;
        } // end CalculateProportionalCosts
    } // end class FinanceFunctions

    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Berechne Jahre von Timespan
        /// </summary>
        /// <param name="timespan">Zeitspanne</param>
        /// <returns>Differenz in Jahren</returns>
        public static int GetYears(this TimeSpan timespan)
        {
            // Uses the mean Gregorian year length; the cast truncates, so 730 days gives 1, and
            // only whole days count.
            return (int)(timespan.Days / 365.2425);
        } // end GetYears

        /// <summary>
        /// Berechne Monate von Timespan
        /// </summary>
        /// <param name="timespan">Zeitspanne</param>
        /// <returns>Differenz in Monate</returns>
        public static int GetMonths(this TimeSpan timespan)
        {
            // Mean month is 365.2425 / 12; truncation means 60 days gives 1.
            return (int)(timespan.Days / 30.436875);
        } // end GetMonths
    }
} // end namespace SolviMex
