using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SolviMex.Finance;

/// <summary>
///     The present value method takes into account the difference between the invest and the sum of surpluses at the point
///     in time when and investment decision is to be made.
/// </summary>
public class PresentValueMethod : IDisposable
{
    private ICollection<PresentValues> presentValues = new Collection<PresentValues>();
    private bool disposed;
    /// <summary>
    /// Gets the result of calculating the present value.
    /// </summary>
    /// <value>
    /// The present values.
    /// </value>
    public ICollection<PresentValues> PresentValues => this.presentValues;

    private double CalculatePresentValueFactor(double investmentRate)
    {
        // Turns a percentage into a growth factor: 8 becomes 1.08.
        return 1 + (investmentRate / 100);
    }

    /// <summary>
    /// Calculates the surplus, by substract annual earnings with the annual expenditure.
    /// </summary>
    /// <param name="annualEarnings"> The annual earnings. </param>
    /// <param name="annualExpenditure"> The annual expenditure. </param>
    public decimal CalculateSurplus(decimal annualEarnings, decimal annualExpenditure)
    {
        // Rounds to cents with the default banker's rounding, so 2.345 becomes 2.34.
        return System.Math.Round(annualEarnings - annualExpenditure, 2);
    }

    /// <summary>
    /// Calculates the present value.
    /// </summary>
    /// <param name="surplus"> The surplus. </param>
    /// <param name="investmentRate"> The investment rate. </param>
    /// <param name="year"> The year. </param>
    public decimal CalculatePresentValue(decimal surplus, double investmentRate, int year)
    {
        var presetValue = 0.0m;
        var factor = this.CalculatePresentValueFactor(investmentRate);

        // Year 0 is the decision date, so the surplus comes back undiscounted and unrounded.
        if (year == 0)
        {
            return surplus;
        }

        // The power is taken in double and cast to decimal: 1000 at 8 % in year 2 is 1000 / 1.1664
        // = 857.34.
        presetValue = (surplus / (decimal)Math.Pow((double)factor, year));
        return Math.Round(presetValue, 2);
    }

    /// <summary>
    /// Calculate the first positive year. If no year was calculated, the return value is null.
    /// </summary>
    public int? FirstPositiveYear()
    {
        // Orders by Year; IsPositive reads CapitalisedValue, so CalculateDifference must have run first.
        var values = this.PresentValues.OrderBy(d => d.Year).ToList();
        for (int i = 0; i < values.Count; i++)
        {
            if (values.ElementAt(i).IsPositive)
            {
                return values.ElementAt(i).Year;
            }
        }

        return null;
    }

    /// <summary>
    /// To calculate the investment capitalised value.
    /// </summary>
    /// <param name="interestRate"> The interest rate. </param>
    /// <param name="investment"> The investment. </param>
    /// <param name="liquidationProceeds"> The liquidation proceeds. Default is set to 0.0m. </param>
    public decimal CalculateInvestmentsCapitalisedValue(double interestRate, decimal investment, decimal liquidationProceeds = 0.0m)
    {
        decimal result = 0.0m;
        var presentValueFactor = this.CalculatePresentValueFactor(interestRate);
        // Index 0 is skipped and the investment is subtracted after the loop. Each term is
        // discounted by the entry's Year, not by its index. With fewer than two entries the result
        // is the liquidation proceeds minus investment. Liquidation proceeds come at the end of the
        // last year and are discounted like its surplus.
        for (var i = 1; i < this.PresentValues.Count; i++)
        {
            result += this.PresentValues.ElementAt(i).Surplus * (1m / (decimal)Math.Pow((double)presentValueFactor, this.PresentValues.ElementAt(i).Year));
        }

        result -= investment;
        result += liquidationProceeds * (1m / (decimal)Math.Pow((double)presentValueFactor, this.PresentValues.Select(p => p.Year).DefaultIfEmpty().Max()));

        return Math.Round(result, 2);
    }

    /// <summary>
    /// To calculate the difference between the present value amount and the capitalised value.
    /// </summary>
    public void CalculateDifference()
    {
        // Running sum in collection order, so entries must be stored by ascending year. Entry 0
        // starts from its Surplus and later entries add their PresentValue: -1000, 600 and 500
        // give -1000, -400 and 100.
        for (int i = 0; i < this.PresentValues.Count; i++)
        {
            if (i == 0)
            {
                this.PresentValues.ElementAt(i).CapitalisedValue = Math.Round(this.PresentValues.ElementAt(i).Surplus, 2);
            }
            else
            {
                this.PresentValues.ElementAt(i).CapitalisedValue = Math.Round(this.PresentValues.ElementAt(i - 1).CapitalisedValue + this.PresentValues.ElementAt(i).PresentValue, 2);
            }
        }
    }

    /// <summary>
    /// To calculate the annuity.
    /// </summary>
    /// <param name="capitalizedValue"> The capitalized value. </param>
    /// <param name="investmentRate"> The investment rate. </param>
    /// <param name="years"> The years. </param>
    public decimal CalculateAnnuity(decimal capitalizedValue, double investmentRate, int years)
    {
        var presentValueFactor = this.CalculatePresentValueFactor(investmentRate);
        // Capital recovery factor q^n * i / (q^n - 1): at 10 % over 2 years it is 1.21 * 0.1 /
        // 0.21 ≈ 0.5762, so 1000 yields 576.19. Zero years or a zero rate produce infinity or NaN,
        // and the cast to decimal then throws OverflowException.
        decimal factor = (decimal)((Math.Pow(presentValueFactor, years) * (investmentRate / 100)) / (Math.Pow(presentValueFactor, years) - 1));

        return System.Math.Round(capitalizedValue * factor, 2);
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
        // If disposing equals true, dispose all managed and unmanaged resources.
        if (disposing == true)
        {
            // After disposal PresentValues returns null. A collection obtained earlier from the
            // property keeps its entries.
            this.presentValues = new Collection<PresentValues>();
            this.PresentValues.Clear();
            this.presentValues = null;
        }
        // Note disposing has been done.
        this.disposed = true;
    }
    /// <summary>
    /// Frees resources.
    /// </summary>
    ~PresentValueMethod()
    {
        // Do not re-create Dispose clean-up code here.
        // Calling Dispose(false) is optimal in terms of
        // readability and maintainability.
        this.Dispose(false);
    }
}
