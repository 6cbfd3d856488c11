/*
 * Drives the main form through its grouping and criteria panels: it selects tree nodes, sets list
 * and text controls, and clicks buttons found by name. It then reads the results from the data set
 * that the form keeps on the tree's root node. Every form starts from the same four-row file with
 * value columns A to D. The last three tests check a row comparer on its own and the loading of
 * criteria files.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Zalbetia.Tests
{
	/// <summary>
	/// Creating a grouping and a criteria manager on the main form's panels.
	/// </summary>
	public class GroupingCriteriaTests
	{
		/// <summary>
		/// Tab-separated rows with name, id and values for the four sample columns A, B, C and D.
		/// </summary>
		private static readonly string[] lines = {
			"name\tid\tA\tB\tC\tD", "a\t1\t1\t2\t7\t8", "b\t2\t2\t3\t5\t6", "c\t3\t4\t4\t4\t5", "d\t4\t8\t7\t1\t2" };

		private static void Click(Control panel, string button)
		{
			TestData.Find<Button>(panel, button).PerformClick();
		}

		[Fact]
		public void CreateGroupingAddsItUnderGroups()
		{
			ProjectData.DataSetInfo dsi = TestData.DataSetInfo(TestData.Write("d.txt", lines));
			using (formWFCCM form = TestData.Start(dsi))
			{
				TreeView tree = TestData.Find<TreeView>(form, "mainTree");
				// Under the data set node, the first child is the groups node and the second the
				// criteria node; a third child, Distance, appears once a criteria manager exists.
				TreeNode groups = tree.Nodes[0].Nodes[0];
				tree.SelectedNode = groups;
				Control panel = TestData.Find<Control>(form, "panelDataGrouping");
				ListView ungrouped = TestData.Find<ListView>(panel, "listViewNull");
				// A and B go to group 1 first; the remaining items, C and D, are then all selected
				// and go to group 2, which gives the groups 1, 1, 2, 2 checked below.
				ungrouped.Items[0].Selected = true;
				ungrouped.Items[1].Selected = true;
				Click(panel, "buttonToGrp1");
				foreach (ListViewItem item in ungrouped.Items)
					item.Selected = true;
				Click(panel, "buttonToGrp2");
				TestData.Find<TextBox>(panel, "textBoxSaveName").Text = "ab";
				Click(panel, "buttonSave");

				// The form works on the data set it read back from the saved state, so results are
				// read from the root Tag and not from dsi.
				ProjectData.DataSetInfo shown = (ProjectData.DataSetInfo)tree.Nodes[0].Tag;
				DataGrouping dg = (DataGrouping)Assert.Single(shown.DataGroupings);
				Assert.Equal("ab", dg.Name);
				Assert.Equal(new int[] { 1, 1, 2, 2 }, new int[] { dg.GetGroup("A"), dg.GetGroup("B"), dg.GetGroup("C"), dg.GetGroup("D") });
				TreeNode node = Assert.Single(groups.Nodes.Cast<TreeNode>());
				Assert.Equal("ab", node.Text);
				Assert.Same(dg, node.Tag);
			}
		}

		[Fact]
		public void CreateCriteriaManagerAddsItAndTheDistanceNode()
		{
			ProjectData.DataSetInfo dsi = TestData.DataSetInfo(TestData.Write("d.txt", lines));
			// The criteria panel works on a data set that already has a grouping with its t-test
			// scores.
			TestData.AddScores(dsi, TestData.Grouping("ab", 2, "A", "B", "C", "D"));
			using (formWFCCM form = TestData.Start(dsi))
			{
				TreeView tree = TestData.Find<TreeView>(form, "mainTree");
				TreeNode criteria = tree.Nodes[0].Nodes[1];
				tree.SelectedNode = criteria;
				Control panel = TestData.Find<Control>(form, "panelCriteria");
				// The proposed TopN is more than the data set's rows, which asks first.
				TestData.Find<TextBox>(panel, "textBoxTopN").Text = "3";
				Click(panel, "buttonSave");

				ProjectData.DataSetInfo shown = (ProjectData.DataSetInfo)tree.Nodes[0].Tag;
				// The manager is named from its TopN, "top" plus 3, and it takes MaxN 3.
				TopNManager cm = Assert.IsType<TopNManager>(Assert.Single(shown.CriteriaManagers));
				Assert.Equal("top3", cm.Name);
				Assert.Equal(3, cm.MaxN);
				Assert.Equal("top3", Assert.Single(criteria.Nodes.Cast<TreeNode>()).Text);
				Assert.Equal("Distance", tree.Nodes[0].Nodes[2].Text);
			}
		}
			/// <summary>
		/// Starts on a data set with t-test and info scores and selects its Criteria node.
		/// </summary>
		private static formWFCCM StartOnCriteria(out Control panel)
		{
			ProjectData.DataSetInfo dsi = TestData.DataSetInfo(TestData.Write("d.txt", lines));
			DataGrouping dg = TestData.Grouping("ab", 2, "A", "B", "C", "D");
			TestData.AddScores(dsi, dg);
			// Merging the info scores into the first Score adds an info column, which puts "info
			// == 0" in the criteria list next to the prob_t line.
			ScoreInfo info = new ScoreInfo();
			info.GenerateScores(dsi.Data, dg);
			((Score)dsi.Scores[0]).Merge(info);
			formWFCCM form = TestData.Start(dsi);
			TreeView tree = TestData.Find<TreeView>(form, "mainTree");
			tree.SelectedNode = tree.Nodes[0].Nodes[1];
			panel = TestData.Find<Control>(form, "panelCriteria");
			return form;
		}

		[Fact]
		public void FunctionOfAnInfoLineAloneIsWhole()
		{
			Control panel;
			using (formWFCCM form = StartOnCriteria(out panel))
			{
				ListBox list = TestData.Find<ListBox>(panel, "listBoxCriteria");
				Assert.Equal(new[] { "prob_t ASC ", "info == 0" }, list.Items.Cast<string>());
				list.SelectedIndex = 0;
				// With the prob_t line gone, only the info line is left, and the function text
				// must still be complete.
				Click(panel, "buttonRemoveCriteria");
				Assert.Equal("( numPass / 2 ) * ( 1 - info ) * ( 1 )", TestData.Find<TextBox>(panel, "textBoxSTDFunction").Text);
			}
		}

		[Fact]
		public void NewSignedLeadLeavesNoHiddenFollows()
		{
			Control panel;
			using (formWFCCM form = StartOnCriteria(out panel))
			{
				ComboBox lead = TestData.Find<ComboBox>(panel, "comboBoxSignedLead");
				ListBox follows = TestData.Find<ListBox>(panel, "listBoxSignedFollow");
				string follow = (string)follows.Items[0];
				follows.SetSelected(0, true);
				// Making a selected follow the new lead must remove it from both the list's
				// selection and the manager's SignFollow.
				lead.SelectedItem = follow;
				CriteriaManager cm = ((CriteriaManagerPanel)panel).CriteriaManager;
				Assert.Equal(follow, cm.SignLead);
				Assert.Empty(follows.SelectedItems);
				Assert.Empty(cm.SignFollow);
			}
		}

		[Fact]
		public void SortingRowsOfUnevenLengthIsSymmetric()
		{
			// Comparing on column 1, the shorter item has no subitem there, and the result must be
			// 0 in both directions so that sorting stays consistent.
			ListComparer comparer = new ListComparer(1);
			ListViewItem shorter = new ListViewItem("A");
			ListViewItem longer = new ListViewItem(new[] { "B", "2" });
			Assert.Equal(0, comparer.Compare(shorter, longer));
			Assert.Equal(0, comparer.Compare(longer, shorter));
		}
			[Fact]
		public void LoadedManagersTakeTopNFromTheNameAndReleaseTheirFiles()
		{
			// The manager's name line "top7" alone gives MaxN 7.
			string path = TestData.Write("m.txt", "top7", "", "", "", "numPass", "", "tvalue prob_t", "", "prob_t ASC NaN", "----");
			TopNManager cm = Assert.IsType<TopNManager>(Assert.Single(CriteriaManager.MultiLoad(path)));
			Assert.Equal(7, cm.MaxN);

			path = TestData.Write("c.txt", "prob_t < x");
			Assert.ThrowsAny<Exception>(() => new CriteriaSet().Load(path));
			// "x" is not a number, so Load throws; opening the file with FileShare.None succeeds
			// only if Load closed the file before throwing.
			File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
		}
	}
}
