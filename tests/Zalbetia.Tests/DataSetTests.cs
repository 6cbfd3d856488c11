/*
 * Tests reading, summarising and transforming data sets, mostly on one small four-column table
 * written through TestData. Files are opened through formWFCCM.CreateIDataSet or directly as
 * DataSet and MemoryMapDataSet, and written transforms are read back to check values. Other cases
 * drive the form's tree and menu, run QualityControl into a fresh folder, and check that scores,
 * groupings and info sets stay consistent when a change fails.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Zalbetia.Tests
{
	public class DataSetTests
	{
		/// <summary>
		/// Row b holds "." in column B, read as NaN; columns B and D are mostly zeros.
		/// </summary>
		private static readonly string[] lines = {
			"name\tid\tA\tB\tC\tD", "a\t1\t1\t0\t3\t0", "b\t2\t2\t.\t5\t0", "c\t3\t4\t7\t9\t0", "d\t4\t8\t0\t1\t6" };

		[Fact]
		public void AddDataSetReadsLfFilesFirstAsMemoryMap()
		{
			string path = TestData.Write("d.txt", lines);
			IDataSet mm = formWFCCM.CreateIDataSet(path, formWFCCM.DataSetImplementation.MemoryMap);
			Assert.Equal(4, mm.NumRows);
			Assert.Equal("a", mm.GetRowName(0));
			Assert.Equal("d", mm.GetRowName(3));
			Assert.Equal(6, mm.GetDataPoint(3, 3));
			Assert.True(double.IsNaN(mm.GetDataPoint(1, 1)));

			// The same table with commas goes through the DataSet implementation; (2, 2) is row c,
			// column C.
			string csv = TestData.Write("d.csv", Array.ConvertAll(lines, l => l.Replace('\t', ',')));
			IDataSet ds = formWFCCM.CreateIDataSet(csv, formWFCCM.DataSetImplementation.DataSet);
			Assert.Equal(9, ds.GetDataPoint(2, 2));
		}

		[Fact]
		public void RowWithWrongNumberOfValuesIsRefused()
		{
			// This row has two values for four data columns.
			string path = TestData.Write("d.txt", lines[0], lines[1], "b\t2\t2\t3");
			Assert.ThrowsAny<Exception>(() => formWFCCM.CreateIDataSet(path, formWFCCM.DataSetImplementation.DataSet));
		}

		[Fact]
		public void BasicStatsWithoutZerosSurviveSparseColumns()
		{
			// Each stats row is a data column, with min, q1, median, q3, max and mean in fields 1
			// to 6; for column A, 1 2 4 8, q1 and q3 fall at positions 1.25 and 3.75, giving 1 +
			// 0.25 × (2 - 1) and 4 + 0.75 × (8 - 4).
			DataSet ds = new DataSet(TestData.Write("d.txt", lines));
			InformationSet stats = ds.GenerateBasicStats(false);
			// Column B counts 7 alone, column D only 6, and with 0s left out nothing is missing.
			Assert.Equal("7", stats.GetDataPoint(1, 1));
			Assert.Equal("7", stats.GetDataPoint(1, 4));
			Assert.Equal("6", stats.GetDataPoint(3, 5));
			// Field 9 is 3 for column D's three zeros, and 2 below for Z's two.
			Assert.Equal("3", stats.GetDataPoint(3, 9));
			// Column A: 1 2 4 8 gives q1 1.25, median 3, q3 7.
			Assert.Equal(new string[] { "1", "1.25", "3", "7", "8", "3.75" },
				new string[] { stats.GetDataPoint(0, 1), stats.GetDataPoint(0, 2), stats.GetDataPoint(0, 3), stats.GetDataPoint(0, 4), stats.GetDataPoint(0, 5), stats.GetDataPoint(0, 6) });

			// With every value 0 and zeros skipped, min and median have nothing to use and come
			// out as NaN.
			DataSet zeros = new DataSet(TestData.Write("z.txt", "name\tid\tZ", "a\t1\t0", "b\t2\t0"));
			InformationSet none = zeros.GenerateBasicStats(false);
			Assert.Equal("NaN", none.GetDataPoint(0, 1));
			Assert.Equal("NaN", none.GetDataPoint(0, 3));
			Assert.Equal("2", none.GetDataPoint(0, 9));
		}

		[Fact]
		public void LogWritesTheTransformedFile()
		{
			string path = TestData.Write("d.txt", lines);
			string log = path.Replace("d.txt", "d_log2.txt");
			// Base-2 logs of column A's 8 in row d and 2 in row b give 3 and 1.
			formWFCCM.CreateIDataSet(path, formWFCCM.DataSetImplementation.DataSet).Log(log, 2);
			DataSet logged = new DataSet(log);
			Assert.Equal(3, logged.GetDataPoint(3, 0), 10);
			Assert.Equal(1, logged.GetDataPoint(1, 0), 10);
		}

		[Fact]
		public void AverageByDescriptorWritesTheMeans()
		{
			string path = TestData.Write("d.txt", lines);
			DataGrouping byType = new DataGrouping();
			byType.Add("A", "x");
			byType.Add("B", "y");
			byType.Add("C", "x");
			byType.Add("D", "y");
			string avg = path.Replace("d.txt", "d_average.txt");
			// A and C average as x, B and D as y; in row c, x is (4 + 9) / 2 = 6.5, and y is 7
			// because D's 0 is skipped.
			formWFCCM.CreateIDataSet(path, formWFCCM.DataSetImplementation.DataSet).Average(avg, byType);
			DataSet averaged = new DataSet(avg);
			Assert.Equal(2, averaged.NumCols);
			// Zeros are left out of the mean.
			Assert.Equal(6.5, averaged.GetDataPoint(2, averaged.GetColIndexFromName("x")));
			Assert.Equal(7, averaged.GetDataPoint(2, averaged.GetColIndexFromName("y")));
		}

		[Fact]
		public void StartingWithAStateFileRestoresTheTree()
		{
			ProjectData.DataSetInfo dsi = TestData.DataSetInfo(TestData.Write("d.txt", lines));
			TestData.AddScores(dsi, TestData.Grouping("ab", 2, "A", "B", "C", "D"));
			using (formWFCCM form = TestData.Start(dsi))
			{
				TreeView tree = TestData.Find<TreeView>(form, "mainTree");
				Assert.IsType<ProjectData>(tree.Tag);
				TreeNode data = tree.Nodes[0];
				Assert.Equal("d.txt", data.Text);
				Assert.Equal("Groups", data.Nodes[0].Text);
				Assert.Equal("ab", data.Nodes[0].Nodes[0].Text);
				Assert.Equal("Scores", data.Nodes[0].Nodes[0].Nodes[0].Text);
				Assert.Equal("Criteria", data.Nodes[1].Text);
			}
		}

		[Fact]
		public void RemovingTheLastDataSetSelectsTheOneLeft()
		{
			ProjectData.DataSetInfo first = TestData.DataSetInfo(TestData.Write("d.txt", lines));
			ProjectData.DataSetInfo last = TestData.DataSetInfo(TestData.Write("e.csv", Array.ConvertAll(lines, l => l.Replace('\t', ','))));
			using (formWFCCM form = TestData.Start(first, last))
			{
				TreeView tree = TestData.Find<TreeView>(form, "mainTree");
				tree.SelectedNode = tree.Nodes[1];
				// The second data set is selected first, so removing it leaves the first.
				MenuItem remove = form.Menu.MenuItems[0].MenuItems[0].MenuItems[4];
				remove.PerformClick();
				Assert.Single(tree.Nodes);
				Assert.Same(tree.Nodes[0], tree.SelectedNode);
				// The data set's panel and menu are back for the one left.
				Assert.True(remove.Enabled);
				Assert.Equal(first.DataPath, TestData.Find<Label>(form, "dataPath").Text);
			}
		}

		[Fact]
		public void QualityControlWritesAgreementAndCorrelation()
		{
			DataSet ds = new DataSet(TestData.Write("d.txt", "name\tid\tA\tB\tC\tD",
				"a\t1\t1\t2\t1\t8", "b\t2\t2\t4\t2\t6", "c\t3\t3\t6\t3\t4", "d\t4\t4\t8\t0\t2"));
			string dir = TestData.NewFolder();
			using (DoubleProgress dp = new DoubleProgress())
			{
				// Reading Handle creates the progress form's window handle before it is passed to
				// QualityControl.
				IntPtr handle = dp.Handle;
				DataGrouping gp = new DataGrouping();
				gp.Add("A", "x", 1);
				gp.Add("B", "x", 1);
				gp.Add("C", "y", 2);
				gp.Add("D", "y", 2);
				// A and B form group 1 under x, C and D group 2 under y; B is 2A, and D falls by 2
				// as C rises by 1, except in row d, where C is 0.
				QualityControl.GenerateCorrelation(dp, ds, gp, "inGp", dir);
				QualityControl.GenerateAgreement(dp, ds, gp, "inGp", dir);
			}
			string[] files = Directory.GetFiles(dir);
			Assert.Contains(files, f => Path.GetFileName(f).StartsWith("agree_"));
			string summary = File.ReadAllText(Directory.GetFiles(dir, "corr_*summary*")[0]);
			// A and B correlate exactly; C and D exactly against each other where both are present.
			Assert.Contains("x\tPearson\t1\t1\t1\t", summary);
			Assert.Contains("\t-1\t1\t1\t1\t1\tNaN", summary);
		}
			[Fact]
		public void RowsStayInStepWhenAChangeFails()
		{
			Score s = new Score();
			s.AddColumn("x");
			s.AddRow(1);
			s.AddRow(2);
			s.AddRow(3);
			Assert.ThrowsAny<Exception>(() => s.AddRow(2));
			Assert.Equal(3, s.NumRows);
			// Id 99 is unknown; after the failure, id 3 sits at index 1, so the id index matches
			// the rows that are left.
			Assert.ThrowsAny<Exception>(() => s.RemoveRows(new System.Collections.ArrayList { 1, 99 }));
			Assert.Equal(1, s.GetRowIndexFromId(3));

			DataSet ds = new DataSet(TestData.Write("d.txt", lines));
			// A grouping with only one group makes GeneratePercentage throw, and the data stay
			// unchanged.
			Assert.ThrowsAny<Exception>(() => ds.GeneratePercentage(TestData.Grouping("ab", 1, "A", "B")));
			Assert.Equal(8, ds.GetDataPoint(3, 0));
			// After filtering by an empty id list, the added row sits at index 0 with NaN values.
			ds.Filter(new System.Collections.ArrayList());
			ds.AddRow(9, "z");
			Assert.True(double.IsNaN(ds.GetDataPoint(0, 3)));
		}

		[Fact]
		public void MemoryMapCopiesReadAndLogsReopen()
		{
			string csv = TestData.Write("d.csv", Array.ConvertAll(lines, l => l.Replace('\t', ',')));
			MemoryMapDataSet mm = new MemoryMapDataSet(csv);
			Assert.Equal(7, new MemoryMapDataSet(mm).GetDataPoint(2, 1));
			// The log is written to a file and read back: row d's 8 becomes 3, and row b's NaN
			// stays NaN.
			IDataSet logged = mm.Log(csv.Replace("d.csv", "d_log2.txt"), 2);
			Assert.Equal(3, logged.GetDataPoint(3, 0), 10);
			Assert.True(double.IsNaN(logged.GetDataPoint(1, 1)));
		}

		[Fact]
		public void GroupingsAndInfoSetsKeepTheirColumns()
		{
			DataGrouping dg = TestData.Grouping("ab", 2, "A", "B", "C", "D");
			// Shuffling the order keeps each column's group.
			dg.RandomizeOrder();
			Assert.Equal(new[] { 1, 1, 2, 2 }, new[] { dg.GetGroup("A"), dg.GetGroup("B"), dg.GetGroup("C"), dg.GetGroup("D") });

			string path = TestData.Write("d.txt", lines);
			DataGrouping some = TestData.Grouping("some", 1, "A", "B", "C");
			some.Add("D", "none", 0);
			string eisen = TestData.NewFolder() + "e.txt";
			// D is in group 0 here, yet the saved header and the first data row must have the same
			// number of fields.
			new DataSet(path).SaveEisens(eisen, some);
			string[] saved = File.ReadAllLines(eisen);
			Assert.Equal(saved[0].Split('\t').Length, saved[1].Split('\t').Length);

			Assert.ThrowsAny<Exception>(() => new InformationSet(TestData.Write("i.txt", "name\tid\ttype", "A\t0\tcase\textra")));

			ProjectData.DataSetInfo dsi = new ProjectData.DataSetInfo();
			dsi.LoggedData = new DataSet(path);
			// A copy of a DataSetInfo that holds only logged data reports no raw data.
			Assert.False(new ProjectData.DataSetInfo(dsi).HasRaw);
		}
	}
}
