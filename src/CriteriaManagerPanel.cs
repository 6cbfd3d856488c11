/*
 * Edits one CriteriaManager, either a TopN or a Cutoff manager, through a WinForms panel. loadCM
 * copies the manager into the controls while loadInProgress is set, so the change handlers leave
 * the manager alone during the load. Once the load is done, most handlers write each edit straight
 * back into the manager. Criteria are held in the list box as text of the form "column operator
 * value". Removal, drawing, selection and generateSTDFunction all split that text on spaces to
 * read it back. Changing the type combo replaces the manager with a fresh instance, and a fresh
 * TopN manager is given default sort and signed statistics by SetupDefaultTopN.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zalbetia
{
	public class CriteriaManagerPanel : System.Windows.Forms.UserControl
	{ 
        /// <summary>
        /// The manager being edited. It stays null until loadCM runs, and it is replaced by a new
        /// instance when the type changes.
        /// </summary>
        private CriteriaManager criteria;
        /// <summary>
        /// True only while loadCM fills the controls. Handlers test it so that values being shown
        /// are not written back into the manager while they are read from it.
        /// </summary>
        private bool loadInProgress;
        /// <summary>
        /// Set by loadCM. While it is true, changing the manager type asks the user for
        /// confirmation first.
        /// </summary>
        private bool changeTypeWarning;
        /// <summary>
        /// Edit flag passed to loadCM; it decides which input controls are enabled.
        /// </summary>
        private bool allowEdit;
        private System.Windows.Forms.Button buttonAddCriteria;
        private System.Windows.Forms.Button buttonRemoveCriteria;
        /// <summary>
        /// No Click handler is attached to this button in this class. Pressing Enter in the name
        /// box clicks it through PerformClick.
        /// </summary>
        internal System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.ComboBox comboBoxCriteriaType;
        private System.Windows.Forms.ComboBox comboBoxCriteriaScore;
        private System.Windows.Forms.ComboBox comboBoxCriteriaOperator;
        private System.Windows.Forms.Label labelTopN;
        private System.Windows.Forms.Label labelSigned;
        private System.Windows.Forms.Label labelPreFilter;
        private System.Windows.Forms.Label labelSTDFunction;
        private System.Windows.Forms.ListBox listBoxCriteria;
        private System.Windows.Forms.TextBox textBoxCriteriaValue;
        private System.Windows.Forms.TextBox textBoxPreFilter;
        private System.Windows.Forms.TextBox textBoxSTDFunction;
        private System.Windows.Forms.TextBox textBoxSaveName;
        private System.Windows.Forms.Label labelCriteria;
        private System.Windows.Forms.Label labelCriteriaValue;
        private System.Windows.Forms.Label labelSave;
        private System.Windows.Forms.ComboBox comboBoxSignedLead;
        private System.Windows.Forms.Label labelCriteriaType;
        private System.Windows.Forms.Label labelCriteriaCreation;
        private System.Windows.Forms.ListBox listBoxSignedFollow;
        private System.Windows.Forms.TextBox textBoxTopN;
        private System.Windows.Forms.Label labelDistancePvalue;
        private System.Windows.Forms.Label labelPctAll;
        private System.Windows.Forms.Label labelPctGrp;
        private System.Windows.Forms.NumericUpDown nudPctAll;
        private System.Windows.Forms.NumericUpDown nudPctGrp;
        private System.Windows.Forms.NumericUpDown nudDistancePermNum;
		private System.ComponentModel.Container components = null;
        
        /// <summary>
        /// Handlers dereference criteria, so loadCM must run before the user can edit anything.
        /// </summary>
        public CriteriaManagerPanel()
		{
			InitializeComponent();
            loadInProgress = false;
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        
        /// <summary>
        /// Designer layout and event wiring. The type combo's index 0 is TopN and index 1 is
        /// Cutoff, and the handlers rely on that order. The operator combo starts with the six
        /// comparisons; ASC and DESC are added only when TopN is chosen. nudDistancePermNum accepts
        /// 0 to 100000 in steps of 2000.
        /// </summary>
        private void InitializeComponent()
        {
			this.textBoxSTDFunction = new System.Windows.Forms.TextBox();
			this.labelSTDFunction = new System.Windows.Forms.Label();
			this.labelSigned = new System.Windows.Forms.Label();
			this.labelPreFilter = new System.Windows.Forms.Label();
			this.textBoxPreFilter = new System.Windows.Forms.TextBox();
			this.comboBoxCriteriaType = new System.Windows.Forms.ComboBox();
			this.comboBoxCriteriaScore = new System.Windows.Forms.ComboBox();
			this.comboBoxCriteriaOperator = new System.Windows.Forms.ComboBox();
			this.buttonAddCriteria = new System.Windows.Forms.Button();
			this.buttonRemoveCriteria = new System.Windows.Forms.Button();
			this.listBoxCriteria = new System.Windows.Forms.ListBox();
			this.labelTopN = new System.Windows.Forms.Label();
			this.textBoxCriteriaValue = new System.Windows.Forms.TextBox();
			this.buttonSave = new System.Windows.Forms.Button();
			this.textBoxSaveName = new System.Windows.Forms.TextBox();
			this.labelCriteria = new System.Windows.Forms.Label();
			this.labelCriteriaValue = new System.Windows.Forms.Label();
			this.labelSave = new System.Windows.Forms.Label();
			this.comboBoxSignedLead = new System.Windows.Forms.ComboBox();
			this.labelCriteriaType = new System.Windows.Forms.Label();
			this.labelCriteriaCreation = new System.Windows.Forms.Label();
			this.listBoxSignedFollow = new System.Windows.Forms.ListBox();
			this.textBoxTopN = new System.Windows.Forms.TextBox();
			this.nudDistancePermNum = new System.Windows.Forms.NumericUpDown();
			this.labelDistancePvalue = new System.Windows.Forms.Label();
			this.labelPctAll = new System.Windows.Forms.Label();
			this.labelPctGrp = new System.Windows.Forms.Label();
			this.nudPctAll = new System.Windows.Forms.NumericUpDown();
			this.nudPctGrp = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this.nudDistancePermNum)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPctAll)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPctGrp)).BeginInit();
			this.SuspendLayout();
			// 
			// textBoxSTDFunction
			// 
			this.textBoxSTDFunction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxSTDFunction.Location = new System.Drawing.Point(304, 280);
			this.textBoxSTDFunction.Name = "textBoxSTDFunction";
			this.textBoxSTDFunction.Size = new System.Drawing.Size(256, 20);
			this.textBoxSTDFunction.TabIndex = 11;
			this.textBoxSTDFunction.Text = "";
			this.textBoxSTDFunction.TextChanged += new System.EventHandler(this.textBoxSTDFunction_TextChanged);
			// 
			// labelSTDFunction
			// 
			this.labelSTDFunction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom)));
			this.labelSTDFunction.Location = new System.Drawing.Point(304, 264);
			this.labelSTDFunction.Name = "labelSTDFunction";
			this.labelSTDFunction.Size = new System.Drawing.Size(80, 16);
			this.labelSTDFunction.TabIndex = 1;
			this.labelSTDFunction.Text = "STD Function";
			this.labelSTDFunction.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// labelSigned
			// 
			this.labelSigned.Location = new System.Drawing.Point(304, 8);
			this.labelSigned.Name = "labelSigned";
			this.labelSigned.Size = new System.Drawing.Size(104, 16);
			this.labelSigned.TabIndex = 2;
			this.labelSigned.Text = "Signed";
			this.labelSigned.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// labelPreFilter
			// 
			this.labelPreFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Bottom)));
			this.labelPreFilter.Location = new System.Drawing.Point(304, 224);
			this.labelPreFilter.Name = "labelPreFilter";
			this.labelPreFilter.Size = new System.Drawing.Size(48, 16);
			this.labelPreFilter.TabIndex = 3;
			this.labelPreFilter.Text = "PreFilter";
			this.labelPreFilter.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// textBoxPreFilter
			// 
			this.textBoxPreFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxPreFilter.Location = new System.Drawing.Point(304, 240);
			this.textBoxPreFilter.Name = "textBoxPreFilter";
			this.textBoxPreFilter.Size = new System.Drawing.Size(256, 20);
			this.textBoxPreFilter.TabIndex = 10;
			this.textBoxPreFilter.Text = "";
			this.textBoxPreFilter.TextChanged += new System.EventHandler(this.textBoxPreFilter_TextChanged);
			// 
			// comboBoxCriteriaType
			// 
			this.comboBoxCriteriaType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCriteriaType.Items.AddRange(new object[] {
                                "TopN",
                                "Cutoff"});
			this.comboBoxCriteriaType.Location = new System.Drawing.Point(8, 24);
			this.comboBoxCriteriaType.Name = "comboBoxCriteriaType";
			this.comboBoxCriteriaType.Size = new System.Drawing.Size(112, 21);
			this.comboBoxCriteriaType.TabIndex = 0;
			this.comboBoxCriteriaType.SelectedIndexChanged += new System.EventHandler(this.comboBoxCriteriaType_SelectedIndexChanged);
			// 
			// comboBoxCriteriaScore
			// 
			this.comboBoxCriteriaScore.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCriteriaScore.Location = new System.Drawing.Point(8, 104);
			this.comboBoxCriteriaScore.Name = "comboBoxCriteriaScore";
			this.comboBoxCriteriaScore.Size = new System.Drawing.Size(112, 21);
			this.comboBoxCriteriaScore.Sorted = true;
			this.comboBoxCriteriaScore.TabIndex = 2;
			// 
			// comboBoxCriteriaOperator
			// 
			this.comboBoxCriteriaOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxCriteriaOperator.Items.AddRange(new object[] {
                                "==",
                                "!=",
                                "<",
                                "<=",
                                ">",
                                ">="});
			this.comboBoxCriteriaOperator.Location = new System.Drawing.Point(8, 128);
			this.comboBoxCriteriaOperator.Name = "comboBoxCriteriaOperator";
			this.comboBoxCriteriaOperator.Size = new System.Drawing.Size(112, 21);
			this.comboBoxCriteriaOperator.TabIndex = 3;
			// 
			// buttonAddCriteria
			// 
			this.buttonAddCriteria.Location = new System.Drawing.Point(48, 184);
			this.buttonAddCriteria.Name = "buttonAddCriteria";
			this.buttonAddCriteria.Size = new System.Drawing.Size(72, 23);
			this.buttonAddCriteria.TabIndex = 5;
			this.buttonAddCriteria.Text = "&Add";
			this.buttonAddCriteria.Click += new System.EventHandler(this.buttonAddCriteria_Click);
			// 
			// buttonRemoveCriteria
			// 
			this.buttonRemoveCriteria.Location = new System.Drawing.Point(48, 216);
			this.buttonRemoveCriteria.Name = "buttonRemoveCriteria";
			this.buttonRemoveCriteria.Size = new System.Drawing.Size(72, 23);
			this.buttonRemoveCriteria.TabIndex = 7;
			this.buttonRemoveCriteria.Text = "&Remove";
			this.buttonRemoveCriteria.Click += new System.EventHandler(this.buttonRemoveCriteria_Click);
			// 
			// listBoxCriteria
			// 
			this.listBoxCriteria.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.listBoxCriteria.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listBoxCriteria.Location = new System.Drawing.Point(128, 24);
			this.listBoxCriteria.Name = "listBoxCriteria";
			this.listBoxCriteria.Size = new System.Drawing.Size(168, 277);
			this.listBoxCriteria.TabIndex = 6;
			this.listBoxCriteria.UseTabStops = false;
			this.listBoxCriteria.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxCriteria_KeyDown);
			this.listBoxCriteria.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.listBoxCriteria_KeyPress);
			this.listBoxCriteria.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBoxCriteriaRedraw);
			this.listBoxCriteria.SelectedIndexChanged += new System.EventHandler(this.listBoxCriteriaSelectedIndexChanged);
			// 
			// labelTopN
			// 
			this.labelTopN.Location = new System.Drawing.Point(16, 48);
			this.labelTopN.Name = "labelTopN";
			this.labelTopN.Size = new System.Drawing.Size(32, 24);
			this.labelTopN.TabIndex = 11;
			this.labelTopN.Text = "TopN";
			this.labelTopN.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxCriteriaValue
			// 
			this.textBoxCriteriaValue.Location = new System.Drawing.Point(48, 152);
			this.textBoxCriteriaValue.Name = "textBoxCriteriaValue";
			this.textBoxCriteriaValue.Size = new System.Drawing.Size(72, 20);
			this.textBoxCriteriaValue.TabIndex = 4;
			this.textBoxCriteriaValue.Text = "";
			this.textBoxCriteriaValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxCriteriaValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxCriteriaValue_KeyPress);
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(488, 48);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(72, 23);
			this.buttonSave.TabIndex = 13;
			this.buttonSave.Text = "&Create";
			// 
			// textBoxSaveName
			// 
			this.textBoxSaveName.Location = new System.Drawing.Point(448, 24);
			this.textBoxSaveName.Name = "textBoxSaveName";
			this.textBoxSaveName.Size = new System.Drawing.Size(112, 20);
			this.textBoxSaveName.TabIndex = 12;
			this.textBoxSaveName.Text = "none";
			this.textBoxSaveName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxSaveName_KeyPress);
			this.textBoxSaveName.TextChanged += new System.EventHandler(this.textBoxSaveName_TextChanged);
			// 
			// labelCriteria
			// 
			this.labelCriteria.Location = new System.Drawing.Point(128, 8);
			this.labelCriteria.Name = "labelCriteria";
			this.labelCriteria.Size = new System.Drawing.Size(168, 16);
			this.labelCriteria.TabIndex = 14;
			this.labelCriteria.Text = "Criteria";
			this.labelCriteria.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// labelCriteriaValue
			// 
			this.labelCriteriaValue.Location = new System.Drawing.Point(8, 152);
			this.labelCriteriaValue.Name = "labelCriteriaValue";
			this.labelCriteriaValue.Size = new System.Drawing.Size(40, 24);
			this.labelCriteriaValue.TabIndex = 15;
			this.labelCriteriaValue.Text = "Value";
			this.labelCriteriaValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelSave
			// 
			this.labelSave.Location = new System.Drawing.Point(448, 8);
			this.labelSave.Name = "labelSave";
			this.labelSave.Size = new System.Drawing.Size(112, 16);
			this.labelSave.TabIndex = 16;
			this.labelSave.Text = "Manager Name";
			this.labelSave.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// comboBoxSignedLead
			// 
			this.comboBoxSignedLead.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSignedLead.Location = new System.Drawing.Point(304, 24);
			this.comboBoxSignedLead.Name = "comboBoxSignedLead";
			this.comboBoxSignedLead.Size = new System.Drawing.Size(104, 21);
			this.comboBoxSignedLead.Sorted = true;
			this.comboBoxSignedLead.TabIndex = 8;
			this.comboBoxSignedLead.SelectedIndexChanged += new System.EventHandler(this.comboBoxSignedLead_SelectedIndexChanged);
			// 
			// labelCriteriaType
			// 
			this.labelCriteriaType.Location = new System.Drawing.Point(8, 8);
			this.labelCriteriaType.Name = "labelCriteriaType";
			this.labelCriteriaType.Size = new System.Drawing.Size(112, 16);
			this.labelCriteriaType.TabIndex = 19;
			this.labelCriteriaType.Text = "Manager Type";
			this.labelCriteriaType.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// labelCriteriaCreation
			// 
			this.labelCriteriaCreation.Location = new System.Drawing.Point(8, 88);
			this.labelCriteriaCreation.Name = "labelCriteriaCreation";
			this.labelCriteriaCreation.Size = new System.Drawing.Size(112, 16);
			this.labelCriteriaCreation.TabIndex = 20;
			this.labelCriteriaCreation.Text = "Add Criteria";
			this.labelCriteriaCreation.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// listBoxSignedFollow
			// 
			this.listBoxSignedFollow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.listBoxSignedFollow.Location = new System.Drawing.Point(304, 48);
			this.listBoxSignedFollow.Name = "listBoxSignedFollow";
			this.listBoxSignedFollow.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.listBoxSignedFollow.Size = new System.Drawing.Size(104, 173);
			this.listBoxSignedFollow.Sorted = true;
			this.listBoxSignedFollow.TabIndex = 9;
			this.listBoxSignedFollow.UseTabStops = false;
			this.listBoxSignedFollow.SelectedIndexChanged += new System.EventHandler(this.listBoxSignedFollow_SelectedIndexChanged);
			// 
			// textBoxTopN
			// 
			this.textBoxTopN.Location = new System.Drawing.Point(48, 48);
			this.textBoxTopN.Name = "textBoxTopN";
			this.textBoxTopN.Size = new System.Drawing.Size(72, 20);
			this.textBoxTopN.TabIndex = 1;
			this.textBoxTopN.Text = "";
			this.textBoxTopN.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBoxTopN.TextChanged += new System.EventHandler(this.textBoxTopN_TextChanged);
			// 
			// nudDistancePermNum
			// 
			this.nudDistancePermNum.Increment = new System.Decimal(new int[] {
																				 2000,
																				 0,
																				 0,
																				 0});
			this.nudDistancePermNum.Location = new System.Drawing.Point(448, 112);
			this.nudDistancePermNum.Maximum = new System.Decimal(new int[] {
																			   100000,
																			   0,
																			   0,
																			   0});
			this.nudDistancePermNum.Name = "nudDistancePermNum";
			this.nudDistancePermNum.Size = new System.Drawing.Size(112, 20);
			this.nudDistancePermNum.TabIndex = 21;
			this.nudDistancePermNum.KeyUp += new System.Windows.Forms.KeyEventHandler(this.nudDistancePermNum_KeyUp);
			this.nudDistancePermNum.ValueChanged += new System.EventHandler(this.numericUpDownDistancePermNum_ValueChanged);
			// 
			// labelDistancePvalue
			// 
			this.labelDistancePvalue.Location = new System.Drawing.Point(448, 88);
			this.labelDistancePvalue.Name = "labelDistancePvalue";
			this.labelDistancePvalue.Size = new System.Drawing.Size(112, 24);
			this.labelDistancePvalue.TabIndex = 22;
			this.labelDistancePvalue.Text = "Distance Pvalue Permutation Number";
			this.labelDistancePvalue.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// labelPctAll
			// 
			this.labelPctAll.Location = new System.Drawing.Point(416, 152);
			this.labelPctAll.Name = "labelPctAll";
			this.labelPctAll.Size = new System.Drawing.Size(88, 24);
			this.labelPctAll.TabIndex = 25;
			this.labelPctAll.Text = "% Data for All";
			this.labelPctAll.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelPctGrp
			// 
			this.labelPctGrp.Location = new System.Drawing.Point(416, 184);
			this.labelPctGrp.Name = "labelPctGrp";
			this.labelPctGrp.Size = new System.Drawing.Size(88, 32);
			this.labelPctGrp.TabIndex = 26;
			this.labelPctGrp.Text = "% Data for Groups 1 and 2";
			this.labelPctGrp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// nudPctAll
			// 
			this.nudPctAll.Location = new System.Drawing.Point(512, 152);
			this.nudPctAll.Name = "nudPctAll";
			this.nudPctAll.Size = new System.Drawing.Size(48, 20);
			this.nudPctAll.TabIndex = 27;
			this.nudPctAll.ValueChanged += new System.EventHandler(this.nudPctAll_ValueChanged);
			// 
			// nudPctGrp
			// 
			this.nudPctGrp.Location = new System.Drawing.Point(512, 192);
			this.nudPctGrp.Name = "nudPctGrp";
			this.nudPctGrp.Size = new System.Drawing.Size(48, 20);
			this.nudPctGrp.TabIndex = 28;
			this.nudPctGrp.ValueChanged += new System.EventHandler(this.nudPctGrp_ValueChanged);
			// 
			// CriteriaManagerPanel
			// 
			this.Controls.Add(this.nudPctGrp);
			this.Controls.Add(this.nudPctAll);
			this.Controls.Add(this.labelPctGrp);
			this.Controls.Add(this.labelPctAll);
			this.Controls.Add(this.labelDistancePvalue);
			this.Controls.Add(this.nudDistancePermNum);
			this.Controls.Add(this.textBoxTopN);
			this.Controls.Add(this.listBoxSignedFollow);
			this.Controls.Add(this.labelCriteriaCreation);
			this.Controls.Add(this.labelCriteriaType);
			this.Controls.Add(this.comboBoxSignedLead);
			this.Controls.Add(this.labelSave);
			this.Controls.Add(this.labelCriteriaValue);
			this.Controls.Add(this.labelCriteria);
			this.Controls.Add(this.textBoxSaveName);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.textBoxCriteriaValue);
			this.Controls.Add(this.labelTopN);
			this.Controls.Add(this.listBoxCriteria);
			this.Controls.Add(this.buttonRemoveCriteria);
			this.Controls.Add(this.buttonAddCriteria);
			this.Controls.Add(this.comboBoxCriteriaOperator);
			this.Controls.Add(this.comboBoxCriteriaScore);
			this.Controls.Add(this.comboBoxCriteriaType);
			this.Controls.Add(this.textBoxPreFilter);
			this.Controls.Add(this.labelPreFilter);
			this.Controls.Add(this.labelSigned);
			this.Controls.Add(this.labelSTDFunction);
			this.Controls.Add(this.textBoxSTDFunction);
			this.Name = "CriteriaManagerPanel";
			this.Size = new System.Drawing.Size(568, 304);
			((System.ComponentModel.ISupportInitialize)(this.nudDistancePermNum)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPctAll)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudPctGrp)).EndInit();
			this.ResumeLayout(false);

		}
        ////////////////////////////////////////////////////////////
        // PUBLIC METHODS
        ////////////////////////////////////////////////////////////
        public void loadCM(CriteriaManager toLoad, ArrayList scores)
        {
            // Loads with editing enabled.
            loadCM(toLoad, scores, true);
        }
        /// <summary>
        /// With a null manager, a new TopNManager is created and the name and Create controls are
        /// shown. With an existing manager, those controls are hidden and the type is locked. The
        /// controls are filled under loadInProgress, and the defaults are added at the end.
        /// </summary>
        public void loadCM(CriteriaManager toLoad, ArrayList scores, bool edit) 
        {
            allowEdit = edit;

            loadInProgress = true;
            changeTypeWarning = true;

            // Basic Information
            textBoxCriteriaValue.Clear();
            // A new manager can still change type and be named; an existing one can do neither.
            if (toLoad == null)
            {
                criteria = new TopNManager();
                textBoxSaveName.Visible = true;
                buttonSave.Visible = true;
                labelSave.Visible = true;
                comboBoxCriteriaType.Enabled = true;
            }
            else
            {
                criteria = toLoad;
                textBoxSaveName.Visible = false;
                buttonSave.Visible = false;
                labelSave.Visible = false;
                comboBoxCriteriaType.Enabled = false;
            }
            textBoxSaveName.Text = criteria.Name;
            if (criteria is TopNManager)
            {
                // The TopN text handler does not check loadInProgress. It writes MaxN back and
                // replaces the shown name with "top" plus N, so a loaded manager named "best" with
                // MaxN 50 displays "top50".
                textBoxTopN.Text = ((TopNManager)criteria).MaxN.ToString();
                // Under loadInProgress, the type handler only adjusts the visible fields, the
                // sorting and the operator and score items; it does not replace the manager. It
                // fires only if the index actually changes.
                comboBoxCriteriaType.SelectedIndex = 0;
            }
            else if (criteria is CutoffManager)
            {
                comboBoxCriteriaType.SelectedIndex = 1;
            }
            textBoxPreFilter.Clear();
            textBoxPreFilter.Text = criteria.UserPreFilter;
            textBoxSTDFunction.Clear();
            textBoxSTDFunction.Text = criteria.Function;
            // Stats List
            comboBoxCriteriaScore.Items.Clear();
             // The score list is rebuilt after the type combo is set, so this rebuild replaces the
             // numPass item the type handler adds. The combo is sorted, so numPass takes its
             // alphabetical place.
             if (criteria is CutoffManager)
            {
                comboBoxCriteriaScore.Items.Add("numPass");
            }
            comboBoxSignedLead.Items.Clear();
            // Every element of scores is cast to string. The same statistics feed both the score
            // combo and the signed lead combo.
            foreach (string statistic in scores)
            {
                comboBoxCriteriaScore.Items.Add(
                    statistic);
                comboBoxSignedLead.Items.Add(
                    statistic);
            }
            // For a TopN manager with an empty scores list there is no item 0, so scores must not
            // be empty.
            comboBoxCriteriaScore.SelectedIndex = 0;
            comboBoxCriteriaOperator.SelectedIndex = 0;
            // Selecting the lead fires its handler, which rebuilds the follow list from the other
            // statistics. SignLead is not written back here because a load is in progress.
            if (comboBoxSignedLead.Items.Count > 0)
            {
                if ((criteria.SignLead != null) &&
                    (criteria.SignLead != ""))
                {
                    comboBoxSignedLead.SelectedItem = criteria.SignLead;
                }
                else
                {
                    comboBoxSignedLead.SelectedIndex = 0;
                }
            }
            // Setup Criteria List
            listBoxCriteria.Items.Clear();
            // One entry is added per value. A NaN value is a sort entry and shows with a trailing
            // space and no number, for example "asam DESC ". Remove and redraw expect that form.
            foreach(
                CriteriaManager.ColumnCriteria cc in criteria.ColCriteria) 
            {
                foreach (double v in cc.Values)
                {
                    listBoxCriteria.Items.Add(
                        cc.ColumnName + 
                        " " + 
                        cc.Operator + 
                        " " + 
                        (Double.IsNaN(v) ? "" : v.ToString()));
                }
            }
            // NumPass if Cutoff
            string op;
            // Every numPass threshold is listed with the manager's single shared NumPassOp.
            if (criteria is CutoffManager)
            {
                op = ((CutoffManager)criteria).NumPassOp;
                foreach (int n in ((CutoffManager)criteria).NumPasses)
                {
                    listBoxCriteria.Items.Add(
                        "numPass " + op + " " + n.ToString());
                }
            }
            // Follow list
            for (int i = 0; i < listBoxSignedFollow.Items.Count; i++)
            {
                if (criteria.SignFollow.Contains(
                    (string)listBoxSignedFollow.Items[i]))
                {
                    listBoxSignedFollow.SetSelected(i, true);
                }
                else
                {
                    listBoxSignedFollow.SetSelected(i, false);
                }
            }
            // NumericUpDown throws if the value lies outside 0..100000.
            nudDistancePermNum.Value = criteria.DistancePermNum;
            // The type combo and the score, operator and value inputs are not part of this switch.
            if (allowEdit)
            {
                buttonAddCriteria.Enabled = true;
                buttonRemoveCriteria.Enabled = true;
                comboBoxSignedLead.Enabled = true;
                listBoxSignedFollow.Enabled = true;
                textBoxPreFilter.Enabled = true;
                textBoxSTDFunction.Enabled = true;
                nudPctAll.Enabled = true;
                nudPctGrp.Enabled = true;
                nudDistancePermNum.Enabled = true;
                textBoxTopN.Enabled = true;
            }
            else
            {
                buttonAddCriteria.Enabled = false;
                buttonRemoveCriteria.Enabled = false;
                textBoxPreFilter.Enabled = false;
                comboBoxSignedLead.Enabled = false;
                listBoxSignedFollow.Enabled = false;
                textBoxSTDFunction.Enabled = false;
                nudPctAll.Enabled = false;
                nudPctGrp.Enabled = false;
                nudDistancePermNum.Enabled = false;
                textBoxTopN.Enabled = false;
            }
            // The flag is cleared first, so the lead, follow and function choices made by
            // SetupDefaultTopN flow through the handlers into the new manager.
            loadInProgress = false;
            if ((toLoad == null) && (criteria is TopNManager))
            {
                SetupDefaultTopN();
            }
            this.TabStop = true;
            this.BringToFront();
		}
        /// <summary>
        /// Only for TopN managers. It adds sort entries for whichever preferred statistics are
        /// offered, picks signed statistics, adds "info == 0" when info exists, and then
        /// regenerates the function.
        /// </summary>
        private void SetupDefaultTopN() 
        {
            if (!(criteria is TopNManager)) 
            {
                return;
            }
            ArrayList byOrder = new ArrayList();
            ArrayList bySigned = new ArrayList();
            ArrayList byOrderOveride = new ArrayList();
            ArrayList byAscending = new ArrayList();
            ArrayList bySignedOveride = new ArrayList();
            int Count = 0;
            
            String op;

            // Preference order for sort entries. Only the statistics present in the score combo
            // are used, and they keep this order.
            byOrderOveride.AddRange(new string[] { 
                "prob_t", "prob_f", "prob_c", "prob_d", "asam", "wga", "huwright" });
            byAscending.AddRange(new string[] {
                "prob_t", "prob_f", "prob_c", "prob_d" });
            bySignedOveride.AddRange(new string[] { 
                "tvalue", "fvalue", "cvalue", "dvalue", "asam", "wga", "huwright" });
            foreach (string stat in byOrderOveride) 
            {
                if (comboBoxCriteriaScore.Items.Contains(stat)) {
                    byOrder.Add(stat);
                }
            }
            if (byOrder.Count > 0) 
            {
                foreach (string stat in byOrder)
                {
                    // The prob_ statistics sort ascending and all others descending. With prob_t
                    // and asam offered, the list gets "prob_t ASC " and then "asam DESC ".
                    op = (byAscending.Contains(stat)) ? "ASC" : "DESC";
                    // The entry appears in the list only if the manager accepts it; a rejected
                    // entry is skipped silently.
                    try {
                        criteria.Add(stat, op, Double.NaN);
                        listBoxCriteria.Items.Add(
                            stat + " " + op + " ");
                    } catch {}
                }
            }
            foreach (string stat in bySignedOveride) 
            {
                if (comboBoxCriteriaScore.Items.Contains(stat)) {
                    bySigned.Add(stat);
                }
            }
            // The first available signed statistic becomes the lead. Its handler rebuilds the
            // follow list without it and empties SignFollow, and the remaining ones are then
            // selected as followers. With tvalue, asam and wga offered, tvalue leads and asam and
            // wga follow.
            if (bySigned.Count > 0) 
            {
                string stat = (string)bySigned[0];
                comboBoxSignedLead.SelectedItem = stat;
                bySigned.RemoveAt(0);
                Count++;
            }
            foreach (string s in bySigned)
            {
                // Each selection fires the follow handler, which rewrites SignFollow from the
                // list.
                listBoxSignedFollow.SetSelected(
                    listBoxSignedFollow.Items.IndexOf(s), 
                    true);
                Count++;
            }
            if (comboBoxCriteriaScore.Items.Contains("info"))
            {
                // Unlike the sort entries above, this Add is not wrapped in a try.
                criteria.Add("info", "==", 0);
                listBoxCriteria.Items.Add("info == 0");
                Count++;
            }
            // The function is written to the text box, whose handler stores it as the manager's
            // Function.
            generateSTDFunction();
        }
        
        /// <summary>
        /// Builds the function text from the list entries, reading only the first word of each.
        /// Each distinct column adds a "_std" term inside one parenthesis and counts as one
        /// equation, and TopN adds one more. Trace for TopN with "prob_t ASC ", "asam DESC " and
        /// "info == 0", where tvalue is offered: the result is "( numPass / 4 ) * ( 1 - info ) * (
        /// tvalue_std + asam_std )".
        /// </summary>
        private void generateSTDFunction()
        {
            try {
                int numEquations = 0;
                if (comboBoxCriteriaType.SelectedIndex == 0) {
                    numEquations += 1;
                }

                String stdFunction = "";
                bool TvalueStdNotUsed = true;
                ArrayList Colms = new ArrayList();
                String[] parts;
                string col;
                foreach (string s in listBoxCriteria.Items) {
                    parts = s.Split(new char[]{' '}, 2);
                    col = parts[0];
                    switch (col) {
                        // Adds at most one tvalue_std term, shared with prob_t, but counts an
                        // equation for every such line because it is not deduplicated by Colms.
                        case "prob_pt_fdr":
                            if (TvalueStdNotUsed) 
                            {
                                if (stdFunction == "") {
                                    stdFunction = "( " ;
                                }
                                if (!stdFunction.EndsWith("( ")) {
                                    stdFunction += "+ ";
                                }
                                
                                stdFunction += "tvalue_std ";
                                TvalueStdNotUsed = false;
                            }
                            numEquations++;
                            break;
                        case "info":
                            if (criteria is TopNManager) {
                                // Prepends rather than appends, so the factor wraps every term
                                // seen so far and any added later; before any term it opens their
                                // parenthesis.
                                if (stdFunction == "") {
                                    stdFunction = "( ";
                                }
                                stdFunction = "( 1 - info ) * " + stdFunction;
                                numEquations += 1;
                            }
                            //else nothing...not added to function
                            break;
                        // numPass lines add no term and count no equation.
                        case "numPass":
                            break;
                        default:
                            if (stdFunction == "") {
                                stdFunction = "( " ;
                            }
                            if (!Colms.Contains(col)) {
                                Colms.Add(col);
                                // For a prob_x column, the term uses the matching xvalue
                                // statistic, and only if that statistic is offered. A prob_ column
                                // without one still counts an equation but adds no term.
                                if (col.Length > 4 && col.Substring(0, 5) == "prob_") {
                                    if (comboBoxCriteriaScore.Items.Contains(
                                        (col.Substring(5) + "value"))) {
                                        if (col.Substring(5) == "t")
                                        {
                                            if (TvalueStdNotUsed)
                                            {
                                                if (!stdFunction.EndsWith("( ")) {
                                                    stdFunction += "+ ";
                                                }
                                                stdFunction += "tvalue_std ";
                                                TvalueStdNotUsed = false;
                                            }
                                        } else {
                                            if (!stdFunction.EndsWith("( ")) {
                                                stdFunction += "+ ";
                                            }
                                            stdFunction += col.Substring(5) + "value_std ";
                                        }
                                    }
                                } else {
                                    if (!stdFunction.EndsWith("( ")) {
                                        stdFunction += "+ ";
                                    }
                                    stdFunction += col + "_std ";
                                }
                                numEquations++;
                            }
                            break;
                    }
                }
                // Cutoff starts at zero equations, so a Cutoff list holding only info or numPass
                // lines gives an empty function.
                if (numEquations > 0) {
                    // Terms left empty, as for an info line alone, stand for 1.
                    if (stdFunction == "") {
                        stdFunction = "( ";
                    }
                    if (stdFunction.EndsWith("( ")) {
                        stdFunction += "1 ";
                    }
                    // Ensures the info factor appears whenever info is offered, even without an
                    // info line; the IndexOf check stops it being added twice.
                    if (comboBoxCriteriaScore.Items.Contains("info") &&
                        stdFunction.IndexOf("1 - info") == -1) {
                        stdFunction = "( 1 - info ) * " + stdFunction;
                    }
                    stdFunction = "( numPass / " + numEquations + " ) * " +
                                        stdFunction + ")";
                }
                textBoxSTDFunction.Text = stdFunction;
            } catch {
                MessageBox.Show("Unknown error when generating function.");
            }
        }

        /**************************************************************************
        * PROPERTIES
        **************************************************************************/
        public CriteriaManager CriteriaManager
        {
            // After a type change this returns a different instance from the one passed to loadCM.
            get {
                return criteria; 
            }
        }

        /**************************************************************************
        * HANDLERS
        **************************************************************************/
        private void buttonRemoveCriteria_Click(
            object sender,
            System.EventArgs e)
        {
            // Splits the entry into at most three tokens, for example "info == 0" into info, ==,
            // 0. The empty third token of a sort entry such as "asam DESC " is passed as "NaN".
            if (listBoxCriteria.SelectedItem != null)
            {
                char[] charSplit = { ' ' };
                string s = (listBoxCriteria.SelectedItem
                    as string);
                string[] token = s.Split(
                    charSplit, 3);
                try
                {
                    // The list entry is dropped only when the manager reports a removal. The
                    // selection is cleared before the removal.
                    if (criteria.Remove(token[0], token[1],
                            (token[2] == "")? 
                                "NaN": 
                                token[2]))
                    {
                        object o = listBoxCriteria.SelectedItem;
                        listBoxCriteria.SelectedItem = null;
                        listBoxCriteria.Items.Remove(o);
                    }
                    // Redraws the list so that the blue marking of the first sort entry is
                    // recomputed, then rebuilds the function.
                    this.listBoxCriteria.Refresh();
                    generateSTDFunction();
                } 
                catch
                {
                    MessageBox.Show(this,
                        "Could not remove the selected criteria",
                        "Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            } 
            this.textBoxCriteriaValue.Focus();
        }

        private void buttonAddCriteria_Click(
            object sender,
            System.EventArgs e)
        {
            double n;
            // ASC and DESC take no value. The box is cleared so the list text ends with a space,
            // matching the sort entries that were loaded.
            if ((comboBoxCriteriaOperator.SelectedItem.ToString() == 
                "ASC") || 
                (comboBoxCriteriaOperator.SelectedItem.ToString() == 
                "DESC"))
            {
                n = Double.NaN;
                this.textBoxCriteriaValue.Clear();
            }
            else 
            {
                try 
                {
                    // Any text Double.Parse cannot read aborts the add before the manager is
                    // touched.
                    n = Double.Parse(this.textBoxCriteriaValue.Text);
                }
                catch 
                {
                    MessageBox.Show(this, 
                        "Enter a valid number for the value.",
                        "Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    this.textBoxCriteriaValue.Clear();
                    this.textBoxCriteriaValue.Focus();
                    return;
                }
            }
            try
            {
                criteria.Add(
                    comboBoxCriteriaScore.SelectedItem.ToString(), 
                    comboBoxCriteriaOperator.SelectedItem.ToString(), 
                    n);
                // The list shows the typed text rather than the parsed number, so "1.50" stays
                // "1.50", while a loaded entry shows "1.5".
                listBoxCriteria.Items.Add(
                    comboBoxCriteriaScore.SelectedItem.ToString() + 
                    " " + 
                    comboBoxCriteriaOperator.SelectedItem.ToString() +
                    " " + 
                    textBoxCriteriaValue.Text);
                this.textBoxCriteriaValue.Clear();
                generateSTDFunction();
                this.textBoxCriteriaValue.Focus();
            }
            catch
            {
                // Any exception from Add or from the list update is reported as the per-column
                // rule of the current manager type.
                if (criteria is TopNManager)
                {
                    MessageBox.Show(this,
                        "Only one operator and value per column "+
                        "is allowed with TopN",
                        "Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(this,
                        "Only one operator per column is allowed with Cutoff",
                        "Error", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
            this.textBoxCriteriaValue.Focus();
        }

        private void textBoxSTDFunction_TextChanged(
            object sender, 
            System.EventArgs e)
        {
            // After loading, each keystroke in the function box is stored in the manager.
            if (!loadInProgress)
            {
                criteria.Function = this.textBoxSTDFunction.Text;
            }
        }

        private void textBoxPreFilter_TextChanged(
            object sender, 
            System.EventArgs e)
        {
            // Also reached when the percentage controls rewrite the prefilter text.
            if (!loadInProgress)
            {
                criteria.UserPreFilter = this.textBoxPreFilter.Text;
            }
        }
        private void textBoxSaveName_TextChanged(
            object sender, 
            System.EventArgs e)
        {
            if (!loadInProgress)
            {
                // Also reached when the TopN handler and a type change set the name.
                criteria.Name = this.textBoxSaveName.Text;
            }
        }
        
        /// <summary>
        /// When not loading, this clears the criteria and replaces the manager with a new one of
        /// the chosen type; a new TopN manager gets its defaults. The prefilter, function, signed
        /// lead and followers are then carried into the new manager, and its name is shown. This
        /// requires a signed lead to be selected.
        /// </summary>
        private void comboBoxCriteriaType_SelectedIndexChanged(
            object sender,
            System.EventArgs e)
        {
            if (!loadInProgress)
            {
                // If the user declares No, the combo is put back to match the current manager. The
                // handler is detached meanwhile, so the reset neither asks again nor changes the
                // manager.
                if (changeTypeWarning) 
                {
                    DialogResult r = MessageBox.Show(
                        "Changing Criteria Manager types will result\n" +
                        "in the loss of Criteria.  However, the Signed\n" +
                        "string will not be lost.\n\n" +
                        "Do you want to continue?",
                        "Warning", MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning);
                    if (r == DialogResult.No) 
                    {
                        comboBoxCriteriaType.SelectedIndexChanged -= new System.EventHandler(this.comboBoxCriteriaType_SelectedIndexChanged);
                        if (criteria is TopNManager)
                        {
                            comboBoxCriteriaType.SelectedIndex = 0;
                        }
                        else if (criteria is CutoffManager)
                        {
                            comboBoxCriteriaType.SelectedIndex = 1;
                        }
                        comboBoxCriteriaType.SelectedIndexChanged += new System.EventHandler(this.comboBoxCriteriaType_SelectedIndexChanged);
                        return;
                    }
                }
                // The old list is cleared before the new manager exists, so that the defaults and
                // the function are built from an empty list.
                listBoxCriteria.Items.Clear();
            }
            if (comboBoxCriteriaType.SelectedIndex == 0)
            {
                textBoxTopN.Visible = true;
                labelTopN.Visible = true;
                listBoxCriteria.Sorted = false;
                if (!loadInProgress)
                {
                    criteria = new TopNManager();
                    textBoxTopN.Text = 
                        ((TopNManager)criteria).MaxN.ToString();
                    SetupDefaultTopN();
                }
                comboBoxCriteriaScore.Items.Remove("numPass");
                comboBoxCriteriaOperator.Items.Add("ASC");
                comboBoxCriteriaOperator.Items.Add("DESC");
            }
            else if (comboBoxCriteriaType.SelectedIndex == 1)
            {
                textBoxTopN.Visible = false;
                labelTopN.Visible = false;
                listBoxCriteria.Sorted = true;
                if (!loadInProgress)
                {
                    criteria = new CutoffManager();
                }
                comboBoxCriteriaScore.Items.Add("numPass");
                comboBoxCriteriaOperator.Items.Remove("ASC");
                comboBoxCriteriaOperator.Items.Remove("DESC");
            }
            if (!loadInProgress) {
                criteria.UserPreFilter = this.textBoxPreFilter.Text;
                generateSTDFunction();
                criteria.SignLead = comboBoxSignedLead.SelectedItem.ToString();
                // Called directly so that the new manager's SignFollow is taken from the current
                // follow selection.
                listBoxSignedFollow_SelectedIndexChanged(null, null);
                textBoxSaveName.Text = criteria.Name;
            }
        }

        /// <summary>
        /// A valid integer sets MaxN and renames the manager; "50" gives MaxN 50 and the name
        /// "top50". The name reaches the manager only after loading, through the name box handler.
        /// </summary>
        private void textBoxTopN_TextChanged(
            object sender,
            System.EventArgs e)
        {
            int val;
            // An emptied box, as while typing a new number or after the clear below, waits for
            // digits without an error.
            if (this.textBoxTopN.Text == "")
            {
                return;
            }
            try 
            {
                // Fires on every edit, including while loading. Text that is not a number shows
                // the error and clears the box. The cast also throws unless the manager is TopN.
                val = Int32.Parse(this.textBoxTopN.Text);
            }
            catch 
            {
                MessageBox.Show(this, 
                    "Enter a valid number for the value.",
                    "Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                this.textBoxTopN.Clear();
                return;
            }
            ((TopNManager)criteria).MaxN = val;
            textBoxSaveName.Text = "top" + textBoxTopN.Text;
        }


        /// <summary>
        /// The follow list offers every statistic except the lead. For example, with tvalue, asam
        /// and wga and asam as the lead, the follow list holds tvalue and wga. The lead is stored
        /// only after loading.
        /// </summary>
        private void comboBoxSignedLead_SelectedIndexChanged(
            object sender,
            System.EventArgs e)
        {
            string match = comboBoxSignedLead.SelectedItem.ToString();
            if (!loadInProgress)
            {
                criteria.SignLead = match;
            }
            // Rebuilding the follow list drops every follow selection, so SignFollow is then
            // taken again from the list, which shows none.
            listBoxSignedFollow.Items.Clear();
            foreach (string stat in comboBoxSignedLead.Items)
            {
                if (stat != match)
                {
                    this.listBoxSignedFollow.Items.Add(stat);
                }
            }
            // Called directly because clearing the items does not raise the selection event.
            listBoxSignedFollow_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// Replaces SignFollow with the selected items, in the sorted order of the list. The sender
        /// and argument parameters are not used, which is why the null calls work.
        /// </summary>
        private void listBoxSignedFollow_SelectedIndexChanged(
            object sender,
            System.EventArgs e)
        {
            if (!loadInProgress)
            {
                criteria.SignFollow.Clear();
                foreach (string stat in listBoxSignedFollow.SelectedItems)
                {
                    criteria.SignFollow.Add(stat);
                }
            }
        }

        /// <summary>
        /// Owner draw for the criteria list. Selected text uses the highlight colour. Under TopN,
        /// the first entry whose operator is ASC or DESC is drawn blue; for "info == 0", "prob_t
        /// ASC ", "asam DESC " that is index 1. Blue takes precedence over the highlight colour.
        /// </summary>
        private void listBoxCriteriaRedraw(
            object sender,
            System.Windows.Forms.DrawItemEventArgs e)
        {
            if (e.Index != -1)
            {
                e.DrawBackground();
                Brush br = SystemBrushes.WindowText;
                if (e.Index == listBoxCriteria.SelectedIndex)
                {
                    br = SystemBrushes.HighlightText;
                }
                int x = -1;
                if (criteria is TopNManager) {
                    // Every item is rescanned each time an item is drawn. The list entries always
                    // contain a space, so the second token exists.
                    for (int i=0; i<listBoxCriteria.Items.Count; i++) {
                        string[] parts = listBoxCriteria.Items[i].ToString().Split(' ');
                        if (parts[1] == "ASC" || parts[1] == "DESC") {
                            x = i;
                            break;
                        }
                    }
                }
                if (e.Index == x)
                {
                    br = Brushes.Blue;
                }
                e.Graphics.DrawString(
                    ((ListBox)sender).Items[e.Index].ToString(),
                    e.Font,
                    br,
                    e.Bounds,
                    StringFormat.GenericDefault);
                e.DrawFocusRectangle();
            }
        }
        private void listBoxCriteriaSelectedIndexChanged(
            object sender, 
            System.EventArgs e)
        {
            // The full refresh repaints the highlight and blue marks for the newly selected entry.
            listBoxCriteria.Refresh();
            if (listBoxCriteria.SelectedItem != null) {
                string[] token = listBoxCriteria.SelectedItem.ToString().Split(' ');
                // Copies the entry's column and operator into the Add inputs. FindStringExact
                // returns -1 when there is no match, which leaves that combo with nothing
                // selected.
                comboBoxCriteriaScore.SelectedIndex = comboBoxCriteriaScore.FindStringExact(token[0]);
                comboBoxCriteriaOperator.SelectedIndex = comboBoxCriteriaOperator.FindStringExact(token[1]);
            }
        }

        private void numericUpDownDistancePermNum_ValueChanged(object sender, System.EventArgs e)
        {
            if (!loadInProgress) {
                // The control's value has no decimal places, so the cast keeps the whole number.
                criteria.DistancePermNum = (int)nudDistancePermNum.Value;
            }
        }

        private void nudPctAll_ValueChanged(object sender, System.EventArgs e)
        {
            if (!loadInProgress) {
                // Replaces the whole prefilter text; a value of 25 gives "pctAll > 0.25". The
                // prefilter handler then stores that text, overwriting anything typed there or
                // written by the group control.
                Double dbl = ((Double)nudPctAll.Value)/100.0;
                textBoxPreFilter.Text = "pctAll > " + dbl.ToString();
            }

        }

        private void nudPctGrp_ValueChanged(object sender, System.EventArgs e)
        {
            if (!loadInProgress) {
                // A value of 10 gives "( pctgrp1 > 0.1 && pctgrp2 > 0.1 )", replacing the whole
                // prefilter in the same way as the control above.
                Double dbl = ((Double)nudPctGrp.Value)/100.0;
                textBoxPreFilter.Text = "( pctgrp1 > " + dbl.ToString() +
                    " && pctgrp2 > " + dbl.ToString() + " )";
            }

        }

        private void textBoxCriteriaValue_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            char key = e.KeyChar;
            switch (key) 
            {
                case (char)Keys.Return: //enter
                    // Enter acts as Add; marking the key handled keeps it from reaching the box as
                    // a character.
                    buttonAddCriteria.PerformClick(); 
                    e.Handled = true;
                    break;
                default:
                    break;  
            }
        }

        private void textBoxSaveName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
           char key = e.KeyChar;
            switch (key) 
            {
                case (char)Keys.Return: //enter
                    // Enter acts as Create.
                    buttonSave.PerformClick(); 
                    e.Handled = true;
                    break;
                default:
                    break;  
            }
        }

        private void listBoxCriteria_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
        }

        private void listBoxCriteria_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            Keys key = e.KeyCode;
            switch (key)
            {

                // The Delete key removes the selected criterion, through the same path as the
                // Remove button.
                case Keys.Delete:
                    buttonRemoveCriteria.PerformClick();
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        private void nudDistancePermNum_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Copies the control's current Value on every key release. This has no loadInProgress
            // check, unlike ValueChanged.
            criteria.DistancePermNum = (int)nudDistancePermNum.Value;
        }
    }
}
