/*
 * Tests each score type on small data sets. Data writes a header with eight grouped columns, A1 to
 * B4, and a column N, then rows r0, r1 and so on with ids from 1. Groups puts the A columns in
 * group 1, the B columns in group 2 and N in group 0. Each test checks column names and values
 * against hand-worked numbers, or that the scoring throws.
 */
using System;
using Xunit;

namespace Zalbetia.Tests
{
	public class ScoreTests
	{
		private static DataSet Data(params string[] rows)
		{
			string[] lines = new string[rows.Length + 1];
			// A "." cell in a row is read as NaN, as the Fisher test below relies on.
			lines[0] = "name\tid\tA1\tA2\tA3\tA4\tB1\tB2\tB3\tB4\tN";
			for (int i = 0; i < rows.Length; i++)
				lines[i + 1] = "r" + i + "\t" + (i + 1) + "\t" + rows[i];
			return new DataSet(TestData.Write("d.txt", lines));
		}

		private static DataGrouping Groups()
		{
			// Column N is in no group.
			DataGrouping dg = TestData.Grouping("ab", 4, "A1", "A2", "A3", "A4", "B1", "B2", "B3", "B4");
			dg.Add("N", "none", 0);
			return dg;
		}

		[Fact]
		public void FisherComparesPresentAndAbsentPeaks()
		{
			ScoreFisher f = new ScoreFisher();
			f.GenerateScores(Data("5\t6\t7\t8\t0\t0\t0\t0\t9", "5\t6\t7\t0\t0\t0\t3\t0\t0", "0\t.\t0\t0\t1\t1\t1\t0\t0"), Groups());
			Assert.Equal(new string[] { "fvalue", "prob_f" }, new string[] { f.GetColumnName(0), f.GetColumnName(1) });
			// fvalue is the present share in group 1 minus that in group 2: row 0 gives 4/4 - 0/4
			// = 1, and 8 columns split 4 and 4 give 70 tables, 2 of them this extreme.
			Assert.Equal(1, f.GetDataPoint(0, 0));
			Assert.Equal(2.0 / 70, f.GetDataPoint(0, 1), 10);
			// Row 1 has 3 of 4 present in group 1 and 1 of 4 in group 2, so 0.75 - 0.25 = 0.5.
			Assert.Equal(0.5, f.GetDataPoint(1, 0));
			Assert.Equal(34.0 / 70, f.GetDataPoint(1, 1), 10);
			// The NaN leaves 0 of 3 present in group 1 against 3 of 4 in group 2: p = 4/35 + 1/35.
			Assert.Equal(-0.75, f.GetDataPoint(2, 0));
			Assert.Equal(5.0 / 35, f.GetDataPoint(2, 1), 10);
		}

		[Fact]
		public void ScoresNeedTwoGroups()
		{
			// All nine columns fall in group 1, so the second group the scores need is missing.
			DataGrouping one = TestData.Grouping("a", 9, "A1", "A2", "A3", "A4", "B1", "B2", "B3", "B4", "N");
			Exception e = Assert.ThrowsAny<Exception>(() => new ScoreFisher().GenerateScores(Data("1\t1\t1\t1\t1\t1\t1\t1\t1"), one));
			Assert.Contains("There must be two groups present", e.Message);
		}

		[Fact]
		public void PermutationTestGivesShareOfPermutationsAndFdr()
		{
			// The second argument adds the prob_pt_fdr column; with false, below, the scores have
			// only three columns.
			ScoreTTest t = new ScoreTTest(2000, true);
			t.GenerateScores(Data("10\t11\t12\t13\t1\t2\t3\t4\t50"), Groups());
			Assert.Equal("prob_pt", t.GetColumnName(2));
			Assert.Equal("prob_pt_fdr", t.GetColumnName(3));
			// Only the observed split and its mirror, 2 of the 70, reach the observed |t|.
			Assert.InRange(t.GetDataPoint(0, 2), 0.01, 0.05);
			// With a single row the FDR is the permutation share itself.
			Assert.Equal(t.GetDataPoint(0, 2), t.GetDataPoint(0, 3), 10);

			t = new ScoreTTest(50, false);
			t.GenerateScores(Data("1\t1\t1\t1\t1\t1\t1\t1\t1", "1\t2\t3\t4\t5\t6\t7\t8\t9"), Groups());
			Assert.Equal(3, t.NumCols);
			// A constant row has no t, so its permutation p is NaN; the second row separates the
			// groups fully, and the wide range allows for sampling noise over 50 permutations.
			Assert.True(double.IsNaN(t.GetDataPoint(0, 2)));
			Assert.InRange(t.GetDataPoint(1, 2), 0.0, 0.2);
		}

		[Fact]
		public void InfoSortsOnlyGroupedColumns()
		{
			ScoreInfo info = new ScoreInfo();
			// Every A value lies below every B value, and N's 0 lies outside both groups' ranges;
			// the expected 0 holds with N left out.
			info.GenerateScores(Data("1\t2\t1\t2\t10\t11\t10\t11\t0"), Groups());
			Assert.Equal(0, info.GetDataPoint(0, 0));
		}

		[Fact]
		public void ScoreFileMergesIntoTheScores()
		{
			ScoreWilcoxon w = new ScoreWilcoxon();
			w.GenerateScores(Data("10\t11\t12\t13\t1\t2\t3\t4\t50"), Groups());
			Score scores = new Score();
			scores.Merge(w);
			// The file's id 1 matches r0's id, so its "mine" value joins row 0 after the Wilcoxon
			// columns.
			Score file = new Score(TestData.Write("s.txt", "id\tmine", "1\t0.5"));
			scores.Merge(file);
			Assert.Equal(new string[] { "cvalue", "prob_c", "mine" }, new string[] { scores.GetColumnName(0), scores.GetColumnName(1), scores.GetColumnName(2) });
			Assert.Equal(0.5, scores.GetDataPoint(0, 2));
			Assert.Equal(10, scores.GetDataPoint(0, 0));
		}
			[Fact]
		public void WilcoxonRanksNegativeValuesBelowPositiveOnes()
		{
			ScoreWilcoxon w = new ScoreWilcoxon();
			// Both rows have every group 1 value below every group 2 value, so equal scores show
			// that ranks follow the signed values.
			w.GenerateScores(Data("-4\t-3\t-2\t-1\t1\t2\t3\t4\t0", "1\t2\t3\t4\t5\t6\t7\t8\t0"), Groups());
			Assert.Equal(w.GetDataPoint(1, 0), w.GetDataPoint(0, 0));
			Assert.Equal(w.GetDataPoint(1, 1), w.GetDataPoint(0, 1));
		}
			[Fact]
		public void LikelihoodRatioOfEventsInOneClassIsANumber()
		{
			// Each sample column gets a time and an event flag; only A1 and A2 have events, and
			// both fall where the data row is 0.
			InformationSet times = new InformationSet(TestData.Write("t.txt", "name\tid\ttimediff\tflag",
				"A1\t0\t2\t1", "A2\t1\t3\t1", "A3\t2\t4\t0", "A4\t3\t5\t0", "B1\t4\t6\t0", "B2\t5\t7\t0", "B3\t6\t8\t0", "B4\t7\t9\t0", "N\t8\t1\t0"));
			ScoreLikelihoodRatio lr = new ScoreLikelihoodRatio();
			lr.GenerateScores(Data("0\t0\t0\t0\t1\t1\t1\t1\t1"), times);
			// Both events fall on zero values: 2 * 2 * ln(45 / 2) - 2 * 2 * ln(14 / 2), and 0 for B.
			Assert.Equal(4 * Math.Log(22.5 / 7), lr.GetDataPoint(0, 0), 10);
		}
	}
}
