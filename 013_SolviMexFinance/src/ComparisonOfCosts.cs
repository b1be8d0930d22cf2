using System;

namespace SolviMex.Finance;

/// <summary>
///     The comparison of costs is used to select the most economical locomotive depot (assuming that the depots have
///     identical performances) or as in the present example demonstrates the most economical car type according to an
///     annual recurring costs view.
/// </summary>
/// <example>
///     The example is based on business economics example of section 16.4.5.6:
///     <para>
///         Which car type, which is on the market, is most economic for a coal transport if the forwarding company pays a
///         rental of EUR 1.8/car km?
///     </para>
///     <para>
///         Using the calculating formula for the comparison of costs (Para. 16.4.5.6.1), the total costs of both car types
///         are compared with the revenue and for each type of car the cost minimum is calculated.
///     </para>
/// </example>
public class ComparisonOfCosts : IDisposable
{
    private bool disposed;
    /// <summary>
    ///     To calculate the proportional costs
    /// </summary>
    /// <param name="variableCosts"> The variable costs. </param>
    /// <param name="efficiency"> The efficiency. </param>
    public decimal CalculateProportionalCosts(decimal[] variableCosts, double efficiency)
    {
        // Sums the variable costs and divides the total by efficiency, e.g. costs { 300, 150 } at
        // efficiency 3 give 150. An empty array returns 0 without dividing. A null array throws on
        // Length.
        var comparisonOfCosts = 0.0m;
        if (variableCosts.Length != 0)
        {
            decimal variableCost = 0.0m;
            foreach (var t in variableCosts)
            {
                variableCost += t;
            }

            // A zero efficiency makes the decimal division throw DivideByZeroException. NaN or
            // infinity fail the cast to decimal with OverflowException.
            comparisonOfCosts = variableCost / (decimal)efficiency;
        }

        return comparisonOfCosts;
    }

    /// <summary>
    /// To calculate the comparison of cost method.
    /// </summary>
    /// <param name="fixedCost"> The fixed cost. </param>
    /// <param name="investment"> The imvestment. </param>
    /// <param name="efficiency"> The efficiency. </param>
    /// <param name="interestRate"> The interest rate. </param>
    /// <param name="variableCosts"> The variable costs. </param>
    /// <param name="economicLife"> The economic life. </param>
    /// <param name="liquidationProceeds"> The liquidation proceeds. Default is set to 0.0m. </param>
    /// <exception cref="ArgumentOutOfRangeException"> Exception is thrown, if economicLife is less than or equal to 0. </exception>
    public decimal CalculateComparativeCostMethod(decimal fixedCost, decimal investment, double efficiency, double interestRate, decimal[] variableCosts, double economicLife, decimal liquidationProceeds = 0.0m)
    {
        // Only economicLife is checked here; the rate, efficiency and cost values are passed on as
        // given.
        if (economicLife <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }

        var interestRates = FinanceFunctions.CalculateInterestRate(investment, interestRate, liquidationProceeds);
        var writeOff = FinanceFunctions.CalculateWriteOff(investment, economicLife, liquidationProceeds);
        var proportionalCosts = CalculateProportionalCosts(variableCosts, efficiency);
        // Multiplying by efficiency undoes the division in CalculateProportionalCosts, so this
        // term is the plain sum of the variable costs up to decimal rounding. The same sum is
        // built again in the overload of CalculateAccountingRateOfReturn, so change both together.
        return fixedCost + (proportionalCosts * (decimal)efficiency) + writeOff + interestRates;
    }

    /// <summary>
    /// Calculates the Comparison of costs method.
    /// </summary>
    /// <param name="fixCostOne"> The fixed cost of type one method. </param>
    /// <param name="variableCostOne"> The variable cost of type one method. </param>
    /// <param name="fixCostTwo"> The fixed cost of type two method. </param>
    /// <param name="variableCostTwo"> The variable cost of type two method. </param>
    public double CompareComparisonOfCosts(decimal fixCostOne, decimal variableCostOne, decimal fixCostTwo, decimal variableCostTwo)
    {
        // Break-even quantity where both cost lines meet: fix1 + v1 x = fix2 + v2 x. Fixed costs
        // 1000 and 1600 with variable costs 5 and 2 give 600 / 3 = 200. Equal variable costs throw
        // DivideByZeroException.
        return (double)((fixCostTwo - fixCostOne) / (variableCostOne - variableCostTwo));
    }

    /// <summary>
    /// Calculates the accounting rate of return.
    /// </summary>
    /// <param name="comparisonOfCost"> The comparison of cost. </param>
    /// <param name="piecePrice"> The transport revenues for one transported unit. </param>
    /// <param name="efficiency"> The efficiency of the vehicle. </param>
    public decimal CalculateAccountingRateOfReturn(decimal comparisonOfCost, decimal piecePrice, double efficiency)
    {
        // Revenue is piece price times efficiency; a negative result means the costs exceed the
        // revenue. At 1.8 per unit and efficiency 2125 the revenue is 3825.
        return (piecePrice * (decimal)efficiency) - comparisonOfCost;
    }

    /// <summary>
    /// Calculate the accounting rate of return by direct parameters. This overload is a combination of the other overloaded methods.
    /// </summary>
    /// <param name="fixedCost"> The fixed cost of type one method. </param>
    /// <param name="imvestment"> The imvestment. </param>
    /// <param name="efficiency"> The efficiency. </param>
    /// <param name="interestRate"> The interest rate. </param>
    /// <param name="variableCosts"> The variable cost of type one method. </param>
    /// <param name="economicLife"> The economic life. </param>
    /// <param name="piecePrice"> The transport revenues for one transported unit. </param>
    /// <param name="liquidationProceeds"> The liquidation proceeds. </param>
    /// <exception cref="ArgumentOutOfRangeException"> Exception is thrown, if economicLife is less than or equal to 0. </exception>
    public decimal CalculateAccountingRateOfReturn(decimal fixedCost, decimal imvestment, double efficiency, double interestRate, decimal[] variableCosts, double economicLife, decimal piecePrice, decimal liquidationProceeds = 0.0m)
    {
        if (economicLife <= 0)
        {
            throw new ArgumentOutOfRangeException();
        }

        var comparisonOfCost = 0.0m;

        var interestRates = FinanceFunctions.CalculateInterestRate(imvestment, interestRate, liquidationProceeds);
        var writeOff = FinanceFunctions.CalculateWriteOff(imvestment, economicLife, liquidationProceeds);
        var proportionalCosts = CalculateProportionalCosts(variableCosts, efficiency);
        comparisonOfCost = fixedCost + (proportionalCosts * (decimal)efficiency) + writeOff + interestRates;

        // Passing three arguments selects the other overload, which subtracts the costs from the
        // revenue.
        comparisonOfCost = CalculateAccountingRateOfReturn(comparisonOfCost, piecePrice, efficiency);
        return comparisonOfCost;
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
        // No resources are held; the flag only makes repeated calls return early.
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
    ~ComparisonOfCosts()
    {
        // Do not re-create Dispose clean-up code here.
        // Calling Dispose(false) is optimal in terms of
        // readability and maintainability.
        this.Dispose(false);
    }
}
