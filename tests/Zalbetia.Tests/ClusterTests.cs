/*
 * Clusters the rows of small tab-separated data sets with Cluster and checks the .gtr join list
 * and the .cdt ordered table it writes. Each case writes its input through TestData, then calls
 * SetMetric('c', 'c', method) and Hierarchical. The cases check join order, a join's value, how
 * output names are built from the base name, the file lock after a failed ClusterSummary load, and
 * the image ClusterPanel shows.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Zalbetia.Tests
{
	public class ClusterTests
	{
		/// <summary>
		/// Row i is named r{i} with id i + 1; the outputs are named by swapping ".txt" in fileName,
		/// and the .atr is only checked to exist.
		/// </summary>
		private static string[] Run(char method, params string[] rows)
		{
			string[] lines = new string[rows.Length + 1];
			lines[0] = "name\tid\tA\tB\tC\tD";
			for (int i = 0; i < rows.Length; i++)
				lines[i + 1] = "r" + i + "\t" + (i + 1) + "\t" + rows[i];
			string path = TestData.Write("d.txt", lines);
			string fileName = Path.GetDirectoryName(path) + "/cluster/_g.txt";
			Directory.CreateDirectory(Path.GetDirectoryName(fileName));
			Cluster clus = new Cluster(new DataSet(path), fileName);
			clus.SetMetric('c', 'c', method);
			clus.Hierarchical(TestData.Grouping("g", 2, "A", "B", "C", "D"));
			Assert.True(File.Exists(fileName.Replace(".txt", ".atr")));
			return new string[] { File.ReadAllText(fileName.Replace(".txt", ".gtr")), File.ReadAllText(fileName.Replace(".txt", ".cdt")) };
		}

		[Fact]
		public void LikeRowsJoinFirstAndStandTogether()
		{
			foreach (char method in new char[] { 's', 'm', 'a' })
			{
				// r2 and r3 rise and fall with r0 and r1 but are not exact multiples of them, so
				// each pair correlates closely and the pairs oppose each other.
				string[] output = Run(method, "1\t2\t3\t4", "4\t3\t2\t1", "2\t4\t6\t8.5", "8\t6\t4\t2.5");
				string[] gtr = output[0].Split('\n');
				Assert.StartsWith("NODE1X\tGENE2X\tGENE0X\t", gtr[0]);
				Assert.StartsWith("NODE2X\tGENE3X\tGENE1X\t", gtr[1]);
				Assert.StartsWith("NODE3X\tNODE2X\tNODE1X\t", gtr[2]);
				string[] cdt = output[1].Split('\n');
				// The header puts each column's group number before its name; cdt[1] is skipped,
				// and cdt[2] to cdt[5] give the genes in tree order, so each joined pair sits side
				// by side.
				Assert.StartsWith("GID\tid\tNAME\t1--A\t1--B\t2-----C\t2-----D", cdt[0]);
				Assert.Equal(new string[] { "GENE0X", "GENE2X", "GENE1X", "GENE3X" },
					new string[] { cdt[2].Split('\t')[0], cdt[3].Split('\t')[0], cdt[4].Split('\t')[0], cdt[5].Split('\t')[0] });
			}
		}

		[Fact]
		public void AverageLinkageTakesTheMeanDistance()
		{
			// r2 falls exactly as r0 rises: d(r0,r2) = 2 and d(r1,r2) = 2 - d(r0,r1). Average
			// linkage joins r2 at the mean, 2 - d(r0,r1) / 2.
			string[] gtr = Run('a', "1\t2\t3\t4", "1\t2\t3\t4.5", "4\t3\t2\t1")[0].Split('\n');
			// The fourth gtr field is read as the join's similarity, so 1 minus it is the
			// distance; r0 and r1 differ only in their last value.
			double d01 = 1 - double.Parse(gtr[0].Split('\t')[3]);
			Assert.InRange(d01, 1E-4, 0.1);
			Assert.Equal(2 - d01 / 2, 1 - double.Parse(gtr[1].Split('\t')[3]), 10);
		}
			[Fact]
		public void OutputNamesSwapOnlyTheFileExtension()
		{
			string path = TestData.Write("d.txt", "name\tid\tA\tB\tC\tD", "r0\t1\t1\t2\t3\t4", "r1\t2\t4\t3\t2\t1", "r2\t3\t2\t4\t6\t8");
			// The ".txt" sits in the folder name and "_g" has no extension, so the outputs must
			// appear as "_g.gtr" and "_g.cdt" beside it.
			string fileName = Path.GetDirectoryName(path) + "/run.txt.d/_g";
			Directory.CreateDirectory(Path.GetDirectoryName(fileName));
			Cluster clus = new Cluster(new DataSet(path), fileName);
			clus.SetMetric('c', 'c', 'a');
			clus.Hierarchical(TestData.Grouping("g", 2, "A", "B", "C", "D"));
			Assert.True(File.Exists(fileName + ".gtr"));
			Assert.True(File.Exists(fileName + ".cdt"));
		}

		[Fact]
		public void AFailedSummaryLoadReleasesTheFile()
		{
			string path = TestData.Write("_g.cdt", "GID\tid\tNAME\tA", "\t\t\tARRY0X", "GENE0X\tx\tr0\t1");
			Assert.ThrowsAny<Exception>(() => new ClusterSummary().Load(path));
			// Opening with FileShare.None only succeeds if the failed load left no handle on the
			// file.
			File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
		}

		[Fact]
		public void DataSetPanelShowsItsOwnImage()
		{
			string path = TestData.Write("d.txt", "name\tid\tA\tB", "r0\t1\t1\t2");
			ClusterPanel panel = new ClusterPanel(new DataSet(path), TestData.Grouping("g", 1, "A", "B"), new System.Drawing.Size(40, 30));
			ClusterImage image = Assert.Single(panel.Controls.OfType<ClusterImage>());
			Assert.True(image.DrawLines);
			Assert.Equal(new System.Drawing.Size(40, 30), image.Size);
		}
	}
}
