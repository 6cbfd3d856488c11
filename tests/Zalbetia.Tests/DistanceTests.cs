using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Zalbetia.Tests
{
	/// <summary>
	/// A distance run joined as DistancePanel joins it: scores, prefilter, criteria, function,
	/// Distance and the report writers; then the views of its result.
	/// </summary>
	public class DistanceTests
	{
		private static readonly string[] rows = {
			"f1\t1\t9\t10\t11\t10\t1\t2\t1\t2",
			"f2\t2\t1\t2\t1\t1\t8\t9\t10\t9",
			"f3\t3\t5\t6\t5\t4\t5\t4\t6\t5",
			"f4\t4\t0\t0\t0\t0\t7\t8\t9\t7" };

		private static DataSet Data()
		{
			string[] lines = new string[rows.Length + 1];
			lines[0] = "name\tid\tA1\tA2\tA3\tA4\tB1\tB2\tB3\tB4";
			rows.CopyTo(lines, 1);
			return new DataSet(TestData.Write("d.txt", lines));
		}

		private static DataGrouping Groups()
		{
			return TestData.Grouping("ab", 4, "A1", "A2", "A3", "A4", "B1", "B2", "B3", "B4");
		}

		/// <summary>
		/// Runs the criteria steps "prob_t_rank &lt;= p" for p = 1..steps on the scores left by
		/// the prefilter, as DistanceRun does with a TopN manager.
		/// </summary>
		private static ArrayList Run(DataSet ds, DataGrouping dg, string prefilter, int steps)
		{
			ScoreTTest t = new ScoreTTest();
			t.GenerateScores(ds, dg);
			Score scr = new Score();
			scr.Merge(t);
			scr.Merge(ds.GeneratePercentage(dg));
			scr.Filter(prefilter);
			CriteriaSet rank = new CriteriaSet();
			rank.AddCriteria("prob_t", "<", 1);
			scr.GenerateRankings(rank);
			ArrayList reports = new ArrayList();
			for (int p = 1; p <= steps; p++)
			{
				CriteriaSet cs = new CriteriaSet();
				cs.Pass = "numPass >= 1";
				cs.AddCriteria("prob_t_rank", "<=", p);
				FilteredScore fs = new FilteredScore(scr, cs);
				fs.EvalFunction("tvalue");
				reports.Add(Distance.DoDistance(((IDataSet)ds).Filter(fs.GetFilteredIds), dg, fs, null, null, 0));
			}
			return reports;
		}

		[Fact]
		public void RunClassifiesSeparatedGroupsAndWritesTheTrainFile()
		{
			ArrayList reports = Run(Data(), Groups(), "( pctgrp1 > 0.1 && pctgrp2 > 0.1 )", 2);
			string file = TestData.NewFolder() + "1_train.txt";
			DistanceReport.WriteOutput((DistanceResult)reports[1], true, file);
			string[] lines = File.ReadAllLines(file);
			Assert.StartsWith("Column Name\tScore\tFlag\tGroup\tCalc Group", lines[0]);
			for (int i = 1; i <= 8; i++)
			{
				string[] cells = lines[i].Split('\t');
				Assert.Equal("", cells[2]);
				Assert.Equal(cells[3], cells[4]);
			}
			// The prefilter left f4 out: group 1 has no peaks there.
			Assert.Equal(1.0, ((DistanceResult)reports[1]).Training.PercentCorrect);

			// With the training file layout the ROC curve separates the groups fully.
			Rocc roc = new Rocc(file, true);
			roc.AreaUnderCurve();
			Assert.Equal(1.0, Math.Max(roc.Area, 1 - roc.Area), 6);
		}

		[Fact]
		public void SingleClassTestPermutationsKeepTheTrainingMeans()
		{
			DataSet ds = Data();
			ScoreTTest t = new ScoreTTest();
			t.GenerateScores(ds, Groups());
			Score scr = new Score();
			scr.Merge(t);
			CriteriaSet cs = new CriteriaSet();
			cs.Pass = "numPass >= 1";
			cs.AddCriteria("prob_t", "<=", 1);
			FilteredScore fs = new FilteredScore(scr, cs);
			fs.EvalFunction("tvalue");
			DataGrouping two = TestData.Grouping("two", 0, "A1", "A2", "A3", "A4", "B1", "B2", "B3", "B4");
			DistanceResult result = Distance.DoDistance(ds, Groups(), fs, ds, two, 20);
			// Every column stands nearer the group 1 mean, and no relabelling of one class changes that.
			Assert.Equal(8, result.Testing.NumFlagged);
			Assert.Equal(0, result.Testing.PValue);
			// A copy keeps each column's assigned group, and so its flag.
			Assert.DoesNotContain(new DistanceOutput(result.Training).Columns.Cast<DistanceOutput.DistanceColumn>(), c => c.Flag);
		}

		[Fact]
		public void MissedColumnsFileLoadsForTheChart()
		{
			DataGrouping dg = Groups();
			ArrayList reports = Run(Data(), dg, "pctAll > 0", 3);
			string file = TestData.NewFolder() + "missedColumns_ab.txt";
			// Run 1 has a single feature, which gives no distance: every column is missed there.
			DistanceReport.WriteMissedColumn(reports, file, false, 0);
			MissedValues msv = new MissedValues(file, dg);
			Assert.Equal(8, msv.colNames.Count);
			Assert.Equal(new object[] { 1 }, ((ArrayList)msv.columns["B3"]).ToArray());
			Assert.Equal(new object[] { 1 }, msv.runs.GetKeyList().Cast<object>().ToArray());
		}

		private static SummaryPercentages Summary()
		{
			SummaryPercentages sp = DistanceReport.CreateSummaryPctgs(Run(Data(), Groups(), "pctAll > 0", 3));
			sp.Title = "ab";
			return sp;
		}

		[Fact]
		public void ClickingARunWithNoListenerSavesIt()
		{
			SummaryPercentages sp = Summary();
			using (SummaryPanel panel = new SummaryPanel())
			{
				panel.Size = new Size(400, 300);
				panel.SumPct = sp;
				panel.CurrentRun = 2;
				typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, new object[] { EventArgs.Empty });
			}
			Assert.Contains(2, sp.SavedRuns.Cast<int>());
		}

		[Fact]
		public void DefaultChartOfFlatSeriesIsSaved()
		{
			using (PlotChart chart = new PlotChart())
			{
				chart.AddPoints(new ArrayList { new PointF(2, 5) }, Color.Red);
				chart.AddPoints(new ArrayList { new PointF(2, 5), new PointF(2, 7) }, Color.Blue);
				Assert.True(Pixels(chart, 200, 100, c => c.B > 200 && c.R < 80) > 0);
			}
		}

		[Fact]
		public void SummaryChartDrawsTheTrainingLineInPercent()
		{
			SummaryPercentages sp = Summary();
			string png = TestData.NewFolder() + "chart.png";
			using (SummaryPanel panel = new SummaryPanel())
			{
				panel.Size = new Size(400, 300);
				panel.SumPct = sp;
				panel.saveImage(png);
			}
			using (Bitmap bmp = new Bitmap(png))
			{
				// saveImage draws at 1024 x 768: run 3 of 3 at 100 percent is the top right
				// corner of the plot, drawn in blue.
				Color c = bmp.GetPixel((int)(1024 * 0.76f) - 2, (int)(768 * 0.14f));
				Assert.True(c.B > 150 && c.R < 100, c.ToString());
			}
		}

		private static RoccPanel RocPanel()
		{
			// As the main form sets up its ROC panel.
			RoccPanel panel = new RoccPanel();
			panel.TickFontSize = 10F;
			panel.TickLineWidth = 0.01F;
			panel.TickMax = 1F;
			panel.TickStep = 0.2F;
			panel.VerticalOffset = 0.1F;
			panel.HorizontalOffset = 0.1F;
			return panel;
		}

		private static int RedPixels(RoccPanel panel)
		{
			return Pixels(panel, 1024, 768, c => c.R > 200 && c.G < 80 && c.B < 80);
		}

		/// <summary>
		/// The pixels of the chart, saved at that size, whose colour matches.
		/// </summary>
		private static int Pixels(PlotChart chart, int width, int height, Func<Color, bool> match)
		{
			string png = TestData.NewFolder() + "plot.png";
			chart.SaveImage(png, width, height, System.Drawing.Imaging.ImageFormat.Png);
			int count = 0;
			using (Bitmap bmp = new Bitmap(png))
				for (int x = 0; x < bmp.Width; x++)
					for (int y = 0; y < bmp.Height; y++)
						if (match(bmp.GetPixel(x, y))) count++;
			return count;
		}

		[Fact]
		public void RocPanelShowsOnlyTheSelectedCurve()
		{
			string good = TestData.Write("1_train.txt", "Column Name\tScore\tFlag\tGroup",
				"A1\t3\t\t1", "A2\t1\t\t1", "B1\t2\t\t2", "B2\t0\t\t2");
			string other = TestData.Write("1_train.txt", "Column Name\tScore\tFlag\tGroup",
				"A1\t0\t\t1", "A2\t3\t\t1", "B1\t2\t\t2", "B2\t1\t\t2");
			Rocc first = new Rocc(good, true);
			first.AreaUnderCurve();
			Rocc second = new Rocc(other, true);
			second.AreaUnderCurve();
			Assert.Equal(0.75, first.Area, 6);
			using (RoccPanel alone = RocPanel())
			using (RoccPanel both = RocPanel())
			{
				alone.LoadRoccPanel(second);
				both.LoadRoccPanel(first);
				both.LoadRoccPanel(second);
				Assert.Equal(RedPixels(alone), RedPixels(both));
			}
		}

		[Fact]
		public void MissedChartDrawsABarPerColumnAndMarksHighlightedRuns()
		{
			string file = TestData.Write("missedColumns_ab.txt", "run\tpct>0.5\tA1\tB2",
				"1\t75\t*\t*", "2\t87.5\t*\t ", "3\t87.5\t*\t ", "4\t87.5\t*\t ");
			MissedValues msv = new MissedValues(file, Groups());
			msv.highlightRuns.Add(1);
			using (Form form = new Form())
			using (MissedChart chart = new MissedChart())
			{
				form.Controls.Add(chart);
				chart.Size = new Size(400, 400);
				chart.MissedVal = msv;
				using (Bitmap bmp = new Bitmap(400, 400))
				{
					chart.DrawToBitmap(bmp, new Rectangle(0, 0, 400, 400));
					// Plot: x from 12 (unit 146 per column), y from 360 up (64 per run). A1 at
					// x = 0 is missed in all 4 runs, B2 at x = 1 in run 1 only, which is marked.
					Func<int, int, Color> at = (x, y) => bmp.GetPixel(x, y);
					Assert.NotEqual(Color.White.ToArgb(), at(30, 110).ToArgb());
					Assert.Equal(Color.White.ToArgb(), at(158, 250).ToArgb());
					Assert.Equal(Color.DarkOrange.ToArgb(), at(158, 330).ToArgb());
					Assert.Equal(Color.DarkOrange.ToArgb(), at(30, 330).ToArgb());
					Assert.NotEqual(Color.DarkOrange.ToArgb(), at(30, 250).ToArgb());
				}
			}
		}

		[Fact]
		public void BallGraphOfARunWithNoSpreadIsSaved()
		{
			// Run 1 of a TopN result scores every column 0; a spread near 0 gives a radius of a
			// fraction of a pixel.
			foreach (float stdev in new float[] { 0, 1e-7f })
			{
				string png = TestData.NewFolder() + "BallGraph_rid_1.png";
				using (BallGraphPanel panel = new BallGraphPanel())
				{
					BallGraphPanel.lineStruct ls = new BallGraphPanel.lineStruct();
					ls.gp1Label = "case";
					ls.gp2Label = "ctrl";
					ls.gp1Stdev = stdev;
					ls.gp2Stdev = stdev;
					panel.lineStructs.Add(ls);
					panel.saveImage(png, panel.imageWidth, panel.imageHeight);
				}
				using (Bitmap bmp = new Bitmap(png))
					// The row's axis is still drawn across the middle.
					Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(700, 384).ToArgb());
			}
		}
	}
}
