/*
 * Modal dialog that collects the inputs for a clustering run: the runs or groups to use, a row
 * metric, a column metric, a linkage method and the training/testing flags. The caller loads the
 * list with SetAllRuns (integers) or SetAllGroups (strings), may preselect entries with
 * SetSelectedRuns, and toggles the extras with HideOptions or ShowOptions before showing the form.
 * After OK, the getters turn the checked radio buttons into one-letter codes and read back the
 * list selection.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zalbetia
{
	public class GenerateClusterDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox listBoxRuns;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBoxGene;
		private System.Windows.Forms.GroupBox groupBoxArray;
		private System.Windows.Forms.RadioButton radioButtonRowU;
		private System.Windows.Forms.RadioButton radioButtonColumnU;
		private System.Windows.Forms.RadioButton radioButtonRowC;
		private System.Windows.Forms.RadioButton radioButtonColumnC;
		private System.Windows.Forms.RadioButton radioButtonRowS;
		private System.Windows.Forms.RadioButton radioButtonColumnS;
		private System.Windows.Forms.GroupBox groupBoxClusterMethod;
		private System.Windows.Forms.RadioButton radioButtonAvgLink;
		private System.Windows.Forms.RadioButton radioButtonCompleteLink;
		private System.Windows.Forms.RadioButton radioButtonSingleLink;
		private System.Windows.Forms.Button buttonGenerate;
		private System.Windows.Forms.CheckBox checkBoxTraining;
		private System.Windows.Forms.CheckBox checkBoxTesting;
		private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.RadioButton radioButtonRowNone;
        private System.Windows.Forms.RadioButton radioButtonColumnNone;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Holds the position that Items.Add returned for each loaded entry, so 0 to n-1 in load
		/// order; SetSelectedRuns walks these positions.
		/// </summary>
		private ArrayList indiciesOfSelections = new ArrayList();
		public GenerateClusterDialog()
		{
			// Starts as Cancel so that any exit other than the Generate button reports Cancel.
			DialogResult = DialogResult.Cancel;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Defaults are training data, uncentered correlation for rows and columns, and average
			// linkage; checking one radio button clears the others in its group box.
			listBoxRuns.Items.Clear();
			checkBoxTraining.Checked = true;
			radioButtonColumnU.Checked = true;
			radioButtonRowU.Checked = true;
			radioButtonAvgLink.Checked = true;
		}
		public bool TestingEnabled
		{
			get
			{
				return checkBoxTesting.Enabled;
			}

			set
			{
				checkBoxTesting.Enabled = value;
			}
		}

		public bool TestingChecked
		{
			get
			{
				return checkBoxTesting.Checked;
			}
		}
		public bool TrainingChecked
		{
			get
			{
				return checkBoxTraining.Checked;
			}
		}
		/// <summary>
		/// Returns 'u', 'c' or 's'; 'n' covers both the None button and the case where nothing is
		/// checked.
		/// </summary>
		public char GeneMetric
		{
			get
			{
				char metric = 'n';

				if( radioButtonRowU.Checked )
				{
					metric = 'u';
				}
				else if( radioButtonRowC.Checked )
				{
					metric = 'c';
				}
				else if( radioButtonRowS.Checked )
				{
					metric = 's';
				}

				return( metric );
			}
		}

		public char ArrayMetric
		{
			get
			{
				char metric = 'n';

				if( radioButtonColumnU.Checked )
				{
					metric = 'u';
				}
				else if( radioButtonColumnC.Checked )
				{
					metric = 'c';
				}
				else if( radioButtonColumnS.Checked )
				{
					metric = 's';
				}

				return( metric );
			}
		}

		/// <summary>
		/// 'a' is the fallback, so average linkage is reported whenever neither complete ('m') nor
		/// single ('s') is checked.
		/// </summary>
		public char ClusterMethod
		{
			get
			{
				char method = 'a';

				if( radioButtonCompleteLink.Checked )
				{
					method = 'm';
				}
				else if( radioButtonSingleLink.Checked )
				{
					method = 's';
				}

				return( method );
			}
		}
		/// <summary>
		/// Each selected item is unboxed as int, so the list must have been filled by SetAllRuns;
		/// GroupsSelected casts to string and needs SetAllGroups.
		/// </summary>
		public ArrayList RunsSelected
		{
			get
			{
				ArrayList indicies = new ArrayList();

				foreach( int i in listBoxRuns.SelectedItems )
				{
					indicies.Add( i );
				}

				return( indicies );
			}
		}

		public ArrayList GroupsSelected
		{
			get
			{
				ArrayList groups = new ArrayList();

				foreach( string i in listBoxRuns.SelectedItems )
				{
					groups.Add( i );
				}

				return( groups );
			}
		}

		public void SetAllGroups( ArrayList allGroups )
		{
			listBoxRuns.Items.Clear();
			indiciesOfSelections.Clear();

			foreach( string runIndex in allGroups  )
			{
				indiciesOfSelections.Add( listBoxRuns.Items.Add( runIndex ) );
			}
		}

		public void SetAllRuns( ArrayList allRuns )
		{
			listBoxRuns.Items.Clear();
			indiciesOfSelections.Clear();

			foreach( int runIndex in allRuns  )
			{
				indiciesOfSelections.Add( listBoxRuns.Items.Add( runIndex ) );
			}
		}

        /// <summary>
        /// With true the list also drops to single selection; false leaves the current mode as it
        /// is, and ShowOptions restores multi-select.
        /// </summary>
        public void HideOptions(bool allowOnlyOneSelect)
		{
			checkBoxTesting.Visible = false;
			checkBoxTraining.Visible = false;

            if (allowOnlyOneSelect)
            {
                listBoxRuns.SelectionMode = SelectionMode.One;
            }
		}
		public void ShowOptions()
		{
			checkBoxTesting.Visible = true;
			checkBoxTraining.Visible = true;
			listBoxRuns.SelectionMode = SelectionMode.MultiSimple;
		}
		/// <summary>
		/// Clears every loaded position, then for each wanted run scans the items and parses their
		/// text as int. Example: runs 3, 7, 9 loaded at positions 0, 1, 2 and selectedRuns {9}
		/// leave only position 2 selected. Items that fail to parse are deselected, and a run that
		/// is not in the list selects nothing.
		/// </summary>
		public void SetSelectedRuns( ArrayList selectedRuns )
		{
			foreach( int index in indiciesOfSelections )
			{
				listBoxRuns.SetSelected( index, false );
			}

			int runNum;

			foreach( int run in selectedRuns )
			{
				foreach( int index in indiciesOfSelections )
				{
					try
					{
						runNum = int.Parse( listBoxRuns.Items[index].ToString() );

						if( runNum == run )
						{
							listBoxRuns.SetSelected( index, true );
							// Stops at the first match, so a number that occurs twice is selected
							// only at its earliest position.
							break;
						}
					}

					catch
					{
						listBoxRuns.SetSelected( index, false );
					}	
				}

			}

			listBoxRuns.Refresh();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listBoxRuns = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxGene = new System.Windows.Forms.GroupBox();
            this.radioButtonRowNone = new System.Windows.Forms.RadioButton();
			this.radioButtonRowS = new System.Windows.Forms.RadioButton();
			this.radioButtonRowC = new System.Windows.Forms.RadioButton();
			this.radioButtonRowU = new System.Windows.Forms.RadioButton();
			this.groupBoxArray = new System.Windows.Forms.GroupBox();
            this.radioButtonColumnNone = new System.Windows.Forms.RadioButton();
			this.radioButtonColumnS = new System.Windows.Forms.RadioButton();
			this.radioButtonColumnC = new System.Windows.Forms.RadioButton();
			this.radioButtonColumnU = new System.Windows.Forms.RadioButton();
			this.groupBoxClusterMethod = new System.Windows.Forms.GroupBox();
			this.radioButtonSingleLink = new System.Windows.Forms.RadioButton();
			this.radioButtonCompleteLink = new System.Windows.Forms.RadioButton();
			this.radioButtonAvgLink = new System.Windows.Forms.RadioButton();
			this.buttonGenerate = new System.Windows.Forms.Button();
			this.checkBoxTraining = new System.Windows.Forms.CheckBox();
			this.checkBoxTesting = new System.Windows.Forms.CheckBox();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxGene.SuspendLayout();
			this.groupBoxArray.SuspendLayout();
			this.groupBoxClusterMethod.SuspendLayout();
			this.SuspendLayout();
			// 
			// listBoxRuns
			// 
			this.listBoxRuns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listBoxRuns.ItemHeight = 16;
			this.listBoxRuns.Location = new System.Drawing.Point(10, 37);
			this.listBoxRuns.Name = "listBoxRuns";
			this.listBoxRuns.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.listBoxRuns.Size = new System.Drawing.Size(134, 212);
			this.listBoxRuns.TabIndex = 0;
			this.listBoxRuns.SelectedIndexChanged += new System.EventHandler(this.selIndChng);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(10, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(153, 19);
			this.label1.TabIndex = 1;
			this.label1.Text = "Models (runs) Available:";
			// 
			// groupBoxGene
			// 
			this.groupBoxGene.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxGene.Controls.Add(this.radioButtonRowNone);
			this.groupBoxGene.Controls.Add(this.radioButtonRowS);
			this.groupBoxGene.Controls.Add(this.radioButtonRowC);
			this.groupBoxGene.Controls.Add(this.radioButtonRowU);
			this.groupBoxGene.Location = new System.Drawing.Point(154, 9);
			this.groupBoxGene.Name = "groupBoxGene";
			this.groupBoxGene.Size = new System.Drawing.Size(220, 139);
			this.groupBoxGene.TabIndex = 2;
			this.groupBoxGene.TabStop = false;
			this.groupBoxGene.Text = "Row (\'gene\') Similarity Metric";
			// 
            // radioButtonRowNone
            // 
            this.radioButtonRowNone.Location = new System.Drawing.Point(19, 111);
            this.radioButtonRowNone.Name = "radioButtonRowNone";
            this.radioButtonRowNone.Size = new System.Drawing.Size(192, 18);
            this.radioButtonRowNone.TabIndex = 3;
            this.radioButtonRowNone.Text = "None";
            // 
			// radioButtonRowS
			// 
			this.radioButtonRowS.Location = new System.Drawing.Point(19, 74);
			this.radioButtonRowS.Name = "radioButtonRowS";
			this.radioButtonRowS.Size = new System.Drawing.Size(192, 37);
			this.radioButtonRowS.TabIndex = 2;
			this.radioButtonRowS.Text = "Spearman Rank Correlation";
			// 
			// radioButtonRowC
			// 
			this.radioButtonRowC.Location = new System.Drawing.Point(19, 55);
			this.radioButtonRowC.Name = "radioButtonRowC";
			this.radioButtonRowC.Size = new System.Drawing.Size(192, 19);
			this.radioButtonRowC.TabIndex = 1;
			this.radioButtonRowC.Text = "Centered Correlation";
			// 
			// radioButtonRowU
			// 
			this.radioButtonRowU.Location = new System.Drawing.Point(19, 28);
			this.radioButtonRowU.Name = "radioButtonRowU";
			this.radioButtonRowU.Size = new System.Drawing.Size(192, 18);
			this.radioButtonRowU.TabIndex = 0;
			this.radioButtonRowU.Text = "Uncentered Correlation";
			// 
			// groupBoxArray
			// 
			this.groupBoxArray.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxArray.Controls.Add(this.radioButtonColumnNone);
			this.groupBoxArray.Controls.Add(this.radioButtonColumnS);
			this.groupBoxArray.Controls.Add(this.radioButtonColumnC);
			this.groupBoxArray.Controls.Add(this.radioButtonColumnU);
			this.groupBoxArray.Location = new System.Drawing.Point(384, 9);
			this.groupBoxArray.Name = "groupBoxArray";
			this.groupBoxArray.Size = new System.Drawing.Size(221, 139);
			this.groupBoxArray.TabIndex = 3;
			this.groupBoxArray.TabStop = false;
			this.groupBoxArray.Text = "Column (\'array\') Similarity Metric";
			// 
            // radioButtonColumnNone
            // 
            this.radioButtonColumnNone.Location = new System.Drawing.Point(19, 111);
            this.radioButtonColumnNone.Name = "radioButtonColumnNone";
            this.radioButtonColumnNone.Size = new System.Drawing.Size(192, 18);
            this.radioButtonColumnNone.TabIndex = 4;
            this.radioButtonColumnNone.Text = "None";
            // 
			// radioButtonColumnS
			// 
			this.radioButtonColumnS.Location = new System.Drawing.Point(19, 74);
			this.radioButtonColumnS.Name = "radioButtonColumnS";
			this.radioButtonColumnS.Size = new System.Drawing.Size(192, 37);
			this.radioButtonColumnS.TabIndex = 2;
			this.radioButtonColumnS.Text = "Spearman Rank Correlation";
			// 
			// radioButtonColumnC
			// 
			this.radioButtonColumnC.Location = new System.Drawing.Point(19, 55);
			this.radioButtonColumnC.Name = "radioButtonColumnC";
			this.radioButtonColumnC.Size = new System.Drawing.Size(192, 19);
			this.radioButtonColumnC.TabIndex = 1;
			this.radioButtonColumnC.Text = "Centered Correlation";
			// 
			// radioButtonColumnU
			// 
			this.radioButtonColumnU.Location = new System.Drawing.Point(19, 28);
			this.radioButtonColumnU.Name = "radioButtonColumnU";
			this.radioButtonColumnU.Size = new System.Drawing.Size(192, 18);
			this.radioButtonColumnU.TabIndex = 0;
			this.radioButtonColumnU.Text = "Uncentered Correlation";
			// 
			// groupBoxClusterMethod
			// 
			this.groupBoxClusterMethod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxClusterMethod.Controls.Add(this.radioButtonSingleLink);
			this.groupBoxClusterMethod.Controls.Add(this.radioButtonCompleteLink);
			this.groupBoxClusterMethod.Controls.Add(this.radioButtonAvgLink);
			this.groupBoxClusterMethod.Location = new System.Drawing.Point(154, 157);
			this.groupBoxClusterMethod.Name = "groupBoxClusterMethod";
			this.groupBoxClusterMethod.Size = new System.Drawing.Size(220, 111);
			this.groupBoxClusterMethod.TabIndex = 4;
			this.groupBoxClusterMethod.TabStop = false;
			this.groupBoxClusterMethod.Text = "Clustering Method";
			// 
			// radioButtonSingleLink
			// 
			this.radioButtonSingleLink.Location = new System.Drawing.Point(19, 83);
			this.radioButtonSingleLink.Name = "radioButtonSingleLink";
			this.radioButtonSingleLink.Size = new System.Drawing.Size(192, 19);
			this.radioButtonSingleLink.TabIndex = 2;
			this.radioButtonSingleLink.Text = "Single Linkage";
			// 
			// radioButtonCompleteLink
			// 
			this.radioButtonCompleteLink.Location = new System.Drawing.Point(19, 55);
			this.radioButtonCompleteLink.Name = "radioButtonCompleteLink";
			this.radioButtonCompleteLink.Size = new System.Drawing.Size(192, 19);
			this.radioButtonCompleteLink.TabIndex = 1;
			this.radioButtonCompleteLink.Text = "Complete Linkage";
			// 
			// radioButtonAvgLink
			// 
			this.radioButtonAvgLink.Location = new System.Drawing.Point(19, 28);
			this.radioButtonAvgLink.Name = "radioButtonAvgLink";
			this.radioButtonAvgLink.Size = new System.Drawing.Size(192, 18);
			this.radioButtonAvgLink.TabIndex = 0;
			this.radioButtonAvgLink.Text = "Average Linkage";
			// 
			// buttonGenerate
			// 
			this.buttonGenerate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonGenerate.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonGenerate.Location = new System.Drawing.Point(384, 231);
			this.buttonGenerate.Name = "buttonGenerate";
			this.buttonGenerate.Size = new System.Drawing.Size(125, 37);
			this.buttonGenerate.TabIndex = 7;
			this.buttonGenerate.Text = "&Generate Cluster";
			this.buttonGenerate.Click += new System.EventHandler(this.buttonGenerate_Click);
			// 
			// checkBoxTraining
			// 
			this.checkBoxTraining.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.checkBoxTraining.Location = new System.Drawing.Point(394, 166);
			this.checkBoxTraining.Name = "checkBoxTraining";
			this.checkBoxTraining.Size = new System.Drawing.Size(115, 19);
			this.checkBoxTraining.TabIndex = 5;
			this.checkBoxTraining.Text = "Training Data";
			// 
			// checkBoxTesting
			// 
			this.checkBoxTesting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.checkBoxTesting.Location = new System.Drawing.Point(394, 194);
			this.checkBoxTesting.Name = "checkBoxTesting";
			this.checkBoxTesting.Size = new System.Drawing.Size(115, 18);
			this.checkBoxTesting.TabIndex = 6;
			this.checkBoxTesting.Text = "Testing Data";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(518, 240);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(87, 28);
			this.buttonCancel.TabIndex = 8;
			this.buttonCancel.Text = "&Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// GenerateClusterDialog
			// 
			this.AcceptButton = this.buttonGenerate;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(616, 276);
			this.ControlBox = false;
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.checkBoxTesting);
			this.Controls.Add(this.checkBoxTraining);
			this.Controls.Add(this.buttonGenerate);
			this.Controls.Add(this.groupBoxClusterMethod);
			this.Controls.Add(this.groupBoxArray);
			this.Controls.Add(this.groupBoxGene);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.listBoxRuns);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "GenerateClusterDialog";
			this.ShowInTaskbar = false;
			this.Text = "Generate Clustering";
			this.groupBoxGene.ResumeLayout(false);
			this.groupBoxArray.ResumeLayout(false);
			this.groupBoxClusterMethod.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void selIndChng(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Sets OK and hides the form, which leaves it to the caller to read the getters.
		/// </summary>
		private void buttonGenerate_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			this.Hide();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
