using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DataSetInfo = Zalbetia.ProjectData.DataSetInfo;

namespace Zalbetia
{
	/// <summary>
	/// This is defines the panel showing patient sets and patient data to the user.
	/// </summary>
	public class DataSetPanel : System.Windows.Forms.UserControl
	{
	    /// <summary>
	    /// Flag set while the panel is loading a DataSet.
	    /// </summary>
		bool isLoading;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Label used to show which column to average by.
		/// </summary>
		private System.Windows.Forms.Label labelAvgBy;
		/// <summary>
		/// Combo box used to selecte which column to average by.
		/// </summary>
		internal System.Windows.Forms.ComboBox comboBoxAvgBy;
		/// <summary>
		/// button used to log2 the columns selected.
		/// </summary>
		internal System.Windows.Forms.Button buttonLog2;
		/// <summary>
		/// button used to log10 the columns selected.
		/// </summary>
		internal System.Windows.Forms.Button buttonLog10;
		/// <summary>
		/// check box used to select raw, unnormalized data.
		/// </summary>
		internal System.Windows.Forms.CheckBox checkBoxRaw;
		/// <summary>
		/// label used to show the directory path this project is stored.
		/// </summary>
		private System.Windows.Forms.Label dataPath;
        private DataSetView listDataSetView;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public DataSetPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.labelAvgBy = new System.Windows.Forms.Label();
            this.comboBoxAvgBy = new System.Windows.Forms.ComboBox();
            this.buttonLog2 = new System.Windows.Forms.Button();
            this.buttonLog10 = new System.Windows.Forms.Button();
            this.checkBoxRaw = new System.Windows.Forms.CheckBox();
            this.dataPath = new System.Windows.Forms.Label();
            this.listDataSetView = new DataSetView();
            this.SuspendLayout();
            // 
            // labelAvgBy
            // 
            this.labelAvgBy.Location = new System.Drawing.Point(392, 24);
            this.labelAvgBy.Name = "labelAvgBy";
            this.labelAvgBy.Size = new System.Drawing.Size(64, 24);
            this.labelAvgBy.TabIndex = 16;
            this.labelAvgBy.Text = "Average by:";
            this.labelAvgBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelAvgBy.Visible = false;
            // 
            // comboBoxAvgBy
            // 
            this.comboBoxAvgBy.Location = new System.Drawing.Point(456, 24);
            this.comboBoxAvgBy.Name = "comboBoxAvgBy";
            this.comboBoxAvgBy.Size = new System.Drawing.Size(88, 21);
            this.comboBoxAvgBy.TabIndex = 15;
            this.comboBoxAvgBy.Visible = false;
            // 
            // buttonLog2
            // 
            this.buttonLog2.Location = new System.Drawing.Point(192, 24);
            this.buttonLog2.Name = "buttonLog2";
            this.buttonLog2.Size = new System.Drawing.Size(88, 24);
            this.buttonLog2.TabIndex = 13;
            this.buttonLog2.Text = "Log (2) data";
            this.buttonLog2.Visible = false;
            // 
            // buttonLog10
            // 
            this.buttonLog10.Location = new System.Drawing.Point(288, 24);
            this.buttonLog10.Name = "buttonLog10";
            this.buttonLog10.Size = new System.Drawing.Size(96, 24);
            this.buttonLog10.TabIndex = 14;
            this.buttonLog10.Text = "Log (10) data";
            this.buttonLog10.Visible = false;
            // 
            // checkBoxRaw
            // 
            this.checkBoxRaw.Checked = true;
            this.checkBoxRaw.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxRaw.Location = new System.Drawing.Point(8, 24);
            this.checkBoxRaw.Name = "checkBoxRaw";
            this.checkBoxRaw.Size = new System.Drawing.Size(184, 24);
            this.checkBoxRaw.TabIndex = 12;
            this.checkBoxRaw.Text = "Unnormalized data (not logged)";
            this.checkBoxRaw.Visible = false;
            // 
            // dataPath
            // 
            this.dataPath.Dock = System.Windows.Forms.DockStyle.Top;
            this.dataPath.Location = new System.Drawing.Point(0, 0);
            this.dataPath.Name = "dataPath";
            this.dataPath.Size = new System.Drawing.Size(552, 16);
            this.dataPath.TabIndex = 10;
            this.dataPath.Text = "Add a DataSet to begin";
            // 
            // listDataSetView
            // 
            this.listDataSetView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listDataSetView.FullRowSelect = true;
            this.listDataSetView.Location = new System.Drawing.Point(8, 56);
            this.listDataSetView.Name = "listDataSetView";
            this.listDataSetView.Size = new System.Drawing.Size(536, 88);
            this.listDataSetView.TabIndex = 0;
            this.listDataSetView.View = System.Windows.Forms.View.Details;
            // 
            // DataSetPanel
            // 
            this.Controls.Add(this.labelAvgBy);
            this.Controls.Add(this.comboBoxAvgBy);
            this.Controls.Add(this.buttonLog2);
            this.Controls.Add(this.buttonLog10);
            this.Controls.Add(this.checkBoxRaw);
            this.Controls.Add(this.dataPath);
            this.Controls.Add(this.listDataSetView);
            this.Name = "DataSetPanel";
            this.Size = new System.Drawing.Size(552, 152);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// This method is called when a DataSet is selected in the ProjectPanel.
		/// It loads the data for the selected DataSet into the Panel.
		/// </summary>
		/// <param name="dsi">DataSetInfo to load from</param>
		public void LoadDataSetPanel(DataSetInfo dsi)
		{
		 	
			// SetData has to run before SetInfo, because SetInfo throws when no DataSet is
			// attached. SetData also resets the columns and any sort.
			listDataSetView.SetData(dsi.Data);
            if (dsi.MainSet != null)
            {
                listDataSetView.SetInfo(dsi.MainSet);
            }
			
			(this.comboBoxAvgBy).Visible = true;	
			(this.labelAvgBy).Visible = true;		
			(this.checkBoxRaw).Visible = true;		
			(this.buttonLog10).Visible = true;	
			(this.buttonLog2).Visible = true;	

			(this.dataPath).Text = dsi.DataPath;

			// add info set column names to comboBox
			comboBoxAvgBy.Items.Clear(); // clears previous ones
			// The combo box is filled from the view's column headers, and these only go beyond
			// "Columns" once an info set has been applied. The empty first entry lets the user
			// choose no averaging column.
			if (dsi.MainSet != null)
			{
				this.comboBoxAvgBy.Text = "";
                this.comboBoxAvgBy.Items.Add("");
				foreach (ColumnHeader ch in this.listDataSetView.Columns)
				{
					// "Columns" is the fixed first header that holds the data column names, not an
					// info-set column, so it is never offered for averaging.
					if (!ch.Text.Equals("Columns"))
					{
						this.comboBoxAvgBy.Items.Add(ch.Text);
					}
				}
			}

			
			// handles situation where only one raw or log1 because otherwise only
			// scaling these will not be represented
			this.isLoading = true;
			// isLoading is raised around these check box changes so handlers can use IsLoading to
			// tell them apart from user clicks. With both raw and log data the box is disabled and
			// keeps its previous state. With only one kind it is forced to match and left enabled.
			// With neither it is left untouched.
			if (dsi.HasRaw && dsi.HasLog)
			{
				this.checkBoxRaw.Enabled = false;
			}
			else if (dsi.HasRaw && !dsi.HasLog)
			{
				this.checkBoxRaw.Checked = true;
				this.checkBoxRaw.Enabled = true;
			}
			else if (!dsi.HasRaw && dsi.HasLog)
			{
				this.checkBoxRaw.Checked = false;
				this.checkBoxRaw.Enabled = true;
			}
			this.isLoading = false;
			this.TabStop = true;
			this.BringToFront();

		}

		/// <summary>
		/// Get handle for "isLoading"
		/// </summary>
		public bool IsLoading
		{
			get { return this.isLoading; }
		}

		/// <summary>
		/// this method is called by the highest level GUI to clear the display.  it is called, most
		/// notably, when the project is closed so that no DataSets are displayed.
		/// </summary>
		public void Clear() 
		{
			// This hides exactly the controls that LoadDataSetPanel shows, so the panel goes back
			// to its initial look.
			this.labelAvgBy.Visible = false;		
			this.buttonLog2.Visible = false;	
			this.buttonLog10.Visible = false;	
			this.checkBoxRaw.Visible = false;		
			this.comboBoxAvgBy.Visible = false;		
			this.dataPath.Text = "";

			// erase all columns and all rows
			this.listDataSetView.Clear();			
		}


        /// <summary>
		/// returns the list of names of all columns selected in this panel.
		/// All column information is displayed, but only what is selected is returned.
		/// </summary>
		/// <returns>names of selected columns.</returns>
		public ArrayList GetColumnNames()
		{
			ArrayList retVal = new ArrayList();
            // Names come back in the list's current order, which a column-header sort can change,
            // not in the order they were clicked. The list is empty when nothing is selected.
            foreach (ListViewItem lvi in this.listDataSetView.Items)
			{
				if (lvi.Selected)
				{
					retVal.Add(lvi.Text);
				}
			}
			return retVal;
		}


	} // end class
} // end package Zalbetia
