using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Xunit;

// Windows Forms under Mono keeps one UI thread; test classes must not run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zalbetia.Tests
{
	/// <summary>
	/// Writes small input files into a fresh temporary folder.
	/// </summary>
	public static class TestData
	{
		public static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "zalbetia_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir + "/";
		}

		/// <summary>
		/// Writes the lines as a file in a new folder and returns its path.
		/// </summary>
		public static string Write(string fileName, params string[] lines)
		{
			string path = NewFolder() + fileName;
			File.WriteAllText(path, string.Join("\n", lines) + "\n");
			return path;
		}

		/// <summary>
		/// A grouping of the named columns: the first n1 in group 1, the rest in group 2.
		/// </summary>
		public static DataGrouping Grouping(string name, int n1, params string[] columns)
		{
			DataGrouping dg = new DataGrouping();
			dg.Name = name;
			for (int i = 0; i < columns.Length; i++)
				dg.Add(columns[i], i < n1 ? "a" : "b", i < n1 ? 1 : 2);
			return dg;
		}

		/// <summary>
		/// A data set read from the file at path, with its columns and rows.
		/// </summary>
		public static ProjectData.DataSetInfo DataSetInfo(string path)
		{
			ProjectData.DataSetInfo dsi = new ProjectData.DataSetInfo();
			dsi.DataPath = path;
			dsi.Data = new DataSet(path);
			dsi.DataRows = dsi.Data;
			return dsi;
		}

		/// <summary>
		/// Adds the grouping to the data set with its t-test scores, as Generate Scores keeps them.
		/// </summary>
		public static void AddScores(ProjectData.DataSetInfo dsi, DataGrouping dg)
		{
			dsi.DataGroupings.Add(dg);
			ScoreTTest ttest = new ScoreTTest();
			ttest.GenerateScores(dsi.Data, dg);
			Score score = new Score();
			score.Merge(ttest);
			score.Name = dg.Name;
			dsi.Scores.Add(score);
		}

		/// <summary>
		/// Saves a state holding the data sets beside the first and starts the main form on it,
		/// shown, as the start command does with a state file.
		/// </summary>
		public static formWFCCM Start(params ProjectData.DataSetInfo[] dsis)
		{
			ProjectData pd = new ProjectData();
			pd.WorkingDir = Path.GetDirectoryName(dsis[0].DataPath);
			pd.DataSetInfos.AddRange(dsis);
			string state = pd.WorkingDir + "/s.ws2";
			using (Stream stream = File.Create(state))
				new BinaryFormatter().Serialize(stream, pd);
			formWFCCM form = new formWFCCM(state);
			form.Show();
			return form;
		}

		/// <summary>
		/// The control of that name within the parent.
		/// </summary>
		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}
	}
}
