/*
 * Collects the inputs for a Distance run from the project tree and runs it, giving one result for
 * each pairing of a criteria manager with a training group or a training-testing pair.
 * LoadDistancePanel fills the lists from the data-set node above the tree's selected node, and it
 * fills the combo box from the tree's root nodes; changing the combo box refills the testing
 * groups. The run button checks the selection with ValidateGroups, then opens a DoubleProgress
 * dialog that calls callButtonDistance, which loops over the selections and calls DistanceRun for
 * each combination. DistanceRun writes its files under the data set's folder, builds a
 * SummaryPercentages and adds it to the tree under the node that was selected when the run began.
 * The fields tree, topNode, distanceNode and datasetType hold state shared by these steps, and
 * they are only set once LoadDistancePanel has run.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Diagnostics;
using System.IO;

namespace Zalbetia
{
	/// <summary>
	/// Interface for Distance panel.  Gathers user input and controls the Distance progress bars.
	/// </summary>
	public class DistancePanel : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Project tree handed in by LoadDistancePanel; its SelectedNode and Parent are used both
        /// when loading and when results are added.
        /// </summary>
        private System.Windows.Forms.TreeView tree;
        /// <summary>
        /// Data-set node, the parent of the node selected at load time; its Tag is cast to
        /// ProjectData.DataSetInfo for the data paths and the SumPcts list.
        /// </summary>
        private System.Windows.Forms.TreeNode topNode;
        /// <summary>
        /// Tree node selected when Run Distance was clicked; every result node of that run is added
        /// under it, even if the selection changes during the run.
        /// </summary>
        private System.Windows.Forms.TreeNode distanceNode = null;
        /// <summary>
        /// Passed to formWFCCM.CreateIDataSet so that training and testing data sets are built with
        /// the same implementation.
        /// </summary>
        private formWFCCM.DataSetImplementation datasetType;
        #region GUI
        private System.Windows.Forms.ComboBox comboBoxTestingDataSet;
        private System.Windows.Forms.ListBox listBoxTestingGroups;
        private System.Windows.Forms.ListBox listBoxTrainingGroups;
        private System.Windows.Forms.Button buttonSelectAllTestingGroups;
        private System.Windows.Forms.Button buttonClearTestingGroups;
        private System.Windows.Forms.Button buttonClearTrainingGroups;
        private System.Windows.Forms.Button buttonSelectAllTrainingGroups;
        private System.Windows.Forms.ListBox listBoxCriteriaManagers;
        private System.Windows.Forms.Button buttonDistance;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label label4;
        #endregion GUI

        #region Constructors and Destructors

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not when called from a
			// finalizer.
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
        }
        /// <summary>
        /// Hides the testing datagrouping fields until the user chooses to use them.
        /// </summary>
        public DistancePanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // Testing controls stay off until LoadDistancePanel has a data set to fill them from.
            listBoxTestingGroups.Enabled = false;
            buttonSelectAllTestingGroups.Enabled = false;
            buttonClearTestingGroups.Enabled = false;
            comboBoxTestingDataSet.Enabled = false;
        }
        #endregion Constructors and Destructors
        #region Designer Generated Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.comboBoxTestingDataSet = new System.Windows.Forms.ComboBox();
            this.listBoxTestingGroups = new System.Windows.Forms.ListBox();
            this.listBoxTrainingGroups = new System.Windows.Forms.ListBox();
            this.buttonSelectAllTestingGroups = new System.Windows.Forms.Button();
            this.buttonClearTestingGroups = new System.Windows.Forms.Button();
            this.buttonClearTrainingGroups = new System.Windows.Forms.Button();
            this.buttonSelectAllTrainingGroups = new System.Windows.Forms.Button();
            this.listBoxCriteriaManagers = new System.Windows.Forms.ListBox();
            this.buttonDistance = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // comboBoxTestingDataSet
            // 
            this.comboBoxTestingDataSet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTestingDataSet.Location = new System.Drawing.Point(96, 8);
            this.comboBoxTestingDataSet.Name = "comboBoxTestingDataSet";
            this.comboBoxTestingDataSet.Size = new System.Drawing.Size(121, 24);
            this.comboBoxTestingDataSet.TabIndex = 0;
            this.comboBoxTestingDataSet.SelectedIndexChanged += new System.EventHandler(this.comboBoxTestingDataSet_SelectedIndexChanged);
            // 
            // listBoxTestingGroups
            // 
            this.listBoxTestingGroups.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxTestingGroups.ItemHeight = 16;
            this.listBoxTestingGroups.Location = new System.Drawing.Point(8, 56);
            this.listBoxTestingGroups.Name = "listBoxTestingGroups";
            this.listBoxTestingGroups.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxTestingGroups.Size = new System.Drawing.Size(120, 148);
            this.listBoxTestingGroups.TabIndex = 1;
            // 
            // listBoxTrainingGroups
            // 
            this.listBoxTrainingGroups.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxTrainingGroups.ItemHeight = 16;
            this.listBoxTrainingGroups.Location = new System.Drawing.Point(136, 56);
            this.listBoxTrainingGroups.Name = "listBoxTrainingGroups";
            this.listBoxTrainingGroups.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxTrainingGroups.Size = new System.Drawing.Size(120, 148);
            this.listBoxTrainingGroups.TabIndex = 4;
            // 
            // buttonSelectAllTestingGroups
            // 
            this.buttonSelectAllTestingGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSelectAllTestingGroups.Location = new System.Drawing.Point(8, 224);
            this.buttonSelectAllTestingGroups.Name = "buttonSelectAllTestingGroups";
            this.buttonSelectAllTestingGroups.Size = new System.Drawing.Size(64, 23);
            this.buttonSelectAllTestingGroups.TabIndex = 2;
            this.buttonSelectAllTestingGroups.Text = "Select All";
            this.buttonSelectAllTestingGroups.Click += new System.EventHandler(this.buttonSelectAllTestingGroups_Click);
            // 
            // buttonClearTestingGroups
            // 
            this.buttonClearTestingGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonClearTestingGroups.Location = new System.Drawing.Point(72, 224);
            this.buttonClearTestingGroups.Name = "buttonClearTestingGroups";
            this.buttonClearTestingGroups.Size = new System.Drawing.Size(56, 23);
            this.buttonClearTestingGroups.TabIndex = 3;
            this.buttonClearTestingGroups.Text = "Clear";
            this.buttonClearTestingGroups.Click += new System.EventHandler(this.buttonClearTestingGroups_Click);
            // 
            // buttonClearTrainingGroups
            // 
            this.buttonClearTrainingGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonClearTrainingGroups.Location = new System.Drawing.Point(200, 224);
            this.buttonClearTrainingGroups.Name = "buttonClearTrainingGroups";
            this.buttonClearTrainingGroups.Size = new System.Drawing.Size(56, 23);
            this.buttonClearTrainingGroups.TabIndex = 6;
            this.buttonClearTrainingGroups.Text = "Clear";
            this.buttonClearTrainingGroups.Click += new System.EventHandler(this.buttonClearTrainingGroups_Click);
            // 
            // buttonSelectAllTrainingGroups
            // 
            this.buttonSelectAllTrainingGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSelectAllTrainingGroups.Location = new System.Drawing.Point(136, 224);
            this.buttonSelectAllTrainingGroups.Name = "buttonSelectAllTrainingGroups";
            this.buttonSelectAllTrainingGroups.Size = new System.Drawing.Size(64, 23);
            this.buttonSelectAllTrainingGroups.TabIndex = 5;
            this.buttonSelectAllTrainingGroups.Text = "Select All";
            this.buttonSelectAllTrainingGroups.Click += new System.EventHandler(this.buttonSelectAllTrainingGroups_Click);
            // 
            // listBoxCriteriaManagers
            // 
            this.listBoxCriteriaManagers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxCriteriaManagers.ItemHeight = 16;
            this.listBoxCriteriaManagers.Location = new System.Drawing.Point(264, 56);
            this.listBoxCriteriaManagers.Name = "listBoxCriteriaManagers";
            this.listBoxCriteriaManagers.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxCriteriaManagers.Size = new System.Drawing.Size(120, 148);
            this.listBoxCriteriaManagers.TabIndex = 8;
            // 
            // buttonDistance
            // 
            this.buttonDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDistance.Location = new System.Drawing.Point(280, 240);
            this.buttonDistance.Name = "buttonDistance";
            this.buttonDistance.Size = new System.Drawing.Size(88, 23);
            this.buttonDistance.TabIndex = 9;
            this.buttonDistance.Text = "Run Distance";
            this.buttonDistance.Click += new System.EventHandler(this.buttonDistance_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 16);
            this.label1.TabIndex = 13;
            this.label1.Text = "Testing Groups";
            this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(136, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 16);
            this.label2.TabIndex = 14;
            this.label2.Text = "Training Groups";
            this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(264, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 16);
            this.label3.TabIndex = 15;
            this.label3.Text = "Criteria Managers";
            this.label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 8);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(88, 24);
            this.label4.TabIndex = 16;
            this.label4.Text = "Testing Data Set";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DistancePanel
            // 
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonDistance);
            this.Controls.Add(this.listBoxCriteriaManagers);
            this.Controls.Add(this.listBoxTrainingGroups);
            this.Controls.Add(this.buttonSelectAllTrainingGroups);
            this.Controls.Add(this.buttonClearTrainingGroups);
            this.Controls.Add(this.comboBoxTestingDataSet);
            this.Controls.Add(this.buttonSelectAllTestingGroups);
            this.Controls.Add(this.listBoxTestingGroups);
            this.Controls.Add(this.buttonClearTestingGroups);
            this.Name = "DistancePanel";
            this.Size = new System.Drawing.Size(392, 264);
            this.ResumeLayout(false);

		}
		#endregion Designer Generated Code
        #region Main Public Methods

		/// <summary>
		/// Initializes and populates the fields in the panel based on the selected item in the project tree.
		/// </summary>
		/// <param name="tree">The project tree in the parent form.</param>
        public void LoadDistancePanel(TreeView tree, formWFCCM.DataSetImplementation datasetType)
        {
            // Stored for callButtonDistance and DistanceRun, which run later and read these fields
            // instead of parameters.
            this.datasetType = datasetType;
            this.tree = tree;
			// Needs a selected node that has a parent; the parent is taken as the data set whose
			// Groups and Criteria folders are listed below.
			topNode = this.tree.SelectedNode.Parent;
            comboBoxTestingDataSet.Items.Clear();
            // Items are TreeNode objects, so DisplayMember "Text" shows the node labels while
            // SelectedItem still gives the node and its Tag.
            comboBoxTestingDataSet.DisplayMember = "Text";
            //fill combobox with dataset items
            foreach (TreeNode item in this.tree.Nodes)
            {
                // Root nodes are listed as candidate testing data sets; callButtonDistance later
                // casts the chosen node's Tag to ProjectData.DataSetInfo.
                comboBoxTestingDataSet.Items.Add(item);
            }
            //set the default selected item
            if (comboBoxTestingDataSet.Items.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged, which fills the testing groups
                // list, so topNode has to be assigned before this line.
                comboBoxTestingDataSet.SelectedIndex = 0;
            }
            // Training and criteria lists are rebuilt from scratch on each load, which drops any
            // earlier selection.
            listBoxTrainingGroups.Items.Clear();
            listBoxTrainingGroups.DisplayMember = "Text";
            listBoxCriteriaManagers.Items.Clear();
            listBoxCriteriaManagers.DisplayMember = "Text";
            //fill the training groups list box with nodes that contain creterias
            foreach (TreeNode item in topNode.Nodes)
            {
                // Only the folders labelled exactly "Groups" and "Criteria" are read; other
                // children of the data-set node are ignored.
                if (item.Text == "Groups")
                {
                    foreach (TreeNode grp in item.Nodes)
                    {
                        // A group qualifies for training only if it has child nodes; the run looks
                        // among those children for one labelled "Scores".
                        if (grp.Nodes.Count>0)
                        {
                            listBoxTrainingGroups.Items.Add(grp);
                        }
                    }
                }
                if (item.Text == "Criteria")
                {
                    foreach (TreeNode cm in item.Nodes)
                    {
                        // Every node in the Criteria folder is listed; its Tag is later cast to
                        // CriteriaManager.
                        listBoxCriteriaManagers.Items.Add(cm);
                    }
                }
            }
            // Nothing else turns the testing controls on: once the panel is loaded they are
            // offered, and a run without a testing selection still uses training groups only.
            listBoxTestingGroups.Enabled = true;
            buttonSelectAllTestingGroups.Enabled = true;
            buttonClearTestingGroups.Enabled = true;
            comboBoxTestingDataSet.Enabled = true;
            TabStop = true;
            // Brings the panel above any sibling panels sharing the same parent.
            this.BringToFront();
        }
        #endregion Main Public Methods
        #region GUI Event Functions

        /// <summary>
        /// Selects all of the testing groups.
        /// </summary>
        private void buttonSelectAllTestingGroups_Click(object sender, System.EventArgs e)
		{
			// SetSelected works on each index because the list uses MultiExtended selection.
			for (int index = 0; index < listBoxTestingGroups.Items.Count; index++)
			{
				//selects item
				listBoxTestingGroups.SetSelected(index, true);
			}
        }
        /// <summary>
        /// Clears the selected testing groups.
        /// </summary>
        private void buttonClearTestingGroups_Click(object sender, System.EventArgs e)
		{
			// Deselects all testing groups, which makes ValidateGroups return 1 so that a run uses
			// training groups only.
			listBoxTestingGroups.ClearSelected();
        }
        /// <summary>
        /// Selects all of the training groups.
        /// </summary>
        private void buttonSelectAllTrainingGroups_Click(object sender, System.EventArgs e)
		{
			// Selects every training group; with no testing groups this yields one run per group
			// for each selected manager.
			for (int index = 0; index < listBoxTrainingGroups.Items.Count; index++)
			{
				//selects item
				listBoxTrainingGroups.SetSelected(index, true);
			}
        }
        /// <summary>
        /// Clears the selected training groups.
        /// </summary>
        private void buttonClearTrainingGroups_Click(object sender, System.EventArgs e)
		{
			// With no training group selected, ValidateGroups rejects the run.
			listBoxTrainingGroups.ClearSelected();
        }
        
        /// <summary>
        /// Validates the user input, and starts the Distance process with a progress bar.
        /// </summary>
        private void buttonDistance_Click(object sender, System.EventArgs e)
        {
            // Captured before validation so that the result nodes go under this node even if the
            // tree selection moves later.
            distanceNode = tree.SelectedNode;
            // Zero means ValidateGroups has already shown its error message, so returning is
            // enough.
            int selectType = ValidateGroups();
			if (selectType == 0)
			{
				return;
            }
            // A run needs at least one criteria manager, because the loops in callButtonDistance
            // go over the selected managers.
            if (listBoxCriteriaManagers.SelectedItems.Count == 0)
            {
                MessageBox.Show(this, "You must select a Criteria Manager.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The dialog is shown modally; callButtonDistance is given to it through the RunMe
            // delegate and reports progress back through Invoke calls on the dialog.
            DoubleProgress distanceProgress = new DoubleProgress();
            DoubleProgress.RunMe distanceThread = new DoubleProgress.RunMe(callButtonDistance);
            distanceProgress.SetThreadFunction(distanceThread);
            distanceProgress.ShowDialog(this);
		}

        /// <summary>
        /// Worker body of a run: it picks data sets, loops over selections according to
        /// ValidateGroups, and closes the progress dialog when the loops finish or an exception
        /// occurs.
        /// </summary>
        internal void callButtonDistance(DoubleProgress distanceProgress)
        {
            try
            {
                // The selection type is computed again here from the same list selections the
                // click validated.
                int selectType = ValidateGroups();
                if (tree.Tag == null)
                {
                    MessageBox.Show("Tag not set!");
                }
                // The run's files go beside the data set, where the result views read them.
                string wkDir = new FileInfo(((ProjectData.DataSetInfo)topNode.Tag).DataPath).DirectoryName;

                //keep track of pct2 for each criteria
                SortedList pct2 = new SortedList();

                //keep track of distance critieria names for later iterations
                ArrayList critNames = new ArrayList();
                // The result lists of cutoff managers are grouped in pct2 by manager name and then
                // by training or pair name; critNames and trainNames record the keys in the order
                // they were added.
                ArrayList trainNames = new ArrayList();

                //initialize progress bar
                int innerCount = 0;

		        // Training data set, loaded from the LogPath of the data set being worked on.
		        IDataSet ds = null;

                //create appropriate dataset
                ds = formWFCCM.CreateIDataSet(((ProjectData.DataSetInfo)topNode.Tag).LogPath,datasetType);
                // Testing data is loaded only when testing groups are selected; otherwise tds
                // stays null and DistanceRun writes no test output.
                IDataSet tds = null;
                if (listBoxTestingGroups.SelectedItems.Count > 0)
                {
                    // When the testing data set is the same log as the training one, ds is reused
                    // rather than loaded a second time.
                    if (((ProjectData.DataSetInfo)topNode.Tag).LogPath != ((ProjectData.DataSetInfo)((TreeNode)comboBoxTestingDataSet.SelectedItem).Tag).LogPath)
                    {
                        tds = formWFCCM.CreateIDataSet(((ProjectData.DataSetInfo)((TreeNode)comboBoxTestingDataSet.SelectedItem).Tag).LogPath, datasetType);
                    }
                    else
                    {
                        tds = ds;
                    }
                }

                //do Distance on the correct set of selected items
			    switch (selectType)
			    {
				    // Outer total = training groups × managers; for example 3 training groups and
				    // 2 managers give 6 outer steps.
				    case 1: //no selected testing groups - only uses the training groups and criteria managers
                        distanceProgress.Invoke(new DoubleProgress.dSetOuterTotal(distanceProgress.setOuterTotal), new object[] { listBoxTrainingGroups.SelectedItems.Count * listBoxCriteriaManagers.SelectedItems.Count });
					    foreach (TreeNode cNode in listBoxCriteriaManagers.SelectedItems)
					    {
						    // A CutoffManager gets a new inner SortedList keyed by its name;
						    // SortedList.Add throws on a duplicate key, which the catch below
						    // reports.
						    CriteriaManager cm = (CriteriaManager)cNode.Tag;
                            //initialize SortedList to keep track of pct2 for each criteria
                            //key names are stored in critNames
                            if (cm is CutoffManager)
                            {
                                pct2.Add(cm.Name, new SortedList());
                                critNames.Add(cm);
                            }
						    foreach (TreeNode tNode in listBoxTrainingGroups.SelectedItems)
						    {
							    DataGrouping dg = (DataGrouping)tNode.Tag;
							    Score rkscr = null;
							    // The last child labelled "Scores" supplies the Score object
							    // passed to DistanceRun; if none is found, rkscr stays null.
							    foreach (TreeNode scr in tNode.Nodes)
							    {
								    if (scr.Text == "Scores")
								    {
									    rkscr = new Score((Score)scr.Tag);
								    }
							    }
							    // Calls the overload without testing data, so only train output is
							    // written.
							    ArrayList p2s = DistanceRun(distanceProgress, ds, dg, rkscr, cm, wkDir);
                                if (cm is CutoffManager)
                                {
                                    ((SortedList)pct2[cm.Name]).Add(dg.Name, p2s);
                                    if (!trainNames.Contains(dg.Name))
                                    {
                                        trainNames.Add(dg.Name);
                                    }
                                }
                                // break leaves only the training-group loop; the manager loop goes
                                // on to its next manager.
                                if (distanceProgress.breakPressed)
							    {
								    break;
							    }
                                // The outer bar advances by one for each finished run; innerCount
                                // runs across all managers.
                                distanceProgress.Invoke(new DoubleProgress.dSetOuter(distanceProgress.setOuter), new object[] { ++innerCount });
						    }
					    }
                    break;
				    // Both cases run every training group against every selected testing group.
				    case 2: //training groups < testing groups
				    case 3: //training groups > testing groups
                        // Outer total = training × testing × managers; for example 4 training, 1
                        // testing and 2 managers give 8.
                        distanceProgress.Invoke(new DoubleProgress.dSetOuterTotal(distanceProgress.setOuterTotal), new object[] { listBoxTrainingGroups.SelectedItems.Count * listBoxTestingGroups.SelectedItems.Count * listBoxCriteriaManagers.SelectedItems.Count });
					    foreach (TreeNode cNode in listBoxCriteriaManagers.SelectedItems)
					    {
						    CriteriaManager cm = (CriteriaManager)cNode.Tag;
                            //initialize SortedList to keep track of pct2 for each criteria
                            //key names are stored in critNames
                            if (cm is CutoffManager)
                            {
                                pct2.Add(cm.Name, new SortedList());
                                critNames.Add(cm);
                            }
						    foreach (TreeNode tNode in listBoxTrainingGroups.SelectedItems)
						    {
							    DataGrouping tdg = (DataGrouping)tNode.Tag;
							    foreach (TreeNode tstNode in listBoxTestingGroups.SelectedItems)
							    {
								    DataGrouping tstdg = (DataGrouping)tstNode.Tag;
								    Score rkscr = null;
								    foreach (TreeNode scr in tNode.Nodes)
								    {
									    if (scr.Text == "Scores")
									    {
										    rkscr = new Score((Score)scr.Tag);
									    }
								    }
								    // Each training-testing pair is stored under the key
								    // "training--testing", for example "G1--T1".
								    ArrayList p2s = DistanceRun(distanceProgress, ds, tdg, rkscr, cm, wkDir, tds, tstdg);
                                    if (cm is CutoffManager)
                                    {
                                        ((SortedList)pct2[cm.Name]).Add(tdg.Name + "--" + tstdg.Name, p2s);
                                        if (!trainNames.Contains(tdg.Name + "--" + tstdg.Name))
                                        {
                                            trainNames.Add(tdg.Name + "--" + tstdg.Name);
                                        }
                                    }
                                    // Progress is advanced for every pair, before breakPressed is
                                    // checked after the testing loop.
                                    distanceProgress.Invoke(new DoubleProgress.dSetOuter(distanceProgress.setOuter), new object[] { ++innerCount });
							    }
							    if (distanceProgress.breakPressed)
							    {
								    break;
							    }
						    }
					    }
                    break;
				    // Each training group is paired with the selected testing group of the same
				    // label, so the outer total leaves out the testing count.
				    case 4: //training and testing groups have same names
                        distanceProgress.Invoke(new DoubleProgress.dSetOuterTotal(distanceProgress.setOuterTotal), new object[] { listBoxTrainingGroups.SelectedItems.Count * listBoxCriteriaManagers.SelectedItems.Count });
					    foreach (TreeNode cNode in listBoxCriteriaManagers.SelectedItems)
					    {
						    CriteriaManager cm = (CriteriaManager)cNode.Tag;
                            //initialize SortedList to keep track of pct2 for each criteria
                            //key names are stored in critNames
                            if (cm is CutoffManager)
                            {
                                pct2.Add(cm.Name, new SortedList());
                                critNames.Add(cm);
                            }
						    foreach (TreeNode tNode in listBoxTrainingGroups.SelectedItems)
						    {
							    DataGrouping dg = (DataGrouping)tNode.Tag;
							    DataGrouping dg2 = null;
							    foreach (TreeNode tstNode in listBoxTestingGroups.SelectedItems)
							    {
								    // If several testing groups share the label, the last one
								    // found wins.
								    if (tstNode.Text == tNode.Text)
								    {
									    dg2 = (DataGrouping)tstNode.Tag;
								    }
							    }
							    // Training groups without a matching testing group are skipped,
							    // and no progress step is counted for them.
							    if (dg2 != null)
							    {
								    Score tScore = null;
								    foreach (TreeNode scr in tNode.Nodes)
								    {
									    if (scr.Text == "Scores")
									    {
										    tScore = new Score((Score)scr.Tag);
									    }
								    }
								    // The Score comes from the training group's Scores node, while
								    // dg2 gives the testing columns.
								    ArrayList p2s = DistanceRun(distanceProgress, ds, dg, tScore, cm, wkDir, tds, dg2);
                                    if (cm is CutoffManager)
                                    {
                                        ((SortedList)pct2[cm.Name]).Add(dg.Name, p2s);
                                        if (!trainNames.Contains(dg.Name))
                                        {
                                            trainNames.Add(dg.Name);
                                        }
                                    }
                                    if (distanceProgress.breakPressed)
								    {
									    break;
								    }
                                    distanceProgress.Invoke(new DoubleProgress.dSetOuter(distanceProgress.setOuter), new object[] { ++innerCount });
							    }
						    }
					    }
                    // Any other selection value falls through with no runs, and the dialog is
                    // closed below.
                    break;
			    }
			    //close the progress bar
			    distanceProgress.Invoke(new DoubleProgress.dCloseForm(distanceProgress.closeForm), new object[0]);
            }
            catch (Exception ex)
            {
                // Any exception from the loops ends the whole run; the message includes the stack
                // trace, and the dialog is still closed.
                MessageBox.Show("Error in Distance! "+ex.Message+ex.StackTrace);
                distanceProgress.Invoke(new DoubleProgress.dCloseForm(distanceProgress.closeForm), new object[0]);
            }
        }

        /// <summary>
        /// Repopulates the testing group list box to contain the testing groups present it the selected dataset.
        /// </summary>
		private void comboBoxTestingDataSet_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Rebuilt each time the chosen data set changes, so testing selections from the
			// previous data set are dropped.
			listBoxTestingGroups.Items.Clear();
			listBoxTestingGroups.DisplayMember = "Text";
			//search the selected dataset for the group folder and copy them to the testing groups list box
			foreach (TreeNode claf in ((TreeNode)comboBoxTestingDataSet.SelectedItem).Nodes)
			{
				if (claf.Text == "Groups")
				{
					//groups folder found

					foreach (TreeNode grp in claf.Nodes)
					{
						// For the current data set (topNode), only groups with no child nodes are
						// offered for testing; for any other data set, every group is offered.
						if (grp.Nodes.Count == 0 || ((TreeNode)comboBoxTestingDataSet.SelectedItem)!=topNode)
						{
							listBoxTestingGroups.Items.Add(grp);
						}
					}
				}
			}
        }
        #endregion GUI Event Functions

        #region Private Supporting Methods

        /// <summary>
		/// Confirms that the selected training and testing groups are valid.  Returns values based on which selection of groups to use.
		/// </summary>
        private int ValidateGroups()
        {
            //selected groups are validated here
            if (listBoxTrainingGroups.SelectedItems.Count == 0)
            {
                // Return 0 means the run is refused; this case is the only one that complains
                // about training groups.
                MessageBox.Show(this, "You must select at least one Training Group.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 0;
            }
            // Return codes: 1 = no testing groups, 2 = one testing and several training, 3 = one
            // training and any testing, 4 = matched pairs with the same names.
            if (listBoxTestingGroups.SelectedItems.Count == 0)
            {
                return 1;
            }
            // For example, 3 training and 1 testing give 2; 1 training and 1 testing fall through
            // to 3.
            if (listBoxTestingGroups.SelectedItems.Count == 1 && listBoxTrainingGroups.SelectedItems.Count > 1)
            {
                return 2;
            }
            // Reached with at least one testing group selected, so one training group against one
            // or more testing groups gives 3.
            if (listBoxTrainingGroups.SelectedItems.Count == 1)
            {
                return 3;
            }
            // With equal counts, every testing label must remove one matching training label. For
            // example, training {A, B} and testing {B, A} empty the list and give 4, while testing
            // {A, C} breaks at C and leaves B, giving 0.
            if (listBoxTestingGroups.SelectedItems.Count == listBoxTrainingGroups.SelectedItems.Count)
            {
                ArrayList trainingNames = new ArrayList();
                foreach (TreeNode tGroup in listBoxTrainingGroups.SelectedItems)
                {
                    trainingNames.Add(tGroup.Text);
                }
                foreach (TreeNode sGroup in listBoxTestingGroups.SelectedItems)
                {
                    if (!trainingNames.Contains(sGroup.Text))
                    {
                        // Stopping at the first unmatched label leaves names in trainingNames, so
                        // the check below rejects the selection.
                        break;
                    }
                    trainingNames.Remove(sGroup.Text);
                }
                if (trainingNames.Count != 0)
                {
                    MessageBox.Show(this, "The selected Training-Testing group pairs don't match.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return 0;
                }
                return 4;
            }
            // Any other mix of counts, such as 2 training and 3 testing, is rejected here.
            MessageBox.Show(this, "Invalid groups combination.  Please select one of the following:\n\t1) No Testing groups and Any Training groups\n\t2) One Testing group and Any Training groups\n\t3) Any Testing groups and One Training group\n\t4) Any Testing-Training group pairs with the same name", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return 0;
        }

        /// <summary>
        /// Training-only form of DistanceRun; a null testing data set and group stop test
        /// directories and test files from being made.
        /// </summary>
        private ArrayList DistanceRun(DoubleProgress distProgress, IDataSet ds, DataGrouping dg, Score scr, CriteriaManager cm, string dir)
        {
            return DistanceRun(distProgress, ds, dg, scr, cm, dir, null, null);
        }
        /// <summary>
        /// Runs one manager on one training group (and optional testing group): it filters the
        /// scores, then for each criteria index p builds filtered data, computes Distance, writes
        /// the per-index files, and finally summarizes all reports into a tree node.
        /// </summary>
        private ArrayList DistanceRun(DoubleProgress distProgress, IDataSet ds, DataGrouping dg, Score scr, CriteriaManager cm, string dir, IDataSet tds, DataGrouping tdg)
        {
            // Collects one DistanceResult per criteria index; they feed the missed-column files
            // and the summary percentages.
            ArrayList reports = new ArrayList();
			ArrayList filters = new ArrayList();
            DataSet newdata = null;
            DataSet newtdata = null;
			// Number of criteria sets to run: MaxN for a TopNManager, NumCombinations for a
			// CutoffManager, otherwise 0, in which case the main loop runs no steps.
			int numObjs = 0;
			if (cm is TopNManager)
			{
				numObjs = ((TopNManager)cm).MaxN;
			}
			else if (cm is CutoffManager)
			{
				numObjs = ((CutoffManager)cm).NumCombinations;
            }
            // The inner bar counts criteria indices, from 1 up to numObjs.
            distProgress.Invoke(new DoubleProgress.dSetInnerTotal(distProgress.setInnerTotal), new object[] { numObjs });
            distProgress.Invoke(new DoubleProgress.dSetMessage(distProgress.setMessage), new object[] { "Creating directories" });
            // Output directory is the data set's folder plus manager and group names, for example
            // "wd/CM1_G1" or "wd/CM1_G1_T1" with a testing group.
            dir += "/" + cm.Name + "_" + dg.Name;
            // Testing output gets its own "test" folder and the testing group name in the
            // directory.
            if (tds != null)
            {
                dir += "_" + tdg.Name;
                Directory.CreateDirectory(dir + "/test");
            }
            // CreateDirectory also makes missing parent folders and does nothing if the folder
            // already exists, so repeated runs reuse it.
            Directory.CreateDirectory(dir + "/train");
            Directory.CreateDirectory(dir + "/filtScores");

            //mark ranges first!
            if (!(cm.UserPreFilter == null || cm.UserPreFilter == ""))
            {
                //do the user prefilter stuff here
                string[] parts = cm.UserPreFilter.Split(new char[] { ' ' });
                filters.AddRange(parts);
                // If any of these tokens appears, percentage columns for the training group are
                // generated and merged into the Score before filtering.
                if (filters.Contains("pctgrp1") || filters.Contains("pctgrp2") || filters.Contains("pctAll"))
                {
                    distProgress.Invoke(new DoubleProgress.dSetMessage(distProgress.setMessage), new object[] { "Generating percentages" });
                    scr.Merge(ds.GeneratePercentage(dg));
                }
                distProgress.Invoke(new DoubleProgress.dSetMessage(distProgress.setMessage), new object[] { "Running user prefilter" });
                try
                {
                    scr.Filter(cm.UserPreFilter);
                    // A prefilter that keeps no rows stops this run; the caller then receives null
                    // instead of a list.
                    if (scr.NumRows < 1)
                    {
                        MessageBox.Show(this, "User prefilter left no rows to use in distance.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return null;
                    }
                }
                catch
                {
                    // Any failure of Filter is reported as a bad variable in the prefilter.
                    MessageBox.Show(this, "There is an incorrect variable in the PreFilter of Criteria Manager " + cm.Name + ".", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
            }
            if (cm is TopNManager)
            {
                distProgress.Invoke(new DoubleProgress.dSetMessage(distProgress.setMessage), new object[] { "Generating rankings" });
                // Rankings are built before the manager prefilter below, so that filter can use
                // the ranks.
                scr.GenerateRankings(((TopNManager)cm).GetRankingCriteriaSet());
            }
            try
            {
                if (cm.PreFilter != null && cm.PreFilter != "")
                {
                    distProgress.Invoke(new DoubleProgress.dSetMessage(distProgress.setMessage), new object[] { "Running prefilter" });
                    try
                    {
                        // Rows kept by the prefilter decide which data-set rows stay: their ids
                        // are collected and used to subset the training and testing data.
                        scr.Filter(cm.PreFilter);
                        //subset the dataset to only have logs that are in the score
                        ArrayList list1 = new ArrayList();
                        for (int index1 = 0; index1 < scr.NumRows; index1++)
                        {
                            list1.Add(scr.GetRowId(index1));
                        }
                        // newdata stays null when there is no prefilter, which the loop below uses
                        // to pick its data source.
                        newdata = ds.Filter(list1);
                        if (tds != null)
                        {
                            newtdata = tds.Filter(list1);
                        }
                        distProgress.Invoke(new DoubleProgress.dSetMessage(distProgress.setMessage), new object[] { "Sorting..." });
                    }
                    catch(Exception ex)
                    {
                        // Problems inside filtering are caught here and end the run with null.
                        MessageBox.Show(this, "There was a problem filtering the scores."+ex.Message+ex.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return null;
                    }
                }
            }
            catch 
            {
                // For managers other than TopNManager, an exception that reaches this outer catch
                // is ignored and the run continues.
                if (cm is TopNManager)
                {
                    MessageBox.Show(this, "Did you specify any scores to rank?", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
            }
				

            // The data the criteria steps filter, saved for Generate Clustering.
            DataSet filteredData = newdata;
            if (filteredData == null)
            {
                ArrayList allIds = new ArrayList();
                for (int row = 0; row < ds.NumRows; row++)
                {
                    allIds.Add(ds.GetRowId(row));
                }
                filteredData = ds.Filter(allIds);
            }
            filteredData.Save(dir + "/data_filtered.txt");

            distProgress.Invoke(new DoubleProgress.dSetMessage(distProgress.setMessage), new object[] { "Generating Distance" });
            // Counts finished criteria indices for the inner progress bar.
            int i = 0;
			// Criteria indices are 1-based and go up to numObjs inclusive.
			for (int p = 1; p <= numObjs; p++)
			{
				//Set the criteria for distance
                CriteriaSet critSet = cm.GetCriteria(p);

                //create new dataset, mark ranks only
                //uses subsetted in case of prefilter
                DataSet currds = null;
                DataSet currtds = null;
                FilteredScore fscore;
                // Without a prefilter, rows are taken from the full data sets; with one, from the
                // prefiltered newdata and newtdata.
                if (newdata == null)
                {
                    fscore = new FilteredScore(scr, critSet);
                    // The ids kept by this criteria set select the rows used for this index.
                    ArrayList currIDlist1 = fscore.GetFilteredIds;
                    currds = ds.Filter(currIDlist1);
                    if (tds != null)
                    {
                        currtds = tds.Filter(currIDlist1);
                    }
                }
				else
				{
                    fscore = new FilteredScore(scr, critSet);
                    ArrayList currIDlist2 = fscore.GetFilteredIds;
                    currds = ((IDataSet)newdata).Filter(currIDlist2);
                    if (newtdata != null)
                    {
                        currtds = ((IDataSet)newtdata).Filter(currIDlist2);
                    }
                }

                // Sign change is applied only when a lead and at least one follower are both set.
                if (cm.SignLead != null && cm.SignLead != "" && cm.SignFollow != null && cm.SignFollow.Count > 0)
                {
                    fscore.SignChange(cm.SignLead, cm.SignFollow);
                }
                if (cm.Standardize != null && cm.Standardize.Count > 0)
                {
                    fscore.Standardize(cm.Standardize);
                    
                }

                //evaluate the function after going through all modifications(sign, standardization)
                try
                {
                    // The function is evaluated last, after sign change and standardization, so
                    // its values reflect both.
                    fscore.EvalFunction(cm.Function);
                }
                catch
                {
                    MessageBox.Show(this, "There is an incorrect variable in the Function of Criteria Manager " + cm.Name + ".", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
                //Distance
                DistanceResult dRep;
                // currtds and tdg are null for training-only runs; DistancePermNum is passed
                // through as the permutation count.
                dRep = Distance.DoDistance(currds, dg, fscore, currtds, tdg, cm.DistancePermNum);
                reports.Add(dRep);
                // The second argument picks train (true) or test (false) output from the same
                // result.
                DistanceReport.WriteOutput(dRep, true, dir + "/train/" + p + "_train.txt");
                if (tds != null)
                {
                    DistanceReport.WriteOutput(dRep, false, dir + "/test/" + p + "_test.txt");
                }
                // The index is zero-padded to the width of numObjs; for example, with numObjs =
                // 120, p = 7 gives "007_filtScore.txt", while the train file stays "7_train.txt".
                fscore.Save(dir + "/filtScores/" + p.ToString().PadLeft(numObjs.ToString().Length, '0') + "_filtScore.txt", "\t");
                //progress
                distProgress.Invoke(new DoubleProgress.dSetInner(distProgress.setInner), new object[] { ++i });
                // Stopping happens after the current index's files are written, so the summary
                // below covers only the indices that finished.
                if (distProgress.breakPressed)
                {
                    break;
                }
			}
			ArrayList retVal = new ArrayList();
            //FINISHED generating Distance results in memory
            //next: summarizing..

            DistanceReport.WriteMissedColumn(reports, dir + "/missedColumns_" + dg.Name + ".txt", false);
            if (tdg != null)
            {
                DistanceReport.WriteMissedColumn(reports, dir + "/missedColumns_test_" + tdg.Name + ".txt", true);
            }
            // One summary is built from every collected report and then labelled with group and
            // manager details.
            SummaryPercentages percents = DistanceReport.CreateSummaryPctgs(reports);
            percents.trainGrp = dg;
            // The first unique descriptor of group 1 and of group 2 names the two training
            // classes.
            percents.gp1TrainName = (string)dg.GetUniqueDescriptorsForGroup(1)[0];
            percents.gp2TrainName = (string)dg.GetUniqueDescriptorsForGroup(2)[0];
            percents.trainName = dg.Name;
            if (tdg != null)
            {
                percents.testGrp = tdg;
                try
                {
                    // Each testing descriptor is read on its own; if the read fails, an empty name
                    // is used instead.
                    percents.gp1TestName = (string)tdg.GetUniqueDescriptorsForGroup(1)[0];
                }
                catch
                {
                    percents.gp1TestName = "";
                }
                try
                {
                    percents.gp2TestName = (string)tdg.GetUniqueDescriptorsForGroup(2)[0];
                }
                catch
                {
                    percents.gp2TestName = "";
                }
                percents.testName = tdg.Name;
            }

            // Title example: training group G1 with manager CM1, group 1 descriptors A and B over
            // 3 columns, and group 2 descriptor C over 2 columns, gives "G1: CM1\nA, B (3) vs C
            // (2)", plus a second line for the testing group.
            string sumpctname = dg.Name + ": " + cm.Name + "\n";
            ArrayList uniqueVals = dg.GetUniqueDescriptorsForGroup(1);
            foreach (string currDesc in uniqueVals)
            {
                sumpctname += currDesc;
                // IndexOf finds the first occurrence, so the comma is skipped only for the final
                // distinct value.
                if (uniqueVals.IndexOf(currDesc) != uniqueVals.Count - 1)
                {
                    sumpctname += ", ";
                }
            }
            sumpctname += " (" + dg.GetColumnsForGroup(1).Count + ") vs ";
            uniqueVals = dg.GetUniqueDescriptorsForGroup(2);
            foreach (string currDesc in uniqueVals)
            {
                sumpctname += currDesc;
                if (uniqueVals.IndexOf(currDesc) != uniqueVals.Count - 1)
                {
                    sumpctname += ", ";
                }
            }
            sumpctname += " (" + dg.GetColumnsForGroup(2).Count + ")";
            if (tdg != null)
            {
                sumpctname += "\n";
                uniqueVals = tdg.GetUniqueDescriptorsForGroup(1);
                foreach (string currDesc in uniqueVals)
                {
                    sumpctname += currDesc;
                    if (uniqueVals.IndexOf(currDesc) != uniqueVals.Count - 1)
                    {
                        sumpctname += ", ";
                    }
                }
                // The testing line follows the same format, using the testing group's descriptors
                // and column counts.
                sumpctname += " (" + tdg.GetColumnsForGroup(1).Count + ") vs ";
                uniqueVals = tdg.GetUniqueDescriptorsForGroup(2);
                foreach (string currDesc in uniqueVals)
                {
                    sumpctname += currDesc;
                    if (uniqueVals.IndexOf(currDesc) != uniqueVals.Count - 1)
                    {
                        sumpctname += ", ";
                    }
                }
                sumpctname += " (" + tdg.GetColumnsForGroup(2).Count + ")";
            }
            percents.Title = sumpctname;
            // The name matches the output directory suffix, for example "CM1_G1_T1".
            percents.Name = cm.Name + "_" + dg.Name + (tdg == null ? "" : "_" + tdg.Name);

            try
            {
                // Reads back the missed-column file written above; if loading fails, msv is set to
                // null and the summary is still added.
                percents.msv = new MissedValues(dir + "/missedColumns_" + dg.Name + ".txt", dg);
                percents.msv.parent = percents;
            }
            catch
            {
                percents.msv = null;
            }
            if (tdg != null)
            {
                try
                {
                    // The testing missed-column file is loaded only for runs with a testing group.
                    percents.msTv = new MissedValues(dir + "/missedColumns_test_" + tdg.Name + ".txt", tdg);
                    percents.msTv.parent = percents;
                }
                catch
                {
                    percents.msTv = null;
                }
            }

            TreeNode newNode;
            // AddNode on the parent form is called through Invoke with the node captured at click
            // time and the summary name; the node it returns holds the summary in its Tag.
            newNode = (TreeNode)tree.Parent.Invoke(new formWFCCM.AddToNode(((formWFCCM)ParentForm).AddNode), new object[] { distanceNode, percents.Name });
            newNode.Tag = percents;

            // This runs on the progress dialog's worker thread, so the tree is changed through
            // Invoke on the UI thread.
            tree.Parent.Invoke(new MethodInvoker(distanceNode.Expand));
            ((ProjectData.DataSetInfo)topNode.Tag).SumPcts.Add(percents);
            tree.Parent.Invoke(new MethodInvoker(delegate { tree.SelectedNode = newNode; }));
			// The returned list is what callButtonDistance stores in pct2 for cutoff managers.
			return retVal;
        }
        #endregion Private Supporting Methods
    }
}
