/*
 * Checks the t-test scores against a worked case, and the t and chi-square tail probabilities
 * against known values. It also checks the list statistics over ArrayLists of doubles, which skip
 * NaN and give limits on empty lists, and the descending sort that puts NaN last.
 */
using System.Collections;
using Xunit;

namespace Zalbetia.Tests
{
	public class RfunctionsTests
	{
		[Fact]
		public void TTestGivesTwoSidedPValue()
		{
			// Group 1 {1, 3}, group 2 {5, 7}: t = -2.828 with 2 df, p = 0.10557.
			string path = TestData.Write("d.txt", "name\tid\tA\tB\tC\tD", "f\t1\t1\t3\t5\t7", "g\t2\t1\t1\t1\t1");
			DataSet ds = new DataSet(path);
			ScoreTTest t = new ScoreTTest();
			// The first two columns form group 1, with mean 2 and variance 2, and the last two
			// form group 2, with mean 6 and variance 2, so t = -4 / sqrt(2/2 + 2/2).
			t.GenerateScores(ds, TestData.Grouping("g", 2, "A", "B", "C", "D"));
			Assert.Equal(-2.828427, t.GetDataPoint(0, 0), 5);
			Assert.Equal(0.105573, t.GetDataPoint(0, 1), 5);
			// A constant row has t = NaN, and so its p-value.
			Assert.True(double.IsNaN(t.GetDataPoint(1, 1)));
		}

		[Fact]
		public void TailsMatchKnownValues()
		{
			// The third argument picks the lower tail when true and the upper tail when false;
			// doubling the upper tail at 2.0 gives the two-sided 0.0734.
			Assert.Equal(0.0734, 2 * Rfunctions.pt(2.0, 10, false, false), 4);
			Assert.Equal(0.9633, Rfunctions.pt(2.0, 10, true, false), 4);
			Assert.Equal(0.0367, Rfunctions.pt(-2.0, 10, true, false), 4);
			Assert.Equal(0.0, 2 * Rfunctions.pt(double.PositiveInfinity, 3, false, false));
			Assert.Equal(0.05, Rfunctions.pchisq(3.841459, 1, false, false), 6);
			Assert.Equal(0.95, Rfunctions.pchisq(3.841459, 1, true, false), 6);
		}

		[Fact]
		public void StatisticsSkipNaNAndGiveLimitsOnEmptyLists()
		{
			ArrayList l = new ArrayList(new double[] { 4, double.NaN, 1, 3, 2 });
			// The NaN is skipped, leaving {4, 1, 3, 2}: the median is the mean of 2 and 3, and the
			// sample variance is 5/3, giving a standard deviation of 1.290994.
			Assert.Equal(2.5, Rfunctions.Average(l));
			Assert.Equal(2.5, Rfunctions.Median(l));
			Assert.Equal(4, Rfunctions.Max(l));
			Assert.Equal(1, Rfunctions.Min(l));
			Assert.Equal(1.290994, Rfunctions.StDev(l), 6);
			ArrayList empty = new ArrayList();
			Assert.True(double.IsNaN(Rfunctions.Average(empty)));
			Assert.True(double.IsNaN(Rfunctions.Median(empty)));
			// One value leaves n - 1 = 0, so the standard deviation is NaN.
			Assert.True(double.IsNaN(Rfunctions.StDev(new ArrayList(new double[] { 1 }))));
			Assert.Equal(double.NegativeInfinity, Rfunctions.Max(empty));
			Assert.Equal(double.PositiveInfinity, Rfunctions.Min(empty));

			ArrayList sorted = new ArrayList(new double[] { 1, double.NaN, 3, 2, double.NaN });
			// DescNaN orders numbers from largest to smallest and puts every NaN after them.
			sorted.Sort(new Rfunctions.DescNaN());
			Assert.Equal(new object[] { 3.0, 2.0, 1.0, double.NaN, double.NaN }, sorted.ToArray());
		}
	}
}
