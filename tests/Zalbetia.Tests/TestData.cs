using System;
using System.IO;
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
	}
}
