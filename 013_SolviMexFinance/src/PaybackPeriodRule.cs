using System;

namespace SolviMex.Finance;

/// <summary>
///     The payoff is the time needed until the amount of capital, which has to be invested, has been earned back. The
///     amount of the profit is of no relevance, only the time needed until the capital has been paid back. This method is
///     of particular interest for solving market-related problems, e.g. the question of how quickly the capital,
///     which will be needed to finance a new car type, will be paid back through the capital costs that will be made
///     avoidable by withdrawing a car type.
/// </summary>
/// <example>
///     The calculation of the payback period is illustrated using an example based on data taken from section 16.4.5.6:
///     <para>
///         Economic life: 10 years. Massive car with two axles, which at a pay load of 60 t reach an efficiency of 2125 (tt)/wd.
///         Rental: 1.80 EUR/carkm. Write-off amount of the old car: 20,000 EUR.
///     </para>
/// </example>
public class PaybackPeriodRule : IDisposable
{
    private DateTime payoffDate;
    private bool disposed;

    /// <summary>
    /// Gets or sets the invest.
    /// </summary>
    /// <value>
    /// The invest.
    /// </value>
    public decimal Investment { get; set; }
    /// <summary>
    /// Gets or sets the liquidation proceeds.
    /// </summary>
    /// <value>
    /// The liquidation proceeds.
    /// </value>
    public decimal LiquidationProceeds { get; set; }
    /// <summary>
    /// Gets or sets the profit.
    /// </summary>
    /// <value>
    /// The profit.
    /// </value>
    public decimal Profit { get; set; }
    /// <summary>
    /// Gets or sets the write off amount.
    /// </summary>
    /// <value>
    /// The write off amount.
    /// </value>
    public decimal Writeoff { get; set; }
    /// <summary>
    /// Gets or sets the payoff date.
    /// </summary>
    /// <value>
    /// The payoff date.
    /// </value>
    public DateTime PayoffDate { get => payoffDate; set => payoffDate = value; }

    /// <summary>
    /// Calculates the pay off.
    /// </summary>
    /// <param name="writeoff"> The write off.</param>
    /// <param name="profit"> The profit.</param>
    /// <param name="liquidationProceeds"> The liquidation proceeds. </param>
    /// <param name="investment"> The investment.</param>
    /// <returns>
    /// The payoff time.
    /// </returns>
    public double CalculatePayOff(decimal writeoff, decimal profit, decimal liquidationProceeds, decimal investment)
    {
        var minusLiquidationProceeds = investment - liquidationProceeds;
        var diffProfitWriteOff = profit + writeoff;
        // A net investment of zero returns 0 before dividing. Profit and write-off summing to zero
        // therefore only throw DivideByZeroException when something remains to be paid back.
        if (minusLiquidationProceeds == decimal.Zero)
        {
            return 0;
        }
        // Years as a fraction: investment 100000, liquidation proceeds 20000, profit 30000 and
        // write-off 10000 give 80000 / 40000 = 2.
        return (double)(minusLiquidationProceeds / diffProfitWriteOff);
    }

    private int MonthDifference(DateTime lValue, DateTime rValue)
    {
        // Counts calendar months only and ignores the day. The result is the same for either
        // argument order: March 2021 against January 2020 gives 14.
        return Math.Abs(lValue.Month - rValue.Month + 12 * (lValue.Year - rValue.Year));
    }

    private TimeSpan GetTimeSpan(double years)
    {
        // Rounding to three places limits the resolution to a thousandth of a year, about 8.8
        // hours, before the value is split.
        var roundedYear = Math.Round(years, 3);
        // Uses 365-day years without leap days and truncates each part: 2.25 years give 821.25
        // days, so 821 days and 6 hours. Milliseconds are dropped.
        var days = (int)(roundedYear * 365.0);
        var ds = (roundedYear * 365.0) - days;
        var hours = (int)(ds * 24.0);
        var hs = (ds * 24.0) - hours;
        var min = (int)(hs * 60.0);
        var sec = (int)(((hs * 60.0) - min) * 60.0);
        var timeSpan = new TimeSpan(days, hours, min, sec);
        return timeSpan;
    }
    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or
    /// resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing">
    /// <c>true</c> to release both managed and unmanaged resources;
    /// <c>false</c> to releases only unmanaged resources.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
        if (this.disposed == true)
        {
            return;
        }

        // Note disposing has been done.
        this.disposed = true;
    }

    /// <summary>
    /// Frees resources.
    /// </summary>
    ~PaybackPeriodRule()
    {
        // Do not re-create Dispose clean-up code here.
        // Calling Dispose(false) is optimal in terms of
        // readability and maintainability.
        this.Dispose(false);
    }
}
