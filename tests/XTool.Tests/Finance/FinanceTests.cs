using SolviMex.Finance;
using System.Linq;
using Xunit;

namespace XTool.Tests.Finance
{
    public class FinanceTests
    {
        [Fact]
        public void CostComparisonAndPaybackFollowTheirFormulas()
        {
            using var costs = new ComparisonOfCosts();
            Assert.Equal(2750m, costs.CalculateComparativeCostMethod(1000, 10000, 2, 5, new decimal[] { 300, 150 }, 8, 2000));

            using var payback = new PaybackPeriodRule();
            Assert.Equal(2d, payback.CalculatePayOff(10000, 30000, 20000, 100000));
        }

        [Fact]
        public void PresentValuesAccumulateToTheFirstPositiveYear()
        {
            using var method = new PresentValueMethod();
            Assert.Equal(857.34m, method.CalculatePresentValue(1000, 8, 2));
            Assert.Equal(576.19m, method.CalculateAnnuity(1000, 10, 2));

            foreach (var (year, surplus) in new[] { (0, -1000m), (1, 600m), (2, 500m), (3, 400m) })
            {
                method.PresentValues.Add(new PresentValues { Year = year, Surplus = surplus, PresentValue = method.CalculatePresentValue(surplus, 10, year) });
            }
            method.CalculateDifference();

            Assert.Equal(new[] { -1000m, -454.55m, -41.33m, 259.20m }, method.PresentValues.Select(p => p.CapitalisedValue));
            Assert.Equal(3, method.FirstPositiveYear());
            // Proceeds of 200 at the end of year 3: 259.20 + 200 / 1.1^3 = 409.47.
            Assert.Equal(409.47m, method.CalculateInvestmentsCapitalisedValue(10, 1000, 200));
        }

        [Fact]
        public void FirstPositiveYearIsTheEarliestYearNotTheSmallestValue()
        {
            using var method = new PresentValueMethod();
            method.PresentValues.Add(new PresentValues { Year = 1, CapitalisedValue = 50 });
            method.PresentValues.Add(new PresentValues { Year = 2, CapitalisedValue = -10 });
            method.PresentValues.Add(new PresentValues { Year = 3, CapitalisedValue = 20 });

            Assert.Equal(1, method.FirstPositiveYear());
        }
    }
}
