/*
 * Round-trips OptionData through an OptionDialog: options saved from one dialog are loaded into a
 * second, and reach the caller's object only on Accept. It also checks that saving into a missing
 * folder and loading a cut-short file both throw.
 */
using Xunit;

namespace Zalbetia.Tests
{
	public class OptionDialogTests
	{
		[Fact]
		public void SavedOptionsLoadBackAndReachTheCallerOnlyOnAccept()
		{
			OptionData shown = new OptionData();
			shown.AutoLoadInfo = true;
			shown.NumCrossValidation = 5;
			shown.CrossValidationRandom = true;
			shown.NumDistancePerm = 100;
			shown.FiltTestDat = false;
			shown.SumChartLocation = false;
			shown.SumChartWidth = 800;
			shown.ClusterHeight = 600;
			shown.SpGrp = true;
			string path = TestData.NewFolder() + "my.opt";
			using (OptionDialog od = new OptionDialog(shown, null))
				od.SaveOptions(path);

			OptionData opt = new OptionData();
			using (OptionDialog od = new OptionDialog(opt, null))
			{
				od.LoadOptions(path);
				// Before Accept, the loaded values stay in the dialog, so opt still holds its
				// starting values.
				Assert.Equal(768, opt.SumChartHeight);
				Assert.Equal(0, opt.NumCrossValidation);
				od.Accept();
			}
			// Reflection compares every public property, so an added option is checked without
			// changing the test.
			foreach (System.Reflection.PropertyInfo p in typeof(OptionData).GetProperties())
				Assert.Equal(p.GetValue(shown, null), p.GetValue(opt, null));
		}
			[Fact]
		public void FailedSaveOrLoadIsReported()
		{
			string folder = TestData.NewFolder();
			Assert.ThrowsAny<System.Exception>(() => new OptionData().Save(folder + "missing/my.opt"));
			// The file holds only one option line.
			string path = TestData.Write("cut.opt", "Auto load logged data : True");
			Assert.ThrowsAny<System.Exception>(() => new OptionData(path));
		}
	}
}
