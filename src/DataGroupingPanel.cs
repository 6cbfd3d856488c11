/*
 * A WinForms user control that sorts a data set's columns into three buckets: ungrouped, group 1
 * and group 2. Each bucket is a list view whose rows show a column name and its descriptor. loadDG
 * builds a DataGrouping or takes one, optionally refreshes its descriptors from the main set, and
 * places each column in the list that matches its group number. The move buttons shift selected
 * rows between lists and call SetGroup on the shared DataGrouping, so the lists and dg stay in
 * step. Changing the active descriptor writes it back to the DataSetInfo and calls loadDG again in
 * reload mode.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DataSetInfo = Zalbetia.ProjectData.DataSetInfo;

namespace Zalbetia
{
    public class DataGroupingPanel : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Group codes stored in dg. loadDG's switch sends any value other than GRP1 or GRP2 to the
        /// ungrouped list.
        /// </summary>
        public const int GRPN = 0;
        public const int GRP1 = 1;
        public const int GRP2 = 2;

        private DataSetInfo dsi;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ListView listViewGrp1;
        private System.Windows.Forms.ListView listViewGrp2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labelGrp1;
        private System.Windows.Forms.Label labelGrp2;
        private System.Windows.Forms.Button buttonRemoveItems;
        private System.Windows.Forms.Button buttonRight;
        private System.Windows.Forms.Button buttonLeft;
        private System.Windows.Forms.Button buttonToGrp1;
        private System.Windows.Forms.Button buttonToGrp2;
        private System.Windows.Forms.ComboBox comboBoxGroups;
        private System.Windows.Forms.ComboBox comboBoxDescriptors;
        private System.Windows.Forms.TextBox textBoxSaveName;
        internal System.Windows.Forms.ComboBox comboBoxActiveDescriptor;
        internal System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Label labelSave;
        private System.Windows.Forms.Label labelCountGrp1;
        private System.Windows.Forms.Label labelCountGrp2;
        private System.Windows.Forms.ListView listViewNull;
        private System.Windows.Forms.Label labelNull;
        private System.Windows.Forms.ColumnHeader columnHeaderNullID;
        private System.Windows.Forms.ColumnHeader columnHeaderNullDesc;
        private System.Windows.Forms.ColumnHeader columnHeaderGrp1ID;
        private System.Windows.Forms.ColumnHeader columnHeaderGrp1Desc;
        private System.Windows.Forms.ColumnHeader columnHeaderGrp2ID;
        private System.Windows.Forms.ColumnHeader columnHeaderGrp2Desc;
        private System.Windows.Forms.Label labelActiveDescriptor;

        /// <summary>
        /// -1 means no column has been clicked yet, so the next click creates a new comparer
        /// instead of casting the sorter. loadDG resets these together with the sorters so a null
        /// sorter is never reversed.
        /// </summary>
        private int listViewNullLastColumnClicked = -1;
        private int listViewGrp1LastColumnClicked = -1;
        private int listViewGrp2LastColumnClicked = -1;

        /// <summary>
        /// Set only by loadDG and used there to enable or disable the move buttons and filter
        /// combos.
        /// </summary>
        private bool isEditable = true;
        /// <summary>
        /// Replaced by loadDG; the button handlers then change it in place through SetGroup.
        /// </summary>
        private DataGrouping dg = new DataGrouping();
        /// <summary>
        /// True only during loadDG. Setting comboBoxActiveDescriptor.SelectedIndex there raises its
        /// handler, and this flag stops that handler from calling loadDG again.
        /// </summary>
        private bool isLoading = false;

        private System.ComponentModel.Container components = null;

        public DataGroupingPanel()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

			listViewNull.AllowDrop = true;
			listViewGrp1.AllowDrop = true;
			listViewGrp2.AllowDrop = true;

            listViewNullLastColumnClicked = -1;
            listViewGrp1LastColumnClicked = -1;
            listViewGrp2LastColumnClicked = -1;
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
		private void InitializeComponent() {
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.labelCountGrp2 = new System.Windows.Forms.Label();
			this.labelCountGrp1 = new System.Windows.Forms.Label();
			this.listViewGrp2 = new System.Windows.Forms.ListView();
			this.columnHeaderGrp2ID = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderGrp2Desc = new System.Windows.Forms.ColumnHeader();
			this.listViewGrp1 = new System.Windows.Forms.ListView();
			this.columnHeaderGrp1ID = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderGrp1Desc = new System.Windows.Forms.ColumnHeader();
			this.labelGrp1 = new System.Windows.Forms.Label();
			this.labelGrp2 = new System.Windows.Forms.Label();
			this.buttonLeft = new System.Windows.Forms.Button();
			this.buttonRight = new System.Windows.Forms.Button();
			this.buttonRemoveItems = new System.Windows.Forms.Button();
			this.listViewNull = new System.Windows.Forms.ListView();
			this.columnHeaderNullID = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderNullDesc = new System.Windows.Forms.ColumnHeader();
			this.labelNull = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.buttonToGrp1 = new System.Windows.Forms.Button();
			this.buttonToGrp2 = new System.Windows.Forms.Button();
			this.comboBoxGroups = new System.Windows.Forms.ComboBox();
			this.comboBoxDescriptors = new System.Windows.Forms.ComboBox();
			this.textBoxSaveName = new System.Windows.Forms.TextBox();
			this.comboBoxActiveDescriptor = new System.Windows.Forms.ComboBox();
			this.labelActiveDescriptor = new System.Windows.Forms.Label();
			this.buttonSave = new System.Windows.Forms.Button();
			this.labelSave = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.groupBox1.Controls.Add(this.labelCountGrp2);
			this.groupBox1.Controls.Add(this.labelCountGrp1);
			this.groupBox1.Controls.Add(this.listViewGrp2);
			this.groupBox1.Controls.Add(this.listViewGrp1);
			this.groupBox1.Controls.Add(this.labelGrp1);
			this.groupBox1.Controls.Add(this.labelGrp2);
			this.groupBox1.Controls.Add(this.buttonLeft);
			this.groupBox1.Controls.Add(this.buttonRight);
			this.groupBox1.Controls.Add(this.buttonRemoveItems);
			this.groupBox1.Location = new System.Drawing.Point(280, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(344, 304);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Data Grouping";
			// 
			// labelCountGrp2
			// 
			this.labelCountGrp2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelCountGrp2.Location = new System.Drawing.Point(232, 272);
			this.labelCountGrp2.Name = "labelCountGrp2";
			this.labelCountGrp2.Size = new System.Drawing.Size(64, 24);
			this.labelCountGrp2.TabIndex = 14;
			this.labelCountGrp2.Text = "0";
			this.labelCountGrp2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelCountGrp1
			// 
			this.labelCountGrp1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelCountGrp1.Location = new System.Drawing.Point(48, 272);
			this.labelCountGrp1.Name = "labelCountGrp1";
			this.labelCountGrp1.Size = new System.Drawing.Size(64, 24);
			this.labelCountGrp1.TabIndex = 13;
			this.labelCountGrp1.Text = "0";
			this.labelCountGrp1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// listViewGrp2
			// 
			this.listViewGrp2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.listViewGrp2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.columnHeaderGrp2ID,
																							this.columnHeaderGrp2Desc});
			this.listViewGrp2.FullRowSelect = true;
			this.listViewGrp2.HideSelection = false;
			this.listViewGrp2.Location = new System.Drawing.Point(192, 32);
			this.listViewGrp2.Name = "listViewGrp2";
			this.listViewGrp2.Size = new System.Drawing.Size(144, 232);
			this.listViewGrp2.TabIndex = 1;
			this.listViewGrp2.View = System.Windows.Forms.View.Details;
			this.listViewGrp2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewGrp_KeyDown);
			this.listViewGrp2.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.columnClicked);
			// 
			// columnHeaderGrp2ID
			// 
			this.columnHeaderGrp2ID.Text = "Column";
			// 
			// columnHeaderGrp2Desc
			// 
			this.columnHeaderGrp2Desc.Text = "Descriptor";
			this.columnHeaderGrp2Desc.Width = 80;
			// 
			// listViewGrp1
			// 
			this.listViewGrp1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.listViewGrp1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.columnHeaderGrp1ID,
																							this.columnHeaderGrp1Desc});
			this.listViewGrp1.FullRowSelect = true;
			this.listViewGrp1.HideSelection = false;
			this.listViewGrp1.Location = new System.Drawing.Point(8, 32);
			this.listViewGrp1.Name = "listViewGrp1";
			this.listViewGrp1.Size = new System.Drawing.Size(144, 232);
			this.listViewGrp1.TabIndex = 0;
			this.listViewGrp1.View = System.Windows.Forms.View.Details;
			this.listViewGrp1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewGrp_KeyDown);
			this.listViewGrp1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.columnClicked);
			// 
			// columnHeaderGrp1ID
			// 
			this.columnHeaderGrp1ID.Text = "Column";
			// 
			// columnHeaderGrp1Desc
			// 
			this.columnHeaderGrp1Desc.Text = "Descriptor";
			this.columnHeaderGrp1Desc.Width = 80;
			// 
			// labelGrp1
			// 
			this.labelGrp1.Location = new System.Drawing.Point(8, 16);
			this.labelGrp1.Name = "labelGrp1";
			this.labelGrp1.Size = new System.Drawing.Size(144, 16);
			this.labelGrp1.TabIndex = 7;
			this.labelGrp1.Text = "Group 1";
			this.labelGrp1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// labelGrp2
			// 
			this.labelGrp2.Location = new System.Drawing.Point(192, 16);
			this.labelGrp2.Name = "labelGrp2";
			this.labelGrp2.Size = new System.Drawing.Size(144, 16);
			this.labelGrp2.TabIndex = 8;
			this.labelGrp2.Text = "Group 2";
			this.labelGrp2.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// buttonLeft
			// 
			this.buttonLeft.Location = new System.Drawing.Point(160, 96);
			this.buttonLeft.Name = "buttonLeft";
			this.buttonLeft.Size = new System.Drawing.Size(24, 16);
			this.buttonLeft.TabIndex = 2;
			this.buttonLeft.Text = "<-";
			this.buttonLeft.Click += new System.EventHandler(this.buttonLeft_Click);
			// 
			// buttonRight
			// 
			this.buttonRight.Location = new System.Drawing.Point(160, 120);
			this.buttonRight.Name = "buttonRight";
			this.buttonRight.Size = new System.Drawing.Size(24, 16);
			this.buttonRight.TabIndex = 3;
			this.buttonRight.Text = "->";
			this.buttonRight.Click += new System.EventHandler(this.buttonRight_Click);
			// 
			// buttonRemoveItems
			// 
			this.buttonRemoveItems.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonRemoveItems.Location = new System.Drawing.Point(120, 272);
			this.buttonRemoveItems.Name = "buttonRemoveItems";
			this.buttonRemoveItems.Size = new System.Drawing.Size(104, 23);
			this.buttonRemoveItems.TabIndex = 12;
			this.buttonRemoveItems.Text = "&Remove Selected";
			this.buttonRemoveItems.Click += new System.EventHandler(this.buttonRemoveItems_Click);
			// 
			// listViewNull
			// 
			this.listViewNull.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.listViewNull.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.columnHeaderNullID,
																							this.columnHeaderNullDesc});
			this.listViewNull.FullRowSelect = true;
			this.listViewNull.HideSelection = false;
			this.listViewNull.Location = new System.Drawing.Point(8, 24);
			this.listViewNull.Name = "listViewNull";
			this.listViewNull.Size = new System.Drawing.Size(144, 288);
			this.listViewNull.TabIndex = 4;
			this.listViewNull.View = System.Windows.Forms.View.Details;
			this.listViewNull.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.columnClicked);
			// 
			// columnHeaderNullID
			// 
			this.columnHeaderNullID.Text = "Column";
			// 
			// columnHeaderNullDesc
			// 
			this.columnHeaderNullDesc.Text = "Descriptor";
			this.columnHeaderNullDesc.Width = 80;
			// 
			// labelNull
			// 
			this.labelNull.Location = new System.Drawing.Point(8, 8);
			this.labelNull.Name = "labelNull";
			this.labelNull.Size = new System.Drawing.Size(144, 16);
			this.labelNull.TabIndex = 2;
			this.labelNull.Text = "Null (Ungrouped) Columns";
			this.labelNull.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(160, 120);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(112, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "from";
			this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(160, 80);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(112, 16);
			this.label5.TabIndex = 9;
			this.label5.Text = "Select columns";
			this.label5.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// buttonToGrp1
			// 
			this.buttonToGrp1.Location = new System.Drawing.Point(176, 176);
			this.buttonToGrp1.Name = "buttonToGrp1";
			this.buttonToGrp1.Size = new System.Drawing.Size(80, 23);
			this.buttonToGrp1.TabIndex = 10;
			this.buttonToGrp1.Text = "To Group &1";
			this.buttonToGrp1.Click += new System.EventHandler(this.buttonToGrp1_Click);
			// 
			// buttonToGrp2
			// 
			this.buttonToGrp2.Location = new System.Drawing.Point(176, 208);
			this.buttonToGrp2.Name = "buttonToGrp2";
			this.buttonToGrp2.Size = new System.Drawing.Size(80, 23);
			this.buttonToGrp2.TabIndex = 11;
			this.buttonToGrp2.Text = "To Group &2";
			this.buttonToGrp2.Click += new System.EventHandler(this.buttonToGrp2_Click);
			// 
			// comboBoxGroups
			// 
			this.comboBoxGroups.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxGroups.Items.AddRange(new object[] {
																"ALL",
																"null",
																"Group 1",
																"Group 2"});
			this.comboBoxGroups.Location = new System.Drawing.Point(160, 136);
			this.comboBoxGroups.Name = "comboBoxGroups";
			this.comboBoxGroups.Size = new System.Drawing.Size(112, 21);
			this.comboBoxGroups.TabIndex = 15;
			this.comboBoxGroups.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// comboBoxDescriptors
			// 
			this.comboBoxDescriptors.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDescriptors.Location = new System.Drawing.Point(160, 96);
			this.comboBoxDescriptors.Name = "comboBoxDescriptors";
			this.comboBoxDescriptors.Size = new System.Drawing.Size(112, 21);
			this.comboBoxDescriptors.TabIndex = 16;
			this.comboBoxDescriptors.SelectedIndexChanged += new System.EventHandler(this.comboBox_SelectedIndexChanged);
			// 
			// textBoxSaveName
			// 
			this.textBoxSaveName.Location = new System.Drawing.Point(160, 264);
			this.textBoxSaveName.Name = "textBoxSaveName";
			this.textBoxSaveName.Size = new System.Drawing.Size(112, 20);
			this.textBoxSaveName.TabIndex = 17;
			this.textBoxSaveName.Text = "none";
			this.textBoxSaveName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSaveName_KeyPress);
			this.textBoxSaveName.TextChanged += new System.EventHandler(this.textBoxSaveName_TextChanged);
			// 
			// comboBoxActiveDescriptor
			// 
			this.comboBoxActiveDescriptor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxActiveDescriptor.Location = new System.Drawing.Point(160, 40);
			this.comboBoxActiveDescriptor.Name = "comboBoxActiveDescriptor";
			this.comboBoxActiveDescriptor.Size = new System.Drawing.Size(112, 21);
			this.comboBoxActiveDescriptor.TabIndex = 18;
			this.comboBoxActiveDescriptor.SelectedIndexChanged += new System.EventHandler(this.comboBoxActiveDescriptor_SelectedIndexChanged);
			// 
			// labelActiveDescriptor
			// 
			this.labelActiveDescriptor.Location = new System.Drawing.Point(160, 24);
			this.labelActiveDescriptor.Name = "labelActiveDescriptor";
			this.labelActiveDescriptor.Size = new System.Drawing.Size(112, 16);
			this.labelActiveDescriptor.TabIndex = 19;
			this.labelActiveDescriptor.Text = "Set active descriptor";
			this.labelActiveDescriptor.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(184, 288);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(64, 23);
			this.buttonSave.TabIndex = 20;
			this.buttonSave.Text = "&Create";
			// 
			// labelSave
			// 
			this.labelSave.Location = new System.Drawing.Point(160, 248);
			this.labelSave.Name = "labelSave";
			this.labelSave.Size = new System.Drawing.Size(112, 16);
			this.labelSave.TabIndex = 21;
			this.labelSave.Text = "DataGrouping Name";
			this.labelSave.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// DataGroupingPanel
			// 
			this.Controls.Add(this.labelSave);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.labelActiveDescriptor);
			this.Controls.Add(this.comboBoxActiveDescriptor);
			this.Controls.Add(this.textBoxSaveName);
			this.Controls.Add(this.comboBoxDescriptors);
			this.Controls.Add(this.comboBoxGroups);
			this.Controls.Add(this.buttonToGrp2);
			this.Controls.Add(this.buttonToGrp1);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.labelNull);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.listViewNull);
			this.Name = "DataGroupingPanel";
			this.Size = new System.Drawing.Size(632, 320);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public bool IsEditable
		{
			get
			{
				return isEditable;
			}
		}

		public DataGrouping DataGrouping
		{
			get
			{
				return dg;
			}
		}

		/// <summary>
		/// These overloads default to building a new grouping, an editable view and a first load
		/// rather than a reload.
		/// </summary>
		public void loadDG(DataSetInfo dsi)
		{
			loadDG(dsi, null, true, false);
		}

		public void loadDG(DataSetInfo dsi, DataGrouping toLoad)
		{
			loadDG(dsi, toLoad, true, false);
		}

		public void loadDG(DataSetInfo dsi, DataGrouping toLoad, bool viewIsEditable)
		{
			loadDG(dsi, toLoad, viewIsEditable, false);
		}

		/// <summary>
		/// A null toLoad builds a fresh grouping with every column ungrouped. isReload keeps the
		/// current grouping and the save controls' visibility, and re-reads descriptors.
		/// </summary>
		public void loadDG(DataSetInfo dsi, DataGrouping toLoad, bool viewIsEditable, bool isReload)
		{
			this.dg = toLoad;
			isLoading = true;
			this.dsi = dsi;
			this.isEditable = viewIsEditable;

			if (toLoad == null)
			{
				// if opening viewer without dg
				this.dg = new DataGrouping();
				// Falls back to LoggedData when Data is null. For a set with 3 columns, dg gets 3
				// entries, each with descriptor "none" and group GRPN.
				DataSet ds = this.dsi.Data;
				if (ds == null) ds = this.dsi.LoggedData;
				for (int col = 0; col < ds.NumCols; col++)
					dg.Add(ds.GetColumnName(col), "none", GRPN);
				this.buttonSave.Visible = true;
				this.textBoxSaveName.Text = this.dg.Name;
				this.textBoxSaveName.Visible = true;
				this.labelSave.Visible = true;
			}
			else if (!isReload)
			{
				// if opening viewer with dg
				this.labelSave.Visible = false;
				// A supplied grouping on first open hides the save controls; a reload leaves them
				// as they were.
				this.buttonSave.Visible = false;
				this.textBoxSaveName.Visible = false;
			}


			// Lists are emptied and their sorters dropped so rows are re-added in dg's own order.
			this.listViewNull.Items.Clear();
			this.listViewGrp1.Items.Clear();
			this.listViewGrp2.Items.Clear();

			listViewNullLastColumnClicked = -1;
			listViewNull.ListViewItemSorter = null;
			listViewGrp1LastColumnClicked = -1;
			listViewGrp1.ListViewItemSorter = null;
			listViewGrp2LastColumnClicked = -1;
			listViewGrp2.ListViewItemSorter = null;

            // dg is cleared and refilled below, so its names and groups are read back from this
            // copy. When toLoad was given, dg is the caller's object and is rebuilt in place.
            DataGrouping copyDG = new DataGrouping(dg);
            // Resets every descriptor to "none" and keeps groups. Example: a supplied grouping
            // opened for the first time with active descriptor "none" fails both branches and
            // keeps its own descriptors.
            if (this.dsi.MainSet == null
                || this.dsi.ActiveDescriptor == null
                || (this.dsi.ActiveDescriptor.Equals("none")
                    && (toLoad == null
                        || isReload)))
            {
                dg.Clear();
                for (int i = 0; i < copyDG.NumCols; i++)
                {
                    this.dg.Add(copyDG.GetName(i), "none", copyDG.GetGroup(i));
                }
            }
			else if (toLoad == null || isReload)
			{
				// update dg with descriptors from dsi.MainSet
				this.dg.Clear();
				for (int i = 0; i < copyDG.NumCols; i++)
				{
					// The name comes from dsi.Data at position i, and the group is then looked up
					// by that name in the copy.
					string colid = this.dsi.Data.GetColumnName(i);
					string descriptor = "";
					try
					{
						// Reads the main set row whose id is the column name, at the column named
						// by the active descriptor. Any exception from this lookup gives the
						// descriptor "null".
						descriptor = dsi.MainSet.GetDataPoint(dsi.MainSet.GetRowIndexFromId(colid),
							dsi.MainSet.GetColIndexFromName(dsi.ActiveDescriptor));
					} 
					catch
					{
						descriptor = "null";
					}
					this.dg.Add(colid, descriptor, copyDG.GetGroup(colid));
				}
			}



			// Update descriptor selection combo box
			this.comboBoxActiveDescriptor.Items.Clear();
			// "none" always sits at index 0. Info set columns are listed from index 1, so column 0
			// of the first info set is never offered.
			this.comboBoxActiveDescriptor.Items.Add("none");
			if (dsi.InfoSets.Count > 0)
			{
				InformationSet infoSet = (InformationSet)this.dsi.InfoSets[0];
				for (int i=1; i<infoSet.NumCols; i++)
					this.comboBoxActiveDescriptor.Items.Add(infoSet.GetColumnName(i));
			}
			// IndexOf returns -1 for a descriptor that is not listed, and 0 for "none"; both cases
			// select index 0.
			int activeDescObjIndex = comboBoxActiveDescriptor.Items.IndexOf(this.dsi.ActiveDescriptor);
			comboBoxActiveDescriptor.SelectedIndex = 
				activeDescObjIndex > 0 ? activeDescObjIndex : 0;


			// Update dg descriptors in comboBox
			this.comboBoxDescriptors.Items.Clear();
			// Filled after the rebuild, so the filter offers only descriptors that dg now holds.
			foreach(String s in dg.GetUniqueDescriptors())
			{
				this.comboBoxDescriptors.Items.Add(s);
			}

			// Index 0 is "ALL". The lists are still empty here, so the selection handler it may
			// trigger selects nothing.
			this.comboBoxGroups.SelectedIndex = 0;
			this.textBoxSaveName.Text = dsi.ActiveDescriptor == null ? 
										"none" : 
										string.Copy(dsi.ActiveDescriptor);


			// Now load dg into list views
			for (int i=0; i<dg.NumCols; i++)
			{
				// The returned strings become the row's subitems. The handlers read SubItems[0] as
				// the column id and SubItems[1] as the descriptor.
				String[] info = dg.GetColumnInfo(i);

				switch (dg.GetGroup(i))
				{
					case GRP2:
						this.listViewGrp2.Items.Add(new ListViewItem(info));
						break;

					case GRP1:
						this.listViewGrp1.Items.Add(new ListViewItem(info));
						break;

					case GRPN:
					default:
						this.listViewNull.Items.Add(new ListViewItem(info));
						break;
				}
				// Only the two group lists have count labels; the ungrouped list is not counted.
				updateCounts();
			}


			// Update button and combobox states
			if (this.isEditable)
			{
				this.buttonLeft.Enabled = true;
				this.buttonRight.Enabled = true;
				this.buttonRemoveItems.Enabled = true;
				this.buttonToGrp1.Enabled = true;
				this.buttonToGrp2.Enabled = true;
				this.comboBoxDescriptors.Enabled = true;
				this.comboBoxGroups.Enabled = true;
			}
			else
			{
				this.buttonLeft.Enabled = false;
				this.buttonRight.Enabled = false;
				this.buttonRemoveItems.Enabled = false;
				this.buttonToGrp1.Enabled = false;
				this.buttonToGrp2.Enabled = false;
				this.comboBoxDescriptors.Enabled = false;
				this.comboBoxGroups.Enabled = false;
			}
	
			// Clears any selection left over before loading finishes; isLoading is cleared only
			// afterwards.
			deselectLists();
			isLoading = false;
			this.TabStop = true;
			this.BringToFront();
		}

		/// <summary>
		/// Clears the selection in all three lists; the filter and move handlers use it so only
		/// their own result stays selected.
		/// </summary>
		private void deselectLists()
		{
			foreach(ListViewItem item in this.listViewGrp2.Items)
			{
				if (item.Selected) item.Selected = false;
			}
			foreach(ListViewItem item in this.listViewGrp1.Items)
			{
				if (item.Selected) item.Selected = false;
			}
			foreach(ListViewItem item in this.listViewNull.Items)
			{
				if (item.Selected) item.Selected = false;
			}
		}

		private void updateCounts()
		{
			this.labelCountGrp1.Text = this.listViewGrp1.Items.Count.ToString();
			this.labelCountGrp2.Text = this.listViewGrp2.Items.Count.ToString();
		}

		private void updateLists()
		{
			// Update list UI
			foreach (ListViewItem lvi in listViewNull.Items)
			{
				if (lvi.Selected)
				{
					lvi.BackColor = SystemColors.Highlight;
					lvi.ForeColor = SystemColors.HighlightText;
				}
				else
				{
					lvi.BackColor = SystemColors.Window;
					lvi.ForeColor = SystemColors.WindowText;
				}
			}
			foreach (ListViewItem lvi in listViewGrp1.Items)
			{
				if (lvi.Selected)
				{
					lvi.BackColor = SystemColors.Highlight;
					lvi.ForeColor = SystemColors.HighlightText;
				}
				else
				{
					lvi.BackColor = SystemColors.Window;
					lvi.ForeColor = SystemColors.WindowText;
				}
			}
			foreach (ListViewItem lvi in listViewGrp2.Items)
			{
				if (lvi.Selected)
				{
					lvi.BackColor = SystemColors.Highlight;
					lvi.ForeColor = SystemColors.HighlightText;
				}
				else
				{
					lvi.BackColor = SystemColors.Window;
					lvi.ForeColor = SystemColors.WindowText;
				}
			}
		}

		/// <summary>
		/// Moves each selected ungrouped row to group 1. The DataGrouping is updated by column id
		/// first, so the model and view agree. The other move handlers follow the same pattern.
		/// </summary>
		private void buttonToGrp1_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem lvi in this.listViewNull.SelectedItems)
			{
				string colid = lvi.SubItems[0].Text;
				this.dg.SetGroup(colid, GRP1);
				this.listViewNull.Items.Remove(lvi);
				this.listViewGrp1.Items.Add(lvi);
			}
			deselectLists();
			updateCounts();
		}

		private void buttonToGrp2_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem lvi in this.listViewNull.SelectedItems)
			{
				string colid = lvi.SubItems[0].Text;
				this.dg.SetGroup(colid, GRP2);
				this.listViewNull.Items.Remove(lvi);
				this.listViewGrp2.Items.Add(lvi);
			}
			deselectLists();
			updateCounts();
		}

		/// <summary>
		/// Sends selected rows from both groups back to the ungrouped list and their entries in dg
		/// back to GRPN. Unlike the other moves, it does not clear the selection afterwards.
		/// </summary>
		private void buttonRemoveItems_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem lvi in this.listViewGrp1.SelectedItems)
			{
				string colid = lvi.SubItems[0].Text;
				this.dg.SetGroup(colid, GRPN);
				this.listViewGrp1.Items.Remove(lvi);
				this.listViewNull.Items.Add(lvi);
			}
			foreach (ListViewItem lvi in this.listViewGrp2.SelectedItems)
			{
				string colid = lvi.SubItems[0].Text;
				this.dg.SetGroup(colid, GRPN);
				this.listViewGrp2.Items.Remove(lvi);
				this.listViewNull.Items.Add(lvi);
			}
			updateCounts();
		}

        private void buttonLeft_Click(object sender, System.EventArgs e)
        {
            foreach (ListViewItem lvi in this.listViewGrp2.SelectedItems)
            {
                string colid = lvi.SubItems[0].Text;
                this.dg.SetGroup(colid, GRP1);
                this.listViewGrp2.Items.Remove(lvi);
                this.listViewGrp1.Items.Add(lvi);
            }
            deselectLists();
            updateCounts();
        }

		private void buttonRight_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem lvi in this.listViewGrp1.SelectedItems)
			{
				string colid = lvi.SubItems[0].Text;
				this.dg.SetGroup(colid, GRP2);
				this.listViewGrp1.Items.Remove(lvi);
				this.listViewGrp2.Items.Add(lvi);
			}
			deselectLists();
			updateCounts();
		}

		/// <summary>
		/// Shared by both filter combos. It selects rows whose descriptor equals
		/// comboBoxDescriptors.Text, only in the list named by comboBoxGroups. "ALL" falls to the
		/// default case and searches all three lists. Example: "Group 1" with descriptor "A"
		/// selects only group 1 rows whose descriptor is "A".
		/// </summary>
		private void comboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.deselectLists();
			switch (this.comboBoxGroups.Text)
			{
				case "null":
					foreach (ListViewItem item in this.listViewNull.Items)
					{
						if (item.SubItems[1].Text.Equals(
							this.comboBoxDescriptors.Text))
							item.Selected = true;
						else
							item.Selected = false;
					}
					break;
				case "Group 1":
					foreach (ListViewItem item in this.listViewGrp1.Items)
					{
						if (item.SubItems[1].Text.Equals(
							this.comboBoxDescriptors.Text))
							item.Selected = true;
						else
							item.Selected = false;
					}
					break;
				case "Group 2":
					foreach (ListViewItem item in this.listViewGrp2.Items)
					{
						if (item.SubItems[1].Text.Equals(
							this.comboBoxDescriptors.Text))
							item.Selected = true;
						else
							item.Selected = false;
					}
					break;
				default:
					foreach (ListViewItem item in this.listViewNull.Items)
					{
						if (item.SubItems[1].Text.Equals(
							this.comboBoxDescriptors.Text))
							item.Selected = true;
						else
							item.Selected = false;
					}
					foreach (ListViewItem item in this.listViewGrp1.Items)
					{
						if (item.SubItems[1].Text.Equals(
							this.comboBoxDescriptors.Text))
							item.Selected = true;
						else
							item.Selected = false;
					}
					foreach (ListViewItem item in this.listViewGrp2.Items)
					{
						if (item.SubItems[1].Text.Equals(
							this.comboBoxDescriptors.Text))
							item.Selected = true;
						else
							item.Selected = false;
					}
					break;
			}
		}	

		private void comboBoxActiveDescriptor_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Ignores the change raised while loadDG fills the combo.
			if (isLoading)
				return;

			// Empty text is not written back. The reload then keeps dg's groups and re-reads
			// descriptors for the new active descriptor.
			if ( this.comboBoxActiveDescriptor.Text != "" )
				this.dsi.ActiveDescriptor = this.comboBoxActiveDescriptor.Text;
			loadDG(this.dsi, this.dg, true, true);
		}

		/// <summary>
		/// The sender's Name picks which list's state to use. Example: clicking Column (0) sorts by
		/// column 0, clicking it again reverses the same comparer, and clicking Descriptor (1)
		/// installs a new comparer for column 1.
		/// </summary>
		private void columnClicked(object sender, ColumnClickEventArgs e)
		{
			ListView lv = sender as ListView;
			switch (lv.Name)
			{
				case "listViewGrp1":
					if ( e.Column.Equals(listViewGrp1LastColumnClicked) )
					{
						((ListComparer)this.listViewGrp1.ListViewItemSorter).reverse();
					}
					else
					{
						listViewGrp1LastColumnClicked = e.Column;
						this.listViewGrp1.ListViewItemSorter = new ListComparer(e.Column);
					}
					listViewGrp1.Sort();
					break;
				case "listViewGrp2":
					if ( e.Column.Equals(listViewGrp2LastColumnClicked) )
					{
						((ListComparer)this.listViewGrp2.ListViewItemSorter).reverse();
					}
					else
					{
						listViewGrp2LastColumnClicked = e.Column;
						this.listViewGrp2.ListViewItemSorter = new ListComparer(e.Column);
					}
					listViewGrp2.Sort();
					break;
				case "listViewNull":
					if ( e.Column.Equals(listViewNullLastColumnClicked) )
					{
						((ListComparer)this.listViewNull.ListViewItemSorter).reverse();
					}
					else
					{
						listViewNullLastColumnClicked = e.Column;
						this.listViewNull.ListViewItemSorter = new ListComparer(e.Column);
					}
					listViewNull.Sort();
					break;
			}

		}

		/// <summary>
		/// Writes dg.Name only while the box is visible, which loadDG allows only when it creates a
		/// new grouping.
		/// </summary>
		private void textBoxSaveName_TextChanged(object sender, System.EventArgs e)
		{
			// if save name box is on screen, it applies to below list creation
			if (this.textBoxSaveName.Visible)
				this.dg.Name = this.textBoxSaveName.Text;
		}


        /// <summary>
        /// Enter presses the Create button, and Handled keeps the key from reaching the text box.
        /// </summary>
        private void textBoxSaveName_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case (char)Keys.Enter:
                    this.buttonSave.PerformClick();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Wired only to the two group lists. Delete there acts like Remove Selected.
        /// </summary>
        private void listViewGrp_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case (Keys.Delete):
                    this.buttonRemoveItems.PerformClick();
                    e.Handled = true;
                    break;
            }
        }


    }
}
