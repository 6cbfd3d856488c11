/*
 * Main window of a Windows Forms tool that loads delimited data files and builds around each one a
 * tree of information sets, groupings, scores, criteria managers and distance results. Each data
 * file becomes a top-level node of mainTree, and a node's Tag holds its domain object. Container
 * nodes carry no Tag and are found by their text: "Groups", "Criteria" and "Distance". projData
 * keeps the same objects in lists, and the add, remove, enable and disable helpers change the tree
 * and those lists together. mainTree_AfterSelect picks a panel and enables menu items from the
 * selected Tag's type name. Score generation and QC run as callbacks driven by a DoubleProgress
 * dialog, and the whole ProjectData graph is saved and restored with BinaryFormatter.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;

namespace Zalbetia
{
    /// <summary>
    /// Windows Forms Cutoff Criteria Modeler
    /// </summary>
    public class formWFCCM : System.Windows.Forms.Form
    {
        /// <summary>
        /// Bin char off the end of WFCCM 1.0.0.#
        /// </summary>
        /// <remarks>Do not assign the variable more than once!</remarks>
        private char version = 'C';
        #region Custom variables
        /// <summary>
        /// Signature of AddNode, so a worker callback can have a child node created through
        /// Control.Invoke on the thread that owns the tree.
        /// </summary>
        internal delegate TreeNode AddToNode(TreeNode nodeToAddTo, string nodeName);

        /// <summary>
        /// Container nodes have a null Tag and are recognised only by comparing their Text with
        /// these constants. mainTree_AfterSelect's null-Tag branch, the enable/disable helpers and
        /// LoadState all rely on these exact strings, and so does the Scores lookup under each
        /// grouping.
        /// </summary>
        private const string groupsNodeText = "Groups";
        private const string scoresNodeText = "Scores";
        private const string criteriaNodeText = "Criteria";
        private const string distanceNodeText = "Distance";
        /// <summary>
        /// Value passed by every single-argument remove and disable overload. When true, removing a
        /// container also removes each child object from the tree and from the project lists. When
        /// false, only the container node goes and the children's objects stay in projData.
        /// </summary>
        private bool forceRemoveDefault = true;


        /// <summary>
        /// Keeps track of, dataset implementation
        /// </summary>
        /// <remarks>
        /// Currently, DataSet and MemoryMapDataSet are the features,
        /// </remarks>
        private DataSetImplementation datasetType = DataSetImplementation.DataSet;
        /// <summary>
        /// Keeps track of user add OK for all scores and grouping...etc
        /// </summary>
        private ArrayList scoreGenResults = null;

        /// <summary>
        /// User input
        /// </summary>
        private ArrayList scoreGenGroupings = null;

        /// <summary>
        /// Options handed to OptionDialog together with the working directory. The Options menu
        /// handler is the only place this class uses it.
        /// </summary>
        private OptionData optDt = new OptionData();
        /// <summary>
        /// Root of everything that Save State writes. The constructors also store it in
        /// mainTree.Tag, and LoadState replaces both with the deserialized object, so code must not
        /// keep an older reference across a load.
        /// </summary>
        private ProjectData projData = new ProjectData();

        /// <summary>
        /// Data set chosen by menuItemGenerateScores_Click and read later by runScores. It is a
        /// field because runScores receives only the progress dialog.
        /// </summary>
        private ProjectData.DataSetInfo scoreGenDsi = null;

        /// <summary>
        /// Data set node whose groupings are being scored. runScores uses it after the loop to
        /// gather every grouping's scores and to add a Criteria node when none exists.
        /// </summary>
        private TreeNode scoreGenTopNode = null;
        #endregion

        #region Custom events

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemFile;
        private System.Windows.Forms.MenuItem menuItemView;
        private System.Windows.Forms.MenuItem menuItemSwitchView;
        private System.Windows.Forms.MenuItem menuItemEditLabels;
        private System.Windows.Forms.MenuItem menuItemExportGraphic;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.TreeView mainTree;
        private System.Windows.Forms.MenuItem menuItemAddDataSet;
        private System.Windows.Forms.MenuItem menuItemRemoveDataSet;
        private System.Windows.Forms.MenuItem menuItemAddInfoSet;
        private System.Windows.Forms.MenuItem menuItemBasicStats;
        private System.Windows.Forms.MenuItem menuItemGenerateScores;
        private System.Windows.Forms.MenuItem menuItemOptions;
        private System.Windows.Forms.MenuItem menuItemAddLog;
        private System.Windows.Forms.MenuItem menuItemLoadState;
        private System.Windows.Forms.MenuItem menuItemSaveState;
        private MenuItem menuItemAddScore;
        /// <summary>
        /// Data set view panel. MoreInitialization subscribes this form to its log buttons, raw
        /// checkbox and average-by combo box, so those controls act on whichever data set node is
        /// selected.
        /// </summary>
        private DataSetPanel panelDataSet;
        private DataGroupingPanel panelDataGrouping;
        private ScorePanel panelScore;
        private MenuItem menuItemExit;
        private MenuItem menuItemRemoveDataGrouping;
        private MenuItem menuItemRemoveCriteriaManager;
        private CriteriaManagerPanel panelCriteria;
        private DistancePanel panelDistance;
        /// <summary>
        /// Summary chart panel. Its OnRunAdded event drives the ball-graph handler at the end of
        /// the class, and Export Graphic draws it at a fixed size.
        /// </summary>
        internal SummaryPanel panelChartView;
        private MenuItem menuItemClusterView;
        private MenuItem menuItemGenerateClusters;
        private MissedChart panelMissedView;
        private MenuItem menuItemGenerateRocc;
        private ClusterPanel panelClusterView;
        private RoccPanel panelRocView;

        private MenuItem menuItemFileDataset;
        private MenuItem menuItemFileGrouping;
        private MenuItem menuItemAddDataGroupings;
        private MenuItem menuBreak1;
        private MenuItem menuBreak2;
        private MenuItem menuItemFileCriteria;
        private MenuItem menuItemAddCriteriaManagers;
        private BallGraphPanel panelBallGraph;
        private MenuItem menuItemQC;
        /// <summary>
        /// Kept as a field because CallQualityControl reads the methods and column chosen in this
        /// dialog after ShowDialog has returned.
        /// </summary>
        private QcDialog frmQC;

        /// <summary>
        /// InitializeComponent never assigns this, so Dispose finds it null and disposes only
        /// through the base class.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Program constructor.
        /// </summary>
        public formWFCCM()
        {
            // MoreInitialization must follow InitializeComponent because it subscribes to buttons
            // and other controls that InitializeComponent creates.
            InitializeComponent();
            MoreInitialization();
            // The tree's Tag points at the same ProjectData that menus change, so other panels
            // that read mainTree.Tag see the live project.
            mainTree.Tag = projData;
        }


        /// <summary>
        /// Program constructor.
        /// </summary>
        public formWFCCM( string stateFile )
        {
            // Same set-up as the parameterless constructor, followed by an immediate load of the
            // state file named on the command line.
            InitializeComponent();
            MoreInitialization();
            mainTree.Tag = projData;
            // LoadState reports a bad or unreadable file in a message box and returns, so the
            // window still opens with an empty project.
            LoadState( stateFile );
        }

        private void MoreInitialization()
        {
            // Builds the caption from a fixed prefix and the version character, then appends the
            // release tag. The designer-set Text is overwritten.
            Text = "WFCCM - 1.0.04." + version.ToString();
            Text += " Public Release";

            // Hidden entries still exist, and mainTree_AfterSelect keeps toggling their Enabled
            // state. Groupings and criteria managers are added through the panels' save buttons.
            menuItemAddDataGroupings.Visible = false;
            menuItemAddCriteriaManagers.Visible = false;
            // Nothing in this class sets Enabled back to true. mainTree_AfterSelect changes only
            // this item's Visible state.
            menuItemExportGraphic.Enabled = false;

            // The summary chart raises OnRunAdded with a positive run id to add a ball graph and
            // with a negative id to remove one. panelChartView_OnRunAdded handles both.
            panelChartView.OnRunAdded += new SummaryPanel.OnRunAddedEventHandler(panelChartView_OnRunAdded);
            // Hook log buttons to an event A[very nice]
            panelDataSet.buttonLog10.Click += new EventHandler(buttonLog_Click);
            // Both log buttons share one handler, which tells them apart by comparing the sender
            // with each button.
            panelDataSet.buttonLog2.Click += new EventHandler(buttonLog_Click);
            // The raw checkbox handler swaps the selected data set between its raw and logged
            // forms.
            panelDataSet.checkBoxRaw.CheckedChanged += new EventHandler(checkBoxRaw_CheckedChanged);
            panelDataSet.comboBoxAvgBy.SelectedIndexChanged += new EventHandler(comboBoxAvgBy_SelectedIndexChanged);
            // Save buttons on the grouping, criteria and score panels are handled here. These
            // handlers use mainTree's selected node to decide where the new object goes.
            panelDataGrouping.buttonSave.Click += new EventHandler(buttonSaveGrouping_Click);
            panelCriteria.buttonSave.Click += new EventHandler(buttonSaveCriteria_Click);
            panelScore.buttonAddScore.Click += new EventHandler(buttonAddScore_Click);
            panelScore.buttonSaveScores.Click += new EventHandler(buttonSaveScores_Click);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The standard Dispose pattern. Managed components are released only when called with
            // disposing true, and the base form always runs its own clean-up.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Creates every control and menu item. Each view panel is docked Fill in the same area to
        /// the right of the splitter, so they overlap, and the order of Controls.Add sets which one
        /// is on top. ClusterPanel and BallGraphPanel are raised with BringToFront when shown. Most
        /// menu items start disabled, and mainTree_AfterSelect enables them for the selected node.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(formWFCCM));
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.mainTree = new System.Windows.Forms.TreeView();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemFile = new System.Windows.Forms.MenuItem();
            this.menuItemFileDataset = new System.Windows.Forms.MenuItem();
            this.menuItemAddDataSet = new System.Windows.Forms.MenuItem();
            this.menuItemBasicStats = new System.Windows.Forms.MenuItem();
            this.menuItemAddInfoSet = new System.Windows.Forms.MenuItem();
            this.menuItemAddLog = new System.Windows.Forms.MenuItem();
            this.menuItemRemoveDataSet = new System.Windows.Forms.MenuItem();
            this.menuItemFileGrouping = new System.Windows.Forms.MenuItem();
            this.menuItemAddDataGroupings = new System.Windows.Forms.MenuItem();
            this.menuItemAddScore = new System.Windows.Forms.MenuItem();
            this.menuItemRemoveDataGrouping = new System.Windows.Forms.MenuItem();
            this.menuItemFileCriteria = new System.Windows.Forms.MenuItem();
            this.menuItemAddCriteriaManagers = new System.Windows.Forms.MenuItem();
            this.menuItemRemoveCriteriaManager = new System.Windows.Forms.MenuItem();
            this.menuBreak1 = new System.Windows.Forms.MenuItem();
            this.menuItemLoadState = new System.Windows.Forms.MenuItem();
            this.menuItemSaveState = new System.Windows.Forms.MenuItem();
            this.menuBreak2 = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            this.menuItemOptions = new System.Windows.Forms.MenuItem();
            this.menuItemGenerateScores = new System.Windows.Forms.MenuItem();
            this.menuItemView = new System.Windows.Forms.MenuItem();
            this.menuItemSwitchView = new System.Windows.Forms.MenuItem();
            this.menuItemEditLabels = new System.Windows.Forms.MenuItem();
            this.menuItemExportGraphic = new System.Windows.Forms.MenuItem();
            this.menuItemClusterView = new System.Windows.Forms.MenuItem();
            this.menuItemGenerateClusters = new System.Windows.Forms.MenuItem();
            this.menuItemGenerateRocc = new System.Windows.Forms.MenuItem();
            this.menuItemQC = new System.Windows.Forms.MenuItem();
            this.panelDataGrouping = new Zalbetia.DataGroupingPanel();
            this.panelCriteria = new Zalbetia.CriteriaManagerPanel();
            this.panelDistance = new Zalbetia.DistancePanel();
            this.panelChartView = new Zalbetia.SummaryPanel();
            this.panelClusterView = new Zalbetia.ClusterPanel();
            this.panelMissedView = new Zalbetia.MissedChart();
            this.panelRocView = new Zalbetia.RoccPanel();
            this.panelDataSet = new Zalbetia.DataSetPanel();
            this.panelScore = new Zalbetia.ScorePanel();
            this.panelBallGraph = new Zalbetia.BallGraphPanel();
            this.SuspendLayout();
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 473);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(768, 24);
            this.statusBar.TabIndex = 1;
            this.statusBar.Text = "Wfccm 2 is ready.";
            // 
            // mainTree
            // 
            this.mainTree.Dock = System.Windows.Forms.DockStyle.Left;
            this.mainTree.HideSelection = false;
            this.mainTree.ImageIndex = -1;
            this.mainTree.Location = new System.Drawing.Point(0, 0);
            this.mainTree.Name = "mainTree";
            this.mainTree.SelectedImageIndex = -1;
            this.mainTree.Size = new System.Drawing.Size(136, 473);
            this.mainTree.TabIndex = 2;
            this.mainTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.mainTree_keyDown);
            this.mainTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.mainTree_AfterSelect);
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(136, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 473);
            this.splitter1.TabIndex = 3;
            this.splitter1.TabStop = false;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFile,
            this.menuItemOptions,
            this.menuItemGenerateScores,
            this.menuItemView,
            this.menuItemQC});
            // 
            // menuItemFile
            // 
            this.menuItemFile.Index = 0;
            this.menuItemFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemFileDataset,
            this.menuItemFileGrouping,
            this.menuItemFileCriteria,
            this.menuBreak1,
            this.menuItemLoadState,
            this.menuItemSaveState,
            this.menuBreak2,
            this.menuItemExit});
            this.menuItemFile.Text = "&File";
            // 
            // menuItemFileDataset
            // 
            this.menuItemFileDataset.Index = 0;
            this.menuItemFileDataset.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAddDataSet,
            this.menuItemBasicStats,
            this.menuItemAddInfoSet,
            this.menuItemAddLog,
            this.menuItemRemoveDataSet});
            this.menuItemFileDataset.Text = "&DataSet";
            // 
            // menuItemAddDataSet
            // 
            this.menuItemAddDataSet.Index = 0;
            this.menuItemAddDataSet.Text = "&Add DataSet";
            this.menuItemAddDataSet.Click += new System.EventHandler(this.menuItemAddDataSet_Click);
            // 
            // menuItemBasicStats
            // 
            this.menuItemBasicStats.Enabled = false;
            this.menuItemBasicStats.Index = 1;
            this.menuItemBasicStats.Text = "Generate &Basic Stats";
            this.menuItemBasicStats.Click += new System.EventHandler(this.menuItemBasicStats_Click);
            // 
            // menuItemAddInfoSet
            // 
            this.menuItemAddInfoSet.Enabled = false;
            this.menuItemAddInfoSet.Index = 2;
            this.menuItemAddInfoSet.Text = "Add &InfoSet";
            this.menuItemAddInfoSet.Click += new System.EventHandler(this.menuItemAddInfoSet_Click);
            // 
            // menuItemAddLog
            // 
            this.menuItemAddLog.Enabled = false;
            this.menuItemAddLog.Index = 3;
            this.menuItemAddLog.Text = "Add &Log Set to Data";
            this.menuItemAddLog.Click += new System.EventHandler(this.menuItemAddLog_Click);
            // 
            // menuItemRemoveDataSet
            // 
            this.menuItemRemoveDataSet.Enabled = false;
            this.menuItemRemoveDataSet.Index = 4;
            this.menuItemRemoveDataSet.Text = "&Remove DataSet";
            this.menuItemRemoveDataSet.Click += new System.EventHandler(this.menuItemRemoveDataSet_Click);
            // 
            // menuItemFileGrouping
            // 
            this.menuItemFileGrouping.Index = 1;
            this.menuItemFileGrouping.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAddDataGroupings,
            this.menuItemAddScore,
            this.menuItemRemoveDataGrouping});
            this.menuItemFileGrouping.Text = "&Grouping";
            // 
            // menuItemAddDataGroupings
            // 
            this.menuItemAddDataGroupings.Enabled = false;
            this.menuItemAddDataGroupings.Index = 0;
            this.menuItemAddDataGroupings.Text = "&Add Groupings";
            this.menuItemAddDataGroupings.Click += new System.EventHandler(this.menuItemAddDataGroupings_Click);
            // 
            // menuItemAddScore
            // 
            this.menuItemAddScore.Enabled = false;
            this.menuItemAddScore.Index = 1;
            this.menuItemAddScore.Text = "Add &Score File";
            this.menuItemAddScore.Click += new System.EventHandler(this.buttonAddScore_Click);
            // 
            // menuItemRemoveDataGrouping
            // 
            this.menuItemRemoveDataGrouping.Enabled = false;
            this.menuItemRemoveDataGrouping.Index = 2;
            this.menuItemRemoveDataGrouping.Text = "&Remove Grouping";
            this.menuItemRemoveDataGrouping.Click += new System.EventHandler(this.menuItemRemoveDataGrouping_Click);
            // 
            // menuItemFileCriteria
            // 
            this.menuItemFileCriteria.Index = 2;
            this.menuItemFileCriteria.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemAddCriteriaManagers,
            this.menuItemRemoveCriteriaManager});
            this.menuItemFileCriteria.Text = "&Criteria";
            // 
            // menuItemAddCriteriaManagers
            // 
            this.menuItemAddCriteriaManagers.Enabled = false;
            this.menuItemAddCriteriaManagers.Index = 0;
            this.menuItemAddCriteriaManagers.Text = "&Add Criteria Managers";
            this.menuItemAddCriteriaManagers.Click += new System.EventHandler(this.menuItemAddCriteriaManagers_Click);
            // 
            // menuItemRemoveCriteriaManager
            // 
            this.menuItemRemoveCriteriaManager.Enabled = false;
            this.menuItemRemoveCriteriaManager.Index = 1;
            this.menuItemRemoveCriteriaManager.Text = "&Remove Criteria Manager";
            this.menuItemRemoveCriteriaManager.Click += new System.EventHandler(this.menuItemRemoveCriteriaManager_Click);
            // 
            // menuBreak1
            // 
            this.menuBreak1.Index = 3;
            this.menuBreak1.Text = "-";
            // 
            // menuItemLoadState
            // 
            this.menuItemLoadState.Index = 4;
            this.menuItemLoadState.Text = "&Load Saved State";
            this.menuItemLoadState.Click += new System.EventHandler(this.menuItemLoadState_Click);
            // 
            // menuItemSaveState
            // 
            this.menuItemSaveState.Index = 5;
            this.menuItemSaveState.Text = "&Save State";
            this.menuItemSaveState.Click += new System.EventHandler(this.menuItemSaveState_Click);
            // 
            // menuBreak2
            // 
            this.menuBreak2.Index = 6;
            this.menuBreak2.Text = "-";
            // 
            // menuItemExit
            // 
            this.menuItemExit.Index = 7;
            this.menuItemExit.Text = "E&xit";
            this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
            // 
            // menuItemOptions
            // 
            this.menuItemOptions.Index = 1;
            this.menuItemOptions.Text = "Options";
            this.menuItemOptions.Click += new System.EventHandler(this.menuItemOptions_Click);
            // 
            // menuItemGenerateScores
            // 
            this.menuItemGenerateScores.Enabled = false;
            this.menuItemGenerateScores.Index = 2;
            this.menuItemGenerateScores.Text = "Generate Scores";
            this.menuItemGenerateScores.Click += new System.EventHandler(this.menuItemGenerateScores_Click);
            // 
            // menuItemView
            // 
            this.menuItemView.Enabled = false;
            this.menuItemView.Index = 3;
            this.menuItemView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemSwitchView,
            this.menuItemEditLabels,
            this.menuItemExportGraphic,
            this.menuItemClusterView,
            this.menuItemGenerateClusters,
            this.menuItemGenerateRocc});
            this.menuItemView.Text = "View";
            // 
            // menuItemSwitchView
            // 
            this.menuItemSwitchView.Index = 0;
            this.menuItemSwitchView.Shortcut = System.Windows.Forms.Shortcut.F5;
            this.menuItemSwitchView.Text = "Switch Graph View";
            this.menuItemSwitchView.Click += new System.EventHandler(this.menuItemSwitchView_Click);
            // 
            // menuItemEditLabels
            // 
            this.menuItemEditLabels.Index = 1;
            this.menuItemEditLabels.Text = "Edit Graph Labels";
            this.menuItemEditLabels.Click += new System.EventHandler(this.menuItemEditLabels_Click);
            // 
            // menuItemExportGraphic
            // 
            this.menuItemExportGraphic.Index = 2;
            this.menuItemExportGraphic.Text = "Export Graphic";
            this.menuItemExportGraphic.Click += new System.EventHandler(this.menuItemExportGraphic_Click);
            // 
            // menuItemClusterView
            // 
            this.menuItemClusterView.Enabled = false;
            this.menuItemClusterView.Index = 3;
            this.menuItemClusterView.Text = "Cluster View";
            this.menuItemClusterView.Click += new System.EventHandler(this.menuItemClusterView_Click);
            // 
            // menuItemGenerateClusters
            // 
            this.menuItemGenerateClusters.Enabled = false;
            this.menuItemGenerateClusters.Index = 4;
            this.menuItemGenerateClusters.Text = "Generate Clustering";
            this.menuItemGenerateClusters.Click += new System.EventHandler(this.menuItemGenerateClusters_Click);
            // 
            // menuItemGenerateRocc
            // 
            this.menuItemGenerateRocc.Enabled = false;
            this.menuItemGenerateRocc.Index = 5;
            this.menuItemGenerateRocc.Text = "Generate ROC Curve";
            this.menuItemGenerateRocc.Click += new System.EventHandler(this.menuItemGenerateRocc_Click);
            // 
            // menuItemQC
            // 
            this.menuItemQC.Enabled = false;
            this.menuItemQC.Index = 4;
            this.menuItemQC.Text = "QC";
            this.menuItemQC.Click += new System.EventHandler(this.menuItemQC_Click);
            // 
            // panelDataGrouping
            // 
            this.panelDataGrouping.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDataGrouping.Location = new System.Drawing.Point(136, 0);
            this.panelDataGrouping.Name = "panelDataGrouping";
            this.panelDataGrouping.Size = new System.Drawing.Size(632, 473);
            this.panelDataGrouping.TabIndex = 0;
            this.panelDataGrouping.TabStop = false;
            // 
            // panelCriteria
            // 
            this.panelCriteria.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCriteria.Location = new System.Drawing.Point(136, 0);
            this.panelCriteria.Name = "panelCriteria";
            this.panelCriteria.Size = new System.Drawing.Size(632, 473);
            this.panelCriteria.TabIndex = 0;
            this.panelCriteria.TabStop = false;
            // 
            // panelDistance
            // 
            this.panelDistance.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDistance.Location = new System.Drawing.Point(136, 0);
            this.panelDistance.Name = "panelDistance";
            this.panelDistance.Size = new System.Drawing.Size(632, 473);
            this.panelDistance.TabIndex = 0;
            this.panelDistance.TabStop = false;
            // 
            // panelChartView
            // 
            this.panelChartView.BackColor = System.Drawing.Color.White;
            this.panelChartView.CurrentRun = 0;
            this.panelChartView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelChartView.FlName = "C:\\temp\\exportpng.gif";
            this.panelChartView.Location = new System.Drawing.Point(136, 0);
            this.panelChartView.Name = "panelChartView";
            this.panelChartView.ShowScaleValues = true;
            this.panelChartView.Size = new System.Drawing.Size(632, 473);
            this.panelChartView.SumPct = null;
            this.panelChartView.SuspendArrow = false;
            this.panelChartView.TabIndex = 0;
            this.panelChartView.Title = null;
            this.panelChartView.Xscale = ((short)(10));
            this.panelChartView.YAxisIncrement = 0.1F;
            // 
            // panelClusterView
            // 
            this.panelClusterView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelClusterView.Location = new System.Drawing.Point(136, 0);
            this.panelClusterView.Name = "panelClusterView";
            this.panelClusterView.ShowColors = true;
            this.panelClusterView.ShowLabel = false;
            this.panelClusterView.Size = new System.Drawing.Size(632, 473);
            this.panelClusterView.TabIndex = 0;
            this.panelClusterView.TabStop = false;
            // 
            // panelMissedView
            // 
            this.panelMissedView.BackColor = System.Drawing.Color.White;
            this.panelMissedView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMissedView.InfoSet = null;
            this.panelMissedView.IsTraining = true;
            this.panelMissedView.Location = new System.Drawing.Point(136, 0);
            this.panelMissedView.MissedVal = ((Zalbetia.MissedValues)(resources.GetObject("panelMissedView.MissedVal")));
            this.panelMissedView.Name = "panelMissedView";
            this.panelMissedView.ShowScaleValues = true;
            this.panelMissedView.Size = new System.Drawing.Size(632, 473);
            this.panelMissedView.TabIndex = 0;
            this.panelMissedView.Title = null;
            this.panelMissedView.YAxisIncrement = 0.1F;
            // 
            // panelRocView
            // 
            this.panelRocView.BackColor = System.Drawing.Color.White;
            this.panelRocView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRocView.Location = new System.Drawing.Point(136, 0);
            this.panelRocView.Name = "panelRocView";
            this.panelRocView.Size = new System.Drawing.Size(632, 473);
            this.panelRocView.TabIndex = 0;
            this.panelRocView.TickFontSize = 10F;
            this.panelRocView.TickLineWidth = 0.01F;
            this.panelRocView.TickMax = 1F;
            this.panelRocView.TickMin = 0F;
            this.panelRocView.TickStep = 0.2F;
            this.panelRocView.VerticalOffset = 0.1F;
            this.panelRocView.HorizontalOffset = 0.1F;
            this.panelRocView.XLabel = "";
            this.panelRocView.YLabel = "";
            this.panelRocView.Title = "";
            // 
            // panelDataSet
            // 
            this.panelDataSet.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelDataSet.Location = new System.Drawing.Point(139, 0);
            this.panelDataSet.Name = "panelDataSet";
            this.panelDataSet.Size = new System.Drawing.Size(629, 473);
            this.panelDataSet.TabIndex = 0;
            this.panelDataSet.TabStop = false;
            // 
            // panelScore
            // 
            this.panelScore.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelScore.Location = new System.Drawing.Point(136, 0);
            this.panelScore.Name = "panelScore";
            this.panelScore.Size = new System.Drawing.Size(632, 473);
            this.panelScore.TabIndex = 0;
            this.panelScore.TabStop = false;
            // 
            // panelBallGraph
            // 
            this.panelBallGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBallGraph.Location = new System.Drawing.Point(0, 0);
            this.panelBallGraph.Name = "panelBallGraph";
            this.panelBallGraph.Size = new System.Drawing.Size(768, 497);
            this.panelBallGraph.TabIndex = 4;
            // 
            // formWFCCM
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(768, 497);
            this.Controls.Add(this.panelDataSet);
            this.Controls.Add(this.splitter1);            
            this.Controls.Add(this.panelDataGrouping);
            this.Controls.Add(this.panelScore);
            this.Controls.Add(this.panelCriteria);
            this.Controls.Add(this.panelDistance);
            this.Controls.Add(this.panelChartView); 
            this.Controls.Add(this.panelMissedView);
            this.Controls.Add(this.panelClusterView); 
            this.Controls.Add(this.panelRocView);
            this.Controls.Add(this.mainTree);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.panelBallGraph);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.MinimumSize = new System.Drawing.Size(776, 392);
            this.Name = "formWFCCM";
            this.Text = "WFCCM 1.0.04.";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment for common dialogs and clipboard use.
        /// </summary>
        [STAThread]
        private static void Main(params string[] args)
        {
            try
            {
                // A single argument whose lower-cased form ends in ".ws2" is opened as a saved
                // state. For example, "Study.WS2" becomes "study.ws2" and matches. Any other
                // arguments are ignored and an empty project opens.
                if (args.Length == 1 && args[0].ToLower().EndsWith(".ws2"))
                {
                    Application.Run(new formWFCCM(args[0]));
                }
                else
                {
                    Application.Run(new formWFCCM());
                }
            }
            catch ( Exception e )
            {
                // Exceptions that escape the message loop are shown with their stack trace. Main
                // then returns and the process ends.
                MessageBox.Show("Unhandled exception, program has terminated. Details:\n\n" + e.Message + "\n\n" + e.StackTrace, "Critical Exception"); 
            }
        }

        /// <summary>
        /// Gets the program executable file's version number. 
        /// </summary>
        public char Version
        {
            // Returns the single character that MoreInitialization appends to the caption and that
            // Save State puts into default file names.
            get { return version; }
        }


        #region Event handlers

        #region Menu events
        /// <summary>
        /// File add DataSet menu item clicked, open a standard open file dialog box to read input file.
        /// </summary>
        private void menuItemAddDataSet_Click(object sender, System.EventArgs e)
        {
            // Adds one or more data files. For each file it checks the name, reads the file, warns
            // about mostly-zero columns, records only column and row names in a new DataSetInfo,
            // builds its tree node and loads a matching "_info" file when one exists.
            OpenFileDialog fd = new OpenFileDialog();
            fd.DefaultExt = "txt";
            fd.Filter = "Tab-Delimited Values (*.txt)|*.txt|Comma Separated Values (*.csv)|*.csv|All Files|*";
            fd.InitialDirectory = projData.WorkingDir;
            fd.Multiselect = true;
            fd.Title = "Open data set...";

            if (fd.ShowDialog() == DialogResult.OK)
            {
                foreach (string fileName in fd.FileNames)
                {
                    // The first data file added to an empty project sets the working directory,
                    // which later dialogs use as their starting folder.
                    if (projData.WorkingDir == null || projData.WorkingDir.Equals(""))
                    {
                        projData.WorkingDir = new FileInfo(fileName).DirectoryName;
                    }

                    // Compares names only, so "a\\x.txt" and "b\\x.txt" count as the same data
                    // set. The return ends the whole handler, so files later in the same
                    // multi-selection are not added either.
                    foreach (ProjectData.DataSetInfo dsi in projData.DataSetInfos)
                    {
                        if (new FileInfo(fileName).Name == new FileInfo(dsi.DataPath).Name)
                        {
                            return;
                        }
                    }

                    // Every exit after this point calls EndUpdate, so the tree does not stay
                    // frozen after a read error.
                    mainTree.BeginUpdate();

                    ProjectData.DataSetInfo newDsi = new ProjectData.DataSetInfo();
                    newDsi.DataPath = fileName; //set the dataSetInfo path from menuClick

                    FileInfo newDsiFile = new FileInfo(newDsi.DataPath);

                    IDataSet newData = null;
                    try
                    {
                        // There is a design choice here.  Should I read the file first, then switch implementations?
                        newData = CreateIDataSet(fileName, DataSetImplementation.MemoryMap);
                        // The file is first opened memory-mapped just to get its size. Above
                        // 10,000,000 cells, for example 20,000 rows by 600 columns (12,000,000),
                        // the memory-mapped copy is kept and datasetType switches to MemoryMap.
                        // Nothing in this class switches it back, so every later read in the
                        // session, including the else branch here, also uses MemoryMap.
                        if( newData.NumRows * newData.NumCols > 10000000 )
                        {
                            datasetType = DataSetImplementation.MemoryMap;
                        }
                        else
                        {
                            newData = CreateIDataSet(fileName, datasetType);
                        }
                    }
                    catch (Exception ee)
                    {
                        // A file that cannot be read stops the handler. Files earlier in the same
                        // selection stay added.
                        MessageBox.Show("Unable to open file \n" + fileName + " as valid dataset!\n" + ee.Message, "File Read Error");
                        mainTree.EndUpdate();
                        return;
                    }

                    string dataFullyQualifiedName = newDsiFile.FullName;
                    
                    string dataExtension = newDsiFile.Extension;

                    // Does Data contain horrible statistical leanings?
                    if (newData is DataSet)
                    {
                        // Only an in-memory DataSet gets the zero check. Memory-mapped data sets
                        // skip it.
                        DataSet ds = (DataSet)newData;
                        InformationSet basicStats = ds.GenerateBasicStats(false);
                        dataFullyQualifiedName = dataFullyQualifiedName.Replace(newDsiFile.Extension, "");
                        dataFullyQualifiedName = dataFullyQualifiedName + "_stats" + newDsiFile.Extension;

                        ArrayList bad = new ArrayList();
                        ArrayList badrn = new ArrayList();
                        // Each row of the basic-stats set describes one data column. Its "numZero"
                        // column holds that column's count of zero values.
                        int ind = basicStats.GetColIndexFromName("numZero");
                        int nrow = newData.NumRows;
                        bool badness = false;
                        // A column is flagged when more than 95% of its values are zero. With 100
                        // rows, 96 zeros gives 0.96 and is flagged, while exactly 95 gives 0.95
                        // and is not.
                        for (int i = 0; i < basicStats.NumRows; i++)
                        {
                            if ((double.Parse(basicStats.GetDataPoint(i, ind)) / nrow) > 0.95)
                            {
                                badness = true;
                                // badrn gathers the flagged column names without repeats, and its
                                // count goes into the warning.
                                if (!badrn.Contains(newData.GetColumnName(i)))
                                {
                                    badrn.Add(newData.GetColumnName(i));
                                }
                            }
                        }
                        if (badness)
                        {
                            // badness is true only when badrn has at least one entry, so reading
                            // element zero is safe. The names are joined with ", ".
                            string bad_names = (string)badrn[0];
                            for (int i = 1; i < badrn.Count; i++)
                            {
                                bad_names += ", " + (string)badrn[i];
                            }
                            MessageBox.Show("Check your data for possible errors (" + badrn.Count + "):\n\n" + bad_names);
                        }
                    } // end warning


                    // The DataSetInfo keeps only column names in Data and row ids and names in
                    // DataRows, not the values. Code that needs the numbers reads the file again
                    // from DataPath.
                    newDsi.Data = new DataSet();
                    newDsi.DataRows = new DataSet();

                    for (int c = 0; c < newData.NumCols; c++)
                    {
                        newDsi.Data.AddColumn(newData.GetColumnName(c));
                    }
                    for (int r = 0; r < newData.NumRows; r++)
                    {
                        newDsi.DataRows.AddRow(newData.GetRowId(r), newData.GetRowName(r));
                    }

                    // The data set is registered in projData before the node is made, so Save
                    // State includes it even though addData itself touches only the tree.
                    projData.DataSetInfos.Add(newDsi);

                    // addData tags the node with newDsi and gives it an empty Groups child.
                    TreeNode dataNode = addData(newDsiFile.Name, newDsi);
                    dataNode.ForeColor = System.Drawing.Color.Black;
                   
                    dataNode.Expand();
                    // Does file.info.conit exist automagically?
                    dataFullyQualifiedName = newDsiFile.FullName;
                    dataFullyQualifiedName = dataFullyQualifiedName.Replace(newDsiFile.Extension, "");
                    dataFullyQualifiedName = dataFullyQualifiedName + "_info" + newDsiFile.Extension;
                    
                #region Automatic infoSet loading
                    // When the companion exists it is loaded straight away and becomes the main
                    // information set, so Add InfoSet is disabled again.
                    if (new FileInfo(dataFullyQualifiedName).Exists)
                    {
                        InformationSet infoToAdd = null;
                        try
                        {
                            infoToAdd = new InformationSet(dataFullyQualifiedName);
                           
                         }
                        catch (Exception ie)
                        {
                            // A companion file that fails to parse stops the handler, but the data
                            // set node added just before it stays in the tree and in projData.
                            MessageBox.Show(dataFullyQualifiedName + "\n is not a valid Information Set!\n" + ie.Message, "File Read Error");
                            mainTree.EndUpdate();
                            return;
                        }
                        // The path, the parsed set and MainSet are recorded together. Add InfoSet
                        // and Add Groupings read InfoSetPath, while AfterSelect checks MainSet to
                        // decide whether Add InfoSet is offered.
                        newDsi.InfoSetPath.Add(dataFullyQualifiedName);
                        infoToAdd.Name = "None";
                        newDsi.InfoSets.Add(infoToAdd);
                        newDsi.MainSet = infoToAdd;
                        menuItemAddInfoSet.Enabled = false;
                    }
                #endregion
                    mainTree.EndUpdate();
                    // Selecting the new node raises mainTree_AfterSelect, which loads the data set
                    // panel and sets the menus for it.
                    mainTree.SelectedNode = dataNode;
                }
            }
            else
            {
                return;
            }
        }


        /// <summary>
        /// Saves basic stats to a user-specified directory.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemBasicStats_Click(object sender, EventArgs e)
        {
            // The type is checked by its simple name, matching how mainTree_AfterSelect
            // dispatches. Container nodes, with a null Tag, fail the check.
            if( mainTree.SelectedNode == null || mainTree.SelectedNode.Tag == null || !mainTree.SelectedNode.Tag.GetType().Name.Equals("DataSetInfo") )
            {
                statusBar.Text = "No data set selected";
                return; 
            }

            // The node has passed the type check, so this cast cannot fail.
            ProjectData.DataSetInfo dsi = ((ProjectData.DataSetInfo)mainTree.SelectedNode.Tag);

            SaveFileDialog fd = new SaveFileDialog();
            fd.InitialDirectory = projData.WorkingDir;
            fd.OverwritePrompt = true;
            fd.AddExtension = true;
            fd.FileName = (new FileInfo(dsi.DataPath)).Name;
            // The dialog suggests the data file's own extension, so by default the statistics are
            // saved in the same format as the data.
            fd.DefaultExt = (new FileInfo(dsi.DataPath)).Extension;
            fd.FileName = fd.FileName.Remove(fd.FileName.Length - fd.DefaultExt.Length - 1, fd.DefaultExt.Length + 1);
            fd.FileName += "_basic4";
            fd.Filter = "Tab-Delimited Values (*.txt)|*.txt|Comma Separated Values (*.csv)|*.csv";
            fd.Title = "Save Basic Statistics as...";

            if (fd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The full file is read again here because the DataSetInfo holds only names.
                    // The raw file at DataPath is always used, whatever logged form exists.
                    DataSet ds = new DataSet(dsi.DataPath); //ds = basic stats before changes
                    InformationSet infoSet = ds.GenerateBasicStats();
                    infoSet.Save(fd.FileName);
                }
                catch
                {
                    // Any failure while reading the data, computing the statistics or saving is
                    // reported as a write error.
                    MessageBox.Show(fd.FileName + "\n cannot be written!", "File Write Error");
                }
            }
            fd.Dispose();
        }


        /// <summary>
        /// File add InfoSet menu item clicked, open a standard open file dialog box to read input file.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemAddInfoSet_Click(object sender, System.EventArgs e)
        {
            // The same type check as Generate Basic Stats. It requires a data set node to be
            // selected.
            if (mainTree.SelectedNode == null || mainTree.SelectedNode.Tag == null || !mainTree.SelectedNode.Tag.GetType().Name.Equals("DataSetInfo"))
            {
                statusBar.Text = "No data set selected";
                return;
            }

            ProjectData.DataSetInfo dsi = ((ProjectData.DataSetInfo)mainTree.SelectedNode.Tag);

            OpenFileDialog fd = new OpenFileDialog();
            fd.DefaultExt = "txt";
            fd.Filter = "Tab-Delimited Values (*.txt)|*.txt|Comma Separated Values (*.csv)|*.csv|All Files|*";
            fd.InitialDirectory = projData.WorkingDir;
            fd.Multiselect = false;

            if (fd.ShowDialog() == DialogResult.OK)
            {
                bool addInfoSet = true;
                // A file whose name matches an info set already attached is skipped with no
                // message.
                foreach (string fileName in dsi.InfoSetPath)
                {
                    if (new FileInfo(fd.FileName).Name == new FileInfo(fileName).Name)
                    {
                        addInfoSet = false;
                    }
                }
                if (addInfoSet == true)
                {
                    mainTree.BeginUpdate();
                    InformationSet infoToAdd = null;
                    try
                    {
                        // A file that fails to parse leaves the data set unchanged.
                        infoToAdd = new InformationSet(fd.FileName);
                    }
                    catch
                    {
                        MessageBox.Show(fd.FileName + "\n is not a valid Information Set!", "File Read Error");
                        mainTree.EndUpdate();
                        return;
                    }
                    // Mirrors the automatic loading in Add DataSet. The path, the set (named
                    // "None") and MainSet are all updated, and the panel reloads so it shows the
                    // new set's columns.
                    dsi.InfoSetPath.Add(fd.FileName);
                    infoToAdd.Name = "None";
                    dsi.InfoSets.Add(infoToAdd);
                    dsi.MainSet = infoToAdd;
                    panelDataSet.LoadDataSetPanel(dsi);
                    menuItemAddInfoSet.Enabled = false;
                    mainTree.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Selected data set gets a logged form. Saves the logged file to a user-specified directory.
        /// <para>
        /// Source guaranteed to be a DataSetInfo.
        /// </para>
        /// </summary>
        private void buttonLog_Click(object sender, EventArgs e)
        {
            // logBase stays 0 only if the sender is neither log button, and the handler then does
            // nothing.
            int logBase = 0;
            if (sender == panelDataSet.buttonLog10)
            {
                logBase = 10;
            }
            if (sender == panelDataSet.buttonLog2)
            {
                logBase = 2;
            }
            if (logBase == 0)
            {
                return;
            }// oops

            SaveFileDialog fd = new SaveFileDialog();
            fd.InitialDirectory = projData.WorkingDir;
            fd.OverwritePrompt = true;
            fd.AddExtension = true;

            // Ehh... this doesn't really work all the time. 
            // Better to search for the last '.' before the second to last '.' that is, between the respectively named .txt stems
            int index = mainTree.SelectedNode.Text.LastIndexOf(".");
            // The suggested name is the node text without its last extension plus "_log" and the
            // base. For example, "expr.txt" with base 10 gives "expr_log10", and a name without a
            // dot is used whole.
            if (index < 0)
            {
                index = mainTree.SelectedNode.Text.Length;
            }
            fd.FileName = "" + (mainTree.SelectedNode.Text.Substring(0, index)) + "_log" + logBase;
            fd.DefaultExt = "txt";
            fd.Filter = "Tab-Delimited Values (*.txt)|*.txt|Comma Separated Values (*.csv)|*.csv";
            fd.Title = "Save Log-Transformed Data as...";

            if (fd.ShowDialog() == DialogResult.OK)
            {
                // The summary says this handler only runs with a data set selected, so the Tag is
                // cast without a check.
                ProjectData.DataSetInfo ds = (ProjectData.DataSetInfo)mainTree.SelectedNode.Tag;

                // The raw file is read again with the session's current implementation. Log then
                // writes the transformed values to the chosen file.
                IDataSet d = CreateIDataSet(ds.DataPath, datasetType);

                try
                {
                    d.Log(fd.FileName, logBase);
                }
                catch (Exception ee)
                {
                    MessageBox.Show("Unable to take log of " + mainTree.SelectedNode.Text + ":\n" + ee.Message, "Transformation Failure");
                    return;
                }
                // Only the path and the skeleton of names are stored. LoggedData points to the
                // same object as Data because log-transforming keeps the columns and rows.
                ds.LogPath = fd.FileName;
                ds.LoggedData = ds.Data;
                // Green marks a data set that has both a raw file and a log file, the same colour
                // LoadState uses for that case.
                mainTree.SelectedNode.ForeColor = System.Drawing.Color.Green;
                panelDataSet.checkBoxRaw.Enabled = false;
                menuItemAddLog.Enabled = false;
                mainTree.SelectedNode = mainTree.SelectedNode;
            }
            fd.Dispose();
        }

        /// <summary>
        /// File add log set menu item clicked, open a standard open file dialog box to choose a transformed data file.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemAddLog_Click(object sender, System.EventArgs e)
        {
            // The same data set check as the other File > DataSet handlers.
            if (mainTree.SelectedNode == null || mainTree.SelectedNode.Tag == null || !mainTree.SelectedNode.Tag.GetType().Name.Equals("DataSetInfo"))
            {
                statusBar.Text = "No data set selected";
                return;
            }

            ProjectData.DataSetInfo dsi = ((ProjectData.DataSetInfo)mainTree.SelectedNode.Tag);

            // These file structures don't really help, because although the directory/filename structure is always matched
            // the load information is really on a row/col information basis.
            
            OpenFileDialog fd = new OpenFileDialog();
            fd.DefaultExt = "txt";
            fd.Filter = "Tab-Delimited Values (*.txt)|*.txt|Comma Separated Values (*.csv)|*.csv|All Files|*";
            fd.InitialDirectory = projData.WorkingDir;
            fd.Title = "Open a transformed set...";
            fd.Multiselect = false;

            if (fd.ShowDialog() == DialogResult.OK)
            {
                mainTree.BeginUpdate();
                // Only the chosen path is recorded. The file is not read or checked here, so a
                // wrong file shows up only when scores or QC read LogPath.
                dsi.LogPath = fd.FileName;
                dsi.LoggedData = dsi.Data;
                // The raw checkbox is disabled once a log file is attached, just as after a log is
                // computed.
                panelDataSet.checkBoxRaw.Enabled = false;
                mainTree.SelectedNode.ForeColor = System.Drawing.Color.Green;
                panelDataSet.LoadDataSetPanel(dsi);
                menuItemAddLog.Enabled = false;
                mainTree.EndUpdate();
            }
        }

        /// <summary>
        /// Deletes the selected data set from the application.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemRemoveDataSet_Click(object sender, System.EventArgs e)
        {
            if( mainTree.SelectedNode != null )
            {
                string fullPath = mainTree.SelectedNode.FullPath;
                // FullPath joins node texts with the tree's path separator, a backslash by
                // default. A single part means a top-level node, which is always a data set node.
                string[] depth = fullPath.Split('\\');

                if (depth.Length == 1)
                {
                    TreeNode selNode = mainTree.SelectedNode;

                    // removeData drops the node, its whole subtree and its DataSetInfo from
                    // projData.
                    removeData(selNode);
                    panelDataSet.Clear();

                    // Menus tied to a selected data set are turned off. If another node ends up
                    // selected, the AfterSelect call at the end of this handler turns the right
                    // ones back on.
                    menuItemGenerateScores.Enabled = false;
                    menuItemBasicStats.Enabled = false;
                    menuItemAddInfoSet.Enabled = false;
                    menuItemRemoveDataSet.Enabled = false;
                    menuItemAddLog.Enabled = false;

                    menuItemGenerateClusters.Enabled = false;
                    menuItemGenerateRocc.Enabled = false;
                    menuItemView.Enabled = false;
                    menuItemQC.Enabled = false;

                    statusBar.Text = "Wfccm 2 is ready.";

                    // Removing the selected last node can leave none selected.
                    if (mainTree.Nodes.Count != 0 && mainTree.SelectedNode == null)
                    {
                        // The last top-level node is chosen, and selecting it raises AfterSelect.
                        mainTree.SelectedNode = mainTree.Nodes[mainTree.Nodes.Count - 1];
                    }
                    else if (mainTree.Nodes.Count != 0)
                    {
                        // The tree chose a new selection by itself, so AfterSelect is called
                        // directly to rebuild the panel and menus after the reset above.
                        TreeViewEventArgs tvea = new TreeViewEventArgs(mainTree.SelectedNode);
                        mainTree_AfterSelect(sender, tvea);
                    }
                }
                else
                {
                    statusBar.Text = "No data set was selected";
                    return;
                }
            }
            else
            {
                statusBar.Text = "No data set was selected";
                return; 
            }
        }

        /// <summary>
        /// Generates scores for all groupings under data set (currently makes 4 scores).
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemGenerateScores_Click(object sender, EventArgs e)
        {
            // Clears the three fields runScores reads, so a selection that matches no case below
            // ends at the null check with no leftover state.
            scoreGenGroupings = new ArrayList();
            scoreGenDsi = null;
            scoreGenTopNode = null;

            // Three selections are accepted. A Groups container scores all its groupings, and a
            // data set node scores all groupings under its Groups child. A single grouping node
            // scores just that grouping, and its data set is found two levels up.
            if (mainTree.SelectedNode.Tag == null)
            {
                if (mainTree.SelectedNode.Text.Equals(groupsNodeText))
                {
                    scoreGenTopNode = mainTree.SelectedNode.Parent;
                    scoreGenDsi = (ProjectData.DataSetInfo)scoreGenTopNode.Tag;
                    foreach (TreeNode tn in mainTree.SelectedNode.Nodes)
                    {
                        scoreGenGroupings.Add(tn);
                    }
                }
            }
            else
            {
                if (mainTree.SelectedNode.Tag.GetType().Name.Equals("DataSetInfo"))
                {
                    scoreGenTopNode = mainTree.SelectedNode;
                    scoreGenDsi = (ProjectData.DataSetInfo)scoreGenTopNode.Tag;
                    TreeNode groupsNode = null;
                    foreach (TreeNode tn in scoreGenTopNode.Nodes)
                    {
                        if (tn.Text.Equals(groupsNodeText))
                        {
                            groupsNode = tn;
                            break; 
                        }
                    }
                    // A data set node with no Groups child has nothing to score.
                    if (groupsNode == null)
                    {
                        return;
                    }
                    
                    foreach (TreeNode tn in groupsNode.Nodes)
                    {
                        scoreGenGroupings.Add(tn);
                    }
                }
                // A grouping sits under the Groups node, which sits under the data set node, so
                // Parent.Parent holds the DataSetInfo.
                if (mainTree.SelectedNode.Tag.GetType().Name.Equals("DataGrouping"))
                {
                    scoreGenTopNode = mainTree.SelectedNode.Parent.Parent;
                    scoreGenDsi = (ProjectData.DataSetInfo)scoreGenTopNode.Tag;
                    scoreGenGroupings.Add(mainTree.SelectedNode);
                }
            }

            // Any other selection, such as a Scores or Criteria node, leaves scoreGenDsi null and
            // the handler stops before the dialog.
            if (scoreGenDsi == null)
            {
                return;
            }

            ScoreGenerationDialog sgDialog = new ScoreGenerationDialog(scoreGenDsi);
            if (sgDialog.ShowDialog(this.ParentForm) == DialogResult.Cancel)
            {
                return;
            }

            // The results are strings that runScores parses: an optional "kFold-N" pair, score
            // names, and options placed after "TTest".
            scoreGenResults = sgDialog.GetResults(); 

            DoubleProgress dp = new DoubleProgress();
            // The DoubleProgress dialog runs runScores and stays open modally until runScores
            // calls closeForm.
            DoubleProgress.RunMe rm = new DoubleProgress.RunMe(runScores); 
            dp.SetThreadFunction(rm); 
            dp.ShowDialog(this);
        }

       /// <summary>
       /// Computes the chosen scores for each grouping in scoreGenGroupings and merges them into
       /// that grouping's Scores node, creating it when needed. It then writes a score summary for
       /// the data set. Progress and node creation go through Invoke on controls, because this
       /// method gets only the dialog.
       /// </summary>
       private void runScores(DoubleProgress dp)
        {
            try
            {
                // With no groupings or no chosen scores, the loop is skipped but the Criteria and
                // summary step below still runs.
                if (scoreGenGroupings.Count == 0 ||
                    scoreGenResults.Count == 0)
                {
                }
                else
                {
                    dp.Invoke(dp.setOuterMessage, new object[] { "Groupings" });
                    dp.Invoke(dp.setOuterTotal, new object[] { scoreGenGroupings.Count });
                    int currentOuter = 0;

                    IDataSet dataData = null;
                    IDataSet logData = null;
                    // The raw and logged files are each read once for all groupings. A missing
                    // path leaves its variable null, and the scores that use that variable receive
                    // null.
                    if (scoreGenDsi.DataPath != null)
                    {
                        dataData = CreateIDataSet(scoreGenDsi.DataPath, datasetType);
                    }
                    if (scoreGenDsi.LogPath != null)
                    {
                        logData = CreateIDataSet(scoreGenDsi.LogPath, datasetType);
                    }

                    foreach (TreeNode tn in scoreGenGroupings)
                    {
                        int kf = 0;
                        // maxKf is the number of columns assigned to groups 1 and 2. The fold
                        // count is capped at this. For example, "kFold-10" with 4 and 3 columns
                        // gives kf 7.
                        int maxKf = ((DataGrouping)tn.Tag).GetColumnsForGroup(1).Count + ((DataGrouping)tn.Tag).GetColumnsForGroup(2).Count;
                        // Each grouping works on its own copy, because the k-fold and t-test
                        // entries are removed from the list while it is parsed.
                        ArrayList resultsToProcess = new ArrayList(scoreGenResults);

                        // "kFold-12" gives 12 after the six-character prefix. The next entry is
                        // "True" when the grouping's order should be randomized before folding.
                        if (((string)resultsToProcess[0]).StartsWith("kFold-"))
                        {
                            kf = int.Parse(((string)resultsToProcess[0]).Substring(6));
                            if (kf > maxKf)
                            {
                                kf = maxKf;
                            }
                            if ((string)resultsToProcess[1] == "True")
                            {
                                ((DataGrouping)tn.Tag).RandomizeOrder();
                            }
                            // The fold entry and the randomize flag are removed, so only score
                            // names and t-test options are left.
                            resultsToProcess.RemoveRange(0, 2);
                        }


                        int numPerms = 0;
                        bool famWise = false;
                        // Options follow "TTest" in the list. ["TTest","PTTest-1000","FDR","WGA"]
                        // gives numPerms 1000 and famWise true, and leaves ["TTest","WGA"]. If
                        // "TTest" is absent, IndexOf returns -1 and the check looks at the first
                        // element instead.
                        int indexTemp = resultsToProcess.IndexOf("TTest");
                        if (indexTemp + 1 < resultsToProcess.Count && ((string)resultsToProcess[indexTemp + 1]).StartsWith("PTTest-"))
                        {
                            numPerms = int.Parse(((string)resultsToProcess[indexTemp + 1]).Substring(7));
                            resultsToProcess.RemoveAt(indexTemp + 1);

                            if (indexTemp + 1 < resultsToProcess.Count && ((string)resultsToProcess[indexTemp + 1]).Equals("FDR"))
                            {
                                resultsToProcess.RemoveAt(indexTemp + 1);
                                famWise = true;
                            }
                        }


                        // The inner bar counts the score types left after the options were
                        // removed.
                        dp.Invoke(dp.setInnerMessage, new object[] { scoresNodeText });
                        dp.Invoke(dp.setInnerTotal, new object[] { resultsToProcess.Count });
                        int currentInner = 0;

                        // The first child of a grouping is its Scores node when one exists.
                        // Clearing it makes the merge below add every newly computed column.
                        if (tn.Nodes.Count > 0 && tn.Nodes[0].Tag != null)
                        {
                            ((Score)tn.Nodes[0].Tag).Clear();
                        }

                        for (int i = 0; i < resultsToProcess.Count; i++)
                        {
                            string curScore = (string)resultsToProcess[i];
                            dp.Invoke(dp.setMessage, new object[] { "Generating " + curScore + "..." });
                            Score curResults = null;
                            IDataSet which = null;
                            // Fisher and Wilcoxon use the raw data, while TTest, WGA, Info and any
                            // unknown name use the logged data. An unknown name computes the Info
                            // score.
                            switch (curScore)
                            {
                                case "Fisher": which = dataData;
                                    curResults = new ScoreFisher();
                                    break;
                                case "Wilcoxon": which = dataData;
                                    curResults = new ScoreWilcoxon();
                                    break;
                                case "TTest": which = logData;
                                    curResults = new ScoreTTest(numPerms, famWise);
                                    break;
                                case "WGA": which = logData;
                                    curResults = new ScoreWga();
                                    break;
                                case "Info": which = logData;
                                    curResults = new ScoreInfo();
                                    break;
                                default: which = logData;
                                    curResults = new ScoreInfo(); // mimics old hard coded 4 scores (ttest, wga, info, fisher)
                                    break;
                            }

                            // Any failure goes up to the outer catch, which shows the message,
                            // closes the dialog and leaves the remaining scores and groupings
                            // undone.
                            try
                            {
                                curResults.GenerateScores(which, (DataGrouping)tn.Tag, kf);
                            }
                            catch (Exception ee)
                            {
                                throw ee;
                            }

                            // Finds the grouping's Scores child by its text.
                            TreeNode scoreNode = null;
                            foreach (TreeNode dgNode in tn.Nodes)
                            {
                                if (dgNode.Text.Equals(scoresNodeText))
                                {
                                    scoreNode = dgNode;
                                    break;
                                }
                            }

                            // The node is created through Invoke on the tree's parent, so it is
                            // built on the thread that owns the tree. The new Score is also added
                            // to the data set's Scores list, found at grouping → Groups → data
                            // set.
                            if (scoreNode == null)
                            {
                                AddToNode atn = new AddToNode(AddNode);
                                scoreNode = (TreeNode)
                                  tn.TreeView.Parent.Invoke(atn, new object[] { tn, scoresNodeText });
                                scoreNode.Tag = new Score();
                                
                                ((ProjectData.DataSetInfo)tn.Parent.Parent.Tag).Scores.Add(scoreNode.Tag);
                            }

                            ((Score)scoreNode.Tag).Name = tn.Text;
                            
                            // The Score is named after its grouping, which is how LoadState links
                            // scores back to grouping nodes. GetColIndexFromName throwing means
                            // the first new column is missing, so the results are merged. If that
                            // column already exists, the merge is skipped and the earlier values
                            // stay.
                            bool replaceScore = true;
                            try
                            {
                                ((Score)scoreNode.Tag).GetColIndexFromName(curResults.GetColumnName(0));
                                replaceScore = false;
                            }
                            catch
                            {
                                replaceScore = true;
                            }
                            if (replaceScore)
                            {
                                ((Score)scoreNode.Tag).Merge(curResults);
                            }

                            // A press on the dialog's break button ends the inner loop after the
                            // current score. The check after the inner loop then ends the outer
                            // loop too.
                            if (dp.breakPressed) { break; }

                            dp.Invoke(dp.setInner, new object[] { ++currentInner });
                        }
                        if (dp.breakPressed) { break; }

                        dp.Invoke(dp.setOuter, new object[] { ++currentOuter });
                    }
                }

                // Gathers the Score from each grouping that has a child node. It also checks
                // whether a Criteria container already exists under the data set.
                if (scoreGenTopNode != null)
                {
                    ArrayList allScores = new ArrayList();
                    bool clearSummaries = true;

                    foreach (TreeNode tn in scoreGenTopNode.Nodes)
                    {
                        if (tn.Text == criteriaNodeText)
                        {
                            clearSummaries = false;
                        }

                        if (tn.Text == groupsNodeText)
                        {
                            foreach (TreeNode gn in tn.Nodes)
                            {
                                if (gn.Nodes.Count > 0)
                                {
                                    allScores.Add((Score)gn.Nodes[0].Tag);
                                }
                            }
                        }
                    }

                    // The Criteria container is added only when absent, again through Invoke, so
                    // criteria managers can be attached to the new scores.
                    if (clearSummaries)
                    {
                        AddToNode atn = new AddToNode(AddNode);
                        scoreGenTopNode.TreeView.Parent.Invoke(atn, new object[] { scoreGenTopNode, criteriaNodeText });
                    }

                    // The summary goes next to the data file with "_scoreSummary" before the
                    // extension. For example, "D:\\data\\expr.txt" gives
                    // "D:\\data/expr_scoreSummary.txt".
                    if (allScores.Count > 0)
                    {
                        // Gather all scores from all grouppings in story, then summarize them.
                        FileInfo fi = new FileInfo(scoreGenDsi.DataPath);

                        string summaryPath = fi.Name.Remove(fi.Name.Length - fi.Extension.Length, fi.Extension.Length);
                        summaryPath = fi.DirectoryName + "/" + summaryPath + "_scoreSummary" + fi.Extension;

                        InformationSet summary = Summary.ScoreSummary(allScores);
                        summary.Save(summaryPath);
                    }
                }

                // Closing the dialog ends its modal ShowDialog call in
                // menuItemGenerateScores_Click.
                dp.Invoke(dp.closeForm, new object[] { });
            }
            catch (Exception oe)
            {
                // On failure the message and stack trace are shown, and the dialog is still closed
                // so the window does not stay blocked.
                MessageBox.Show(oe.Message + "\n" + oe.StackTrace);
                dp.Invoke(dp.closeForm, new object[] { });
            }
        }

        /// <summary>
        /// Set options for how the program will run.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemOptions_Click(object sender, EventArgs e)
        {
            // The dialog receives the shared OptionData object and the working directory.
            OptionDialog od = new OptionDialog(optDt, projData.WorkingDir);
            od.ShowDialog(this.ParentForm); 
        }

        /// <summary>
        /// Add Data Groupings to the selected data node.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemAddDataGroupings_Click(object sender, System.EventArgs e)
        {
            // Walks up from any selected node to its top-level data set node.
            TreeNode topNode = mainTree.SelectedNode;
            for (; topNode.Parent != null; )
            {
                topNode = topNode.Parent;
            }

            TreeNode curNode = null;
            // Groupings can only be added under an existing Groups container.
            foreach (TreeNode tn in topNode.Nodes)
            {
                if (tn.Text == groupsNodeText)
                {
                    curNode = tn;
                    break; 
                }
            }

            if (curNode == null)
            {
                return;
            }

            ProjectData.DataSetInfo dsi2 = (ProjectData.DataSetInfo)topNode.Tag;
            // Groupings are loaded against the first attached information set, so a data set
            // without one is refused with a status message.
            if (dsi2.InfoSetPath.Count == 0)
            {
                statusBar.Text = "No information set available";
            }
            else
            {
                OpenFileDialog fd = new OpenFileDialog();
                fd.DefaultExt = "txt";
                fd.Filter = "Text Files (*.txt)|*.txt|All Files|*";
                fd.InitialDirectory = projData.WorkingDir;
                fd.Multiselect = false;

                if (fd.ShowDialog() == DialogResult.OK)
                {
                    ArrayList dgs = new ArrayList();

                    try
                    {
                        // MultiLoad reads every grouping in the file, using the data set's column
                        // names and the first information set.
                        dgs = DataGrouping.MultiLoad(fd.FileName, dsi2.Data, new InformationSet((string)dsi2.InfoSetPath[0]));
                    }
                    catch
                    {
                        MessageBox.Show(fd.FileName + "\n is not a valid Grouping specification!", "File Read Error");
                        mainTree.EndUpdate();
                        return;
                    }


                    // addGrouping skips any grouping whose name already appears under Groups, and
                    // it adds the Criteria node once a grouping has scores.
                    foreach (DataGrouping dg in dgs)
                    {
                        addGrouping(topNode, dg); 
                    }

                    curNode.Expand();
                    menuItemGenerateScores.Enabled = true;
                    mainTree.SelectedNode = curNode;
                    mainTree.EndUpdate();
                }

            }
        }
        
        /// <summary>
        /// Delete the current grouping.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemRemoveDataGrouping_Click(object sender, EventArgs e)
        {
            // removeGrouping ignores nodes whose Tag is not a DataGrouping.
            removeGrouping(mainTree.SelectedNode);
        }

        /// <summary>
        /// Create a new TopNManager for each criterion value listed in the indicated file.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemAddCriteriaManagers_Click(object sender, System.EventArgs e)
        {
            // Walks up to the top-level data set node, as Add Groupings does.
            TreeNode topNode = mainTree.SelectedNode;
            for (; topNode.Parent != null; )
            {
                topNode = topNode.Parent;
            }

            TreeNode curNode = null;
            // There is no break, so the last Criteria child found is used.
            foreach (TreeNode tn in topNode.Nodes)
            {
                if (tn.Text == criteriaNodeText)
                {
                    curNode = tn;
                }
            }

            // A Criteria container exists only once some grouping has scores, hence this status
            // text.
            if (curNode == null)
            {
                statusBar.Text  = "No scores available";
                return;
            }

            ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)topNode.Tag;

            OpenFileDialog fd = new OpenFileDialog();
            fd.DefaultExt = "txt";
            fd.Filter = "Text Files (*.txt)|*.txt|All Files|*";
            fd.InitialDirectory = projData.WorkingDir;
            fd.Multiselect = false;

            if (fd.ShowDialog() == DialogResult.OK)
            {
                ArrayList criteria = new ArrayList();

                try
                {
                    // MultiLoad builds one criteria manager for each entry in the file.
                    criteria = CriteriaManager.MultiLoad(fd.FileName);
                }
                catch
                {
                    MessageBox.Show(fd.FileName + "\n is not a valid Criteria specification!", "File Read Error");
                    mainTree.EndUpdate();
                    return;
                }

                foreach (CriteriaManager cm in criteria)
                {
                    // addCriteria skips names already under Criteria, and it adds the Distance
                    // node once a manager exists.
                    addCriteria(topNode, cm); 
                }

                menuItemGenerateScores.Enabled = true;
                mainTree.SelectedNode = curNode;
                // curNode's parent is the data set node. enableDistanceNode returns the existing
                // Distance node or creates one.
                enableDistanceNode(curNode.Parent);
                mainTree.EndUpdate();
            }
        }

        /// <summary>
        /// Delete the current criteria manager.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemRemoveCriteriaManager_Click(object sender, EventArgs e)
        {
            // removeCriteria ignores nodes whose Tag is not a CriteriaManager, and it removes
            // Distance when the last manager goes.
            removeCriteria(mainTree.SelectedNode);
        }

        /// <summary>
        /// Exit the application.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemExit_Click(object sender, EventArgs e)
        {
            // Application.Exit closes all forms and ends the message loop started in Main.
            Application.Exit(); 
        }

        /// <summary>
        /// File save state menu item clicked. 
        /// Use a save file dialog box to indicate location where current program state will be saved.
        /// Selecting cancel means the state will not be saved.
        /// Saving the current state means all modes, items, and paths are saved and can be reloaded.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemSaveState_Click(object sender, System.EventArgs e)
        {
            // Writes the whole ProjectData graph to a .ws2 file, including its data sets,
            // groupings, scores, criteria managers and summaries. The tree itself is not saved,
            // because LoadState rebuilds it.
            SaveFileDialog fd = new SaveFileDialog();
            fd.OverwritePrompt = true;
            fd.InitialDirectory = projData.WorkingDir;
            fd.Title = "Save ZALBETIA Sate...";
            fd.AddExtension = true;
            // The suggested name is built from the current month and day numbers and the version
            // character.
            fd.FileName = "ZALBETIA-" + System.DateTime.Now.Month + "-" + System.DateTime.Now.Day + "." + version;
            fd.DefaultExt = "ws2";
            fd.Filter = "ZALBETIA State File (*.ws2)|*.ws2|All Files|*";

            if (fd.ShowDialog() == DialogResult.OK)
            {
                try
                {                 
                    Stream stream = File.Create(fd.FileName);
                    BinaryFormatter bf = new BinaryFormatter();
                    // BinaryFormatter walks every object reachable from projData, so each type
                    // stored in it must be serializable. LoadState's StateBinder accepts back only
                    // types that pass its Allowed test.
                    bf.Serialize(stream, projData);
                    stream.Close();
                }
                catch
                {
                    // A failure to create or serialize is reported as a write error, and the
                    // project in memory is unchanged.
                    MessageBox.Show(fd.FileName + "\n cannot be written!", "File Write Error");
                }
            }
        }

        /// <summary>
        /// File load state menu item clicked. 
        /// Use an open file dialog box to choose a saved state file.
        /// Selecting cancel means no state will be loaded.
        /// Loading a state restores all modes, items, and paths that were saved.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemLoadState_Click(object sender, System.EventArgs e)
        {
            // Choosing a file hands it to LoadState. Cancel leaves the current project as it is.
            OpenFileDialog fd = new OpenFileDialog();
            fd.InitialDirectory = projData.WorkingDir;
            fd.Title = "Load a saved state...";
            fd.DefaultExt = "ws2";
            fd.Filter = "ZALBETIA State File (*.ws2)|*.ws2|All Files|*";

            if (fd.ShowDialog() == DialogResult.OK)
            {
                string statefile = fd.FileName;
                LoadState(statefile);
            }
        }


        /// <summary>
        /// Lets a state file name only this program's types and the framework's values and
        /// collections, so a state from elsewhere cannot have other objects built.
        /// </summary>
        private class StateBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Resolves each type named in the stream from its assembly-qualified name. A type that
            /// cannot be found or that fails Allowed throws SerializationException, which
            /// LoadState's catch reports as "not a valid saved state".
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !Allowed(type))
                {
                    throw new System.Runtime.Serialization.SerializationException(typeName + " is not part of a saved state");
                }
                return type;
            }

            private static bool Allowed(Type type)
            {
                // Arrays are judged by their element type. For example, int[] passes because int
                // is primitive, and string[][] passes through two levels.
                if (type.IsArray)
                {
                    return Allowed(type.GetElementType());
                }
                // Every generic argument must pass, and then the generic type itself must pass the
                // final test. List<string> passes on both counts, while a Dictionary whose value
                // type is a Windows Forms class fails on that argument.
                if (type.IsGenericType)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!Allowed(argument))
                        {
                            return false;
                        }
                    }
                }
                // Accepted types are those in this program's assembly, primitives, string, and the
                // non-generic and generic collection and globalization namespaces. A type such as
                // decimal or DateTime is in System and is not primitive, so it is refused.
                return type.Assembly == typeof(ProjectData).Assembly || type.IsPrimitive || type == typeof(string)
                    || type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic"
                    || type.Namespace == "System.Globalization";
            }
        }

        /// <summary>
        /// Loads the state from a *.ws2 file.
        /// </summary>
        /// <param name="statefile">filename and path of the file</param>
        private void LoadState(string statefile )
        {
            // Restores a project from a .ws2 file. It reads and checks the file before touching
            // the current project, moves paths when the file sits in another folder, and then
            // rebuilds every tree node from the loaded ProjectData.
            Stream stream = null;
            try
            {
                // If the file cannot be opened, the current project stays untouched.
                stream = File.OpenRead(statefile);
            }
            catch
            {
                MessageBox.Show(statefile + "\n cannot be read!", "File Read Error");
                return;
            }

            BinaryFormatter bf = new BinaryFormatter();
            // The binder must be set before Deserialize so that every type in the stream passes
            // StateBinder's check.
            bf.Binder = new StateBinder();
            ProjectData ws2 = null;
            try
            {
                // A wrong root type, a refused type and a corrupt stream all land in the catch,
                // and the stream is closed before the message.
                ws2 = (ProjectData)bf.Deserialize(stream);
            }
            catch
            {
                stream.Close();
                MessageBox.Show(statefile + "\n is not a valid saved state!", "File Read Error");
                return;
            }
            stream.Close();

            // The tree is cleared only after a successful read, so a bad file never leaves the
            // window half-emptied.
            mainTree.Nodes.Clear();

            // Menus tied to a selected data set are reset, since no node is selected after the
            // rebuild.
            menuItemGenerateScores.Enabled = false;
            menuItemBasicStats.Enabled = false;
            menuItemAddInfoSet.Enabled = false;
            menuItemRemoveDataSet.Enabled = false;
            menuItemAddLog.Enabled = false;

            statusBar.Text = "Wfccm 2 is ready.";

            mainTree.BeginUpdate();

            // If the directory that holds the data is different, 
            // replace this directly in all the paths, including the log paths
            // it's overly restrictive to have to have a log in the same location, but that's how it is for now...
            // Logically this is parameterizable, but logically simplifies to infoInDatasetDir -> logInDatasetDir
            FileInfo newFileLocation = new FileInfo(statefile);

            // When the state file sits in a different folder from the saved WorkingDir, each raw
            // and log path is moved to that folder, keeping only the file name. For example,
            // "C:\\old\\x_log10.txt" with a state file in "E:\\new" becomes "E:\\new/x_log10.txt".
            // Information set paths are left as saved.
            if (!newFileLocation.DirectoryName.Equals(ws2.WorkingDir))
            {
                ws2.WorkingDir = newFileLocation.DirectoryName;
                foreach (ProjectData.DataSetInfo dsi in ws2.DataSetInfos)
                {
                    if (dsi.HasLog)
                    {
                        FileInfo fi = new FileInfo(dsi.LogPath);
                        dsi.LogPath = ws2.WorkingDir + "/" + fi.Name;
                    }

                    if (dsi.HasRaw)
                    {
                        FileInfo fi = new FileInfo(dsi.DataPath);
                        dsi.DataPath = ws2.WorkingDir + "/" + fi.Name;
                    }
                }
            }

            // The loaded object replaces both references together, so the tree and the menus see
            // the same project.
            projData = ws2;
            mainTree.Tag = ws2;

            foreach (ProjectData.DataSetInfo dsi in projData.DataSetInfos)
            {
                string nodeText;
                Color nodeColor;

                // Node colours mark what files exist: green for both raw and log, blue for log
                // only, and black otherwise.
                if (dsi.HasLog && dsi.HasRaw)
                {
                    FileInfo f1 = new FileInfo(dsi.DataPath);
                    nodeText = f1.Name;
                    nodeColor = System.Drawing.Color.Green;
                }
                else if (dsi.HasLog && !dsi.HasRaw)
                {
                    FileInfo f1 = new FileInfo(dsi.LogPath);
                    nodeText = f1.Name;
                    nodeColor = System.Drawing.Color.Blue;
                }
                else // (!dsi.hasLog && dsi.hasRaw)
                {
                    FileInfo f1 = new FileInfo(dsi.DataPath);
                    nodeText = f1.Name;
                    nodeColor = System.Drawing.Color.Black;
                }

                // addData gives the node an empty Groups child, and enableGroupsNode below returns
                // that same node.
                TreeNode dataNode = addData(nodeText, dsi);
                dataNode.ForeColor = nodeColor;
                dataNode.Expand();

                // Grouping nodes are added directly rather than through addGrouping, because their
                // DataGroupings entries are already in the loaded lists and must not be added
                // twice.
                TreeNode groupsNode = enableGroupsNode(dataNode);
                foreach (DataGrouping dg in dsi.DataGroupings)
                {
                    TreeNode groupNode = new TreeNode(dg.Name);
                    groupNode.Tag = dg;

                    groupsNode.Nodes.Add(groupNode);
                }
                // A Score is linked to every grouping whose text equals the Score's Name, which
                // runScores and Add Score set from the grouping's text.
                foreach (Score s in dsi.Scores)
                {
                    foreach (TreeNode tn in groupsNode.Nodes)
                    {
                        if (s.Name.Equals(tn.Text))
                        {
                            TreeNode scoreNode = tn.Nodes.Add(scoresNodeText);
                            scoreNode.Tag = s;
                        }
                    }
                }

                // enableCriteriaNode creates the Criteria container only when at least one
                // grouping now has a child node.
                if (dsi.Scores.Count > 0)
                {
                    TreeNode criteriaNode = enableCriteriaNode(dataNode);

                    if (dsi.CriteriaManagers.Count > 0)
                    {
                        foreach (CriteriaManager cm in dsi.CriteriaManagers)
                        {
                            TreeNode cmNode = new TreeNode(cm.Name);
                            cmNode.Tag = cm;
                            criteriaNode.Nodes.Add(cmNode);
                        }

                        // Each manager was just added under Criteria, so enableDistanceNode finds
                        // it non-empty and creates or returns the Distance node.
                        TreeNode distanceNode = enableDistanceNode(dataNode);

                        // Put back in the SumPcts if any are left from the last session
                        if (dsi.SumPcts.Count > 0)
                        {
                            // Each saved summary gets its node back under Distance, with its
                            // clustering results and its ROC curve, if any, as children.
                            foreach (SummaryPercentages sp in dsi.SumPcts)
                            {
                                TreeNode toAdd = distanceNode.Nodes.Add(sp.Name);
                                toAdd.Tag = sp;

                                if (sp.ClusterResults.Count > 0)
                                {
                                    foreach (ClusterSummary cs in sp.ClusterResults)
                                    {
                                        TreeNode toAdd2 = toAdd.Nodes.Add(cs.Name);
                                        toAdd2.Tag = cs;
                                    }
                                }

                                if ( sp.RocCurve != null)
                                {
                                    // The ROC node's text matches what Generate ROC Curve uses
                                    // when it first creates the node.
                                    TreeNode toAdd3 = toAdd.Nodes.Add("ROC 1 training");
                                    toAdd3.Tag = sp.RocCurve;
                                }
                            }
                        }
                    }
                }
            }
            mainTree.EndUpdate();
        }

        /// <summary>
        /// File View menu item by main tree node clicked. 
        /// <para>
        /// Classic view is the original program GUI, or the KFold results are in the bottom-most panel. 
        /// </para>
        /// <para>
        /// The missed training view is the newer result display that represents average performance.
        /// </para>
        /// <para>
        /// The missed testing view represents average performance on training sets.
        /// </para>
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemSwitchView_Click(object sender, System.EventArgs e)
        {
            // Cycles the chart view of the selected summary: Summary goes to MissedTraining.
            // MissedTraining goes to MissedTesting when a testing view exists and back to Summary
            // when it does not, and MissedTesting goes back to Summary. At each step the
            // highlighted runs are carried into the next view or saved back into SavedRuns.
            SummaryPercentages sum = (SummaryPercentages)mainTree.SelectedNode.Tag; // Just a gui assignment

            if (sum.ChartView == DistanceReport.ChartViewType.Summary)
            {
                sum.ChartView = DistanceReport.ChartViewType.MissedTraining;
                sum.msv.highlightRuns = sum.SavedRuns;
            }
            else if (sum.ChartView == DistanceReport.ChartViewType.MissedTraining)
            {
                if (sum.msTv == null)
                {
                    sum.ChartView = DistanceReport.ChartViewType.Summary;
                    sum.SavedRuns = sum.msv.highlightRuns;
                }
                else
                {
                    sum.ChartView = DistanceReport.ChartViewType.MissedTesting;
                    sum.msTv.highlightRuns = sum.msv.highlightRuns;
                }
            }
            else //DistanceReport.ChartViewType.MissedTesting
            {
                sum.ChartView = DistanceReport.ChartViewType.Summary;
                sum.SavedRuns = sum.msTv.highlightRuns;
            }

            // AfterSelect is called directly to redraw, because the same node is still selected
            // and only its view field changed.
            TreeViewEventArgs tvea = new TreeViewEventArgs(mainTree.SelectedNode);
            mainTree_AfterSelect(sender, tvea);
        }

        /// <summary>
        /// File edit graph label menu item clicked. 
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemEditLabels_Click(object sender, System.EventArgs e)
        {
            // The editor works on the selected summary and on whichever chart panel draws its
            // current view.
            SummaryLabelEditor sle = new SummaryLabelEditor();
            SummaryPercentages sp = (SummaryPercentages)mainTree.SelectedNode.Tag;
            sle.SumPct = sp;

            
            if (sp.ChartView == DistanceReport.ChartViewType.Summary)
            {
                sle.ViewToEdit = panelChartView;
            }
            else
            {
                sle.ViewToEdit = panelMissedView;
            }
            sle.ShowDialog();

            // Re-running AfterSelect redraws the chart with the edited labels.
            TreeViewEventArgs tvea = new TreeViewEventArgs(mainTree.SelectedNode);
            mainTree_AfterSelect(sender, tvea);
        }

        /// <summary>
        /// File export graphic menu item clicked. 
        /// Use a save file dialog box to indicate location where graphic will be saved.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemExportGraphic_Click(object sender, System.EventArgs e)
        {
            // The selected node must be a summary. AfterSelect shows the View menu items for it
            // and hides them for data set nodes.
            SummaryPercentages sp = (SummaryPercentages)mainTree.SelectedNode.Tag;
            SaveFileDialog fd = new SaveFileDialog();
            fd.InitialDirectory = projData.WorkingDir;

            fd.OverwritePrompt = true;
            fd.AddExtension = true;
            fd.FileName = "chart";
            fd.DefaultExt = "png";
            fd.Filter = "Portable Network Graphics (*.png)|*.png";
            fd.Title = "Export Graphics...";

            if (fd.ShowDialog() == DialogResult.OK)
            {
                //Chart 1
                if (sp.ChartView == DistanceReport.ChartViewType.Summary)
                {
                    // The chart is drawn at 1024 by 768 for the file, with the arrow suspended.
                    // The panel's size and arrow are restored afterwards, since the catch lets
                    // execution continue even when the write fails.
                    panelChartView.SuspendArrow = true;
                    Size original = panelChartView.Size;
                    panelChartView.Size = new Size(1024, 768);
                    try
                    {
                        panelChartView.saveImage(fd.FileName);
                    }
                    catch
                    {
                        MessageBox.Show("Unable to write file " + fd.FileName, "File Write Error");
                    }
                    panelChartView.Size = original;
                    panelChartView.SuspendArrow = false;
                }
                //Chart 2
                else
                {
                    // The missed chart is handled the same way but has no arrow to suspend.
                    Size original = panelMissedView.Size;
                    panelMissedView.Size = new Size(1024, 768);
                    try
                    {
                        panelMissedView.saveImage(fd.FileName);
                    }
                    catch
                    {
                        MessageBox.Show("Unable to write file " + fd.FileName, "File Write Error");
                    }
                    panelMissedView.Size = original;
                }
            }
        }
        #endregion

        /// <summary>
        /// Handles cluster view out for the clustering view button, select hierarchical grouping
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void menuItemClusterView_Click(object sender, System.EventArgs e)
        {
            // Clustering is refused once datasetType has switched to MemoryMap for the session.
            // That happens after any data file above 10,000,000 cells has been added.
            if( datasetType == DataSetImplementation.MemoryMap )
            {
                MessageBox.Show("DataSet loaded to large for this application to handle clustering.", "No Clustering", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // The menu item is enabled only for data set nodes, so the Tag is cast without a
            // check.
            ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)(mainTree.SelectedNode.Tag);
            ArrayList tempGroupings = new ArrayList();
            // The first choice stands for clustering with no grouping. The loop below builds a
            // one-group grouping when it is chosen.
            tempGroupings.Add("(default-no cluster)");
            foreach (DataGrouping tmp in dsi.DataGroupings)
            {
                tempGroupings.Add(tmp.Name);
            }


            GenerateClusterDialog gcd = new GenerateClusterDialog();
            gcd.SetAllGroups(tempGroupings);
            gcd.HideOptions(true); 

            if (gcd.ShowDialog() == DialogResult.OK)
            {
                // A single window and panel serve every selected grouping. Each pass replaces the
                // panel's data, so the window ends up showing the last grouping processed.
                Form clusterForm = new Form();
                clusterForm.Text = "Cluster";
                ClusterPanel clusterPanel = new ClusterPanel();
                clusterForm.Controls.Add(clusterPanel);

                foreach ( string groupForCluster in gcd.GroupsSelected )
                {
                DataGrouping dg = null;
                if (groupForCluster.Equals("(default-no cluster)"))
                {
                    // Puts every column of the data set into "Group 1".
                    dg = new DataGrouping();
                    dg.Name = "default__no_grouping";
                    for (int i = 0; i < dsi.Data.NumCols; i++)
                    {
                        dg.Add(dsi.Data.GetColumnName(i), "Group 1", 1);
                    }
                }
                else
                {
                    // Looks up the chosen name among the data set's groupings.
                    foreach (DataGrouping cur in dsi.DataGroupings)
                    {
                        if (cur.Name.Equals(groupForCluster))
                        {
                            dg = cur;
                            break;
                        }
                    }
                }

                // Clustering needs the values, so the raw file is read in full each pass.
                DataSet tempDS = new DataSet(dsi.DataPath);
                FileInfo fi = new FileInfo(dsi.DataPath);
                // Output goes into a "cluster" folder next to the data file, created on first use,
                // with files named "_" plus the grouping name.
                DirectoryInfo di = new DirectoryInfo(fi.DirectoryName + "/cluster/");
                if (!di.Exists)
                {
                    Directory.CreateDirectory(di.FullName);
                }

                string fileToWrite = di.FullName + "_" + dg.Name + ".txt";
                Cluster clus = new Cluster(tempDS, fileToWrite); //filename
                clus.SetMetric(gcd.GeneMetric, gcd.ArrayMetric, gcd.ClusterMethod);
                clus.Hierarchical(dg);
                
                // The results are read back from three files sharing the output file's stem. For
                // ".../cluster/_g1.txt" these are _g1.cdt for the data, _g1.atr for the column
                // tree and _g1.gtr for the row tree.
                int splitLoc = fileToWrite.LastIndexOf(".");
                ClusterSummary tempCS = new ClusterSummary();
                tempCS.Name = "cluster data";
                tempCS.Load(fileToWrite.Substring(0, splitLoc) + ".cdt");
                tempCS.ColumnNode = ClusterNode.Load(fileToWrite.Substring(0, splitLoc) + ".atr", tempCS);
                tempCS.RowNode = ClusterNode.Load(fileToWrite.Substring(0, splitLoc) + ".gtr", tempCS);
                
                clusterPanel.setData(tempCS, tempCS.RowNode, tempCS.ColumnNode); //clustering data		
                clusterPanel.ShowColors = true;
                clusterPanel.Refresh();
                clusterForm.Show();
                }
            }
        }


        /// <summary>
        /// Handles the generate cluster button if one is looking at a given summary node
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param> 
        private void menuItemGenerateClusters_Click(object sender, System.EventArgs e)
        {
            // The selected node is a summary under the Distance container, so its data set is two
            // levels up.
            SummaryPercentages summP = (SummaryPercentages)mainTree.SelectedNode.Tag;
            ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)mainTree.SelectedNode.Parent.Parent.Tag;

            FileInfo fiTemp = new FileInfo(dsi.DataPath);
            // Run files live in a folder named after the summary next to the data file, with the
            // filtered scores in its "filtScores" subfolder.
            string scoreAndDistanceLocationDir = fiTemp.DirectoryName + "/" + summP.Name + "/";
            string scoreLocationDir = scoreAndDistanceLocationDir + "filtScores/";

            DirectoryInfo diTemp = new DirectoryInfo(scoreLocationDir);
            if (!diTemp.Exists)
            {
                MessageBox.Show("Could not find distance directory.  Did you rename, move, or delete it?", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The number of .txt files sets the zero-padding width of run numbers. With 12 files
            // the width is 2, so run 3 reads "03_filtScore.txt".
            FileInfo[] files = diTemp.GetFiles("*.txt");
            int padTo = files.Length;

            string clusterLocation = scoreAndDistanceLocationDir + "clusters/";
            DirectoryInfo clusterLociDir = new DirectoryInfo(clusterLocation);
            if (!clusterLociDir.Exists)
            {
                clusterLociDir.Create();
            }

            panelClusterView.ShowColors = true;

            GenerateClusterDialog gcd = new GenerateClusterDialog();
            // Testing can only be chosen when the summary has testing percentages.
            if (summP.TestPcts == null)
            {
                gcd.TestingEnabled = false;
            }
            ArrayList foundRuns = new ArrayList();
            // Offered runs start at 1, so index 0 of Grp1Train is never listed. With 6 entries,
            // runs 1 to 5 are offered.
            for (int i = 1; i < summP.Grp1Train.Count; i++)
            {
                foundRuns.Add(i);
            }
            gcd.SetAllRuns(foundRuns);
            // Runs highlighted earlier in the summary chart start out selected.
            gcd.SetSelectedRuns(summP.SavedRuns);

            if (gcd.ShowDialog() == DialogResult.OK)
            {
                string testLoc = null;
                foreach (int currentRun in gcd.RunsSelected)
                {
                    if( gcd.TrainingChecked )
                    {
                        // Training clusters use "data_filtered.txt" in the summary folder. If that
                        // file is missing the user picks one, and cancelling skips this run.
                        FileInfo fi = new FileInfo(scoreAndDistanceLocationDir + "data_filtered.txt");
                        if (!fi.Exists)
                        {
                            MessageBox.Show("File expected: " + fi.FullName);

                            OpenFileDialog fd = new OpenFileDialog();
                            fd.DefaultExt = "txt";
                            fd.Filter = "Tab-Delimited Values (*.txt)|*.txt|Comma Separated Values (*.csv)|*.csv|All Files|*";
                            fd.InitialDirectory = fi.DirectoryName;
                            fd.Title = "Open file for Training Score " + currentRun;
                            fd.CheckFileExists = true;
                            fd.Multiselect = false;

                            if (fd.ShowDialog() != DialogResult.OK)
                            {
                                continue;
                            }
                            fi = new FileInfo(fd.FileName);
                        }
                        // Any file picked here is read with the session's current implementation.
                        IDataSet theOriginalData = CreateIDataSet(fi.FullName, datasetType);
                        Score sc = null;
                        try
                        {
                            // The run's filtered score file lists the rows (features) kept for
                            // that run.
                            sc = new Score(scoreLocationDir + currentRun.ToString().PadLeft(padTo.ToString().Length, '0') + "_filtScore.txt");
                        }
                        catch
                        {
                            MessageBox.Show("Score file not found!", "File Read Error");
                            continue;
                        }

                        // Only the rows whose ids appear in the score file are kept for
                        // clustering.
                        ArrayList rowIds = new ArrayList();
                        for (int i = 0; i < sc.NumRows; i++)
                        {
                            rowIds.Add(sc.GetRowId(i));
                        }

                        DataSet filteredData = theOriginalData.Filter(rowIds);
                        string fileToWrite = clusterLocation + currentRun + "_train.txt";

                        Cluster clus = new Cluster(filteredData, fileToWrite);
                        clus.SetMetric(gcd.GeneMetric, gcd.ArrayMetric, gcd.ClusterMethod);
                        // Training clusters are arranged by the summary's training grouping.
                        clus.Hierarchical(summP.trainGrp);

                        int splitLoc = fileToWrite.LastIndexOf(".");
                        ClusterSummary tempCS = new ClusterSummary();
                        tempCS.Name = mainTree.SelectedNode.Text + "_training_rid-" + currentRun;
                        tempCS.Load(fileToWrite.Substring(0, splitLoc) + ".cdt");
                        tempCS.ColumnNode = ClusterNode.Load(fileToWrite.Substring(0, splitLoc) + ".atr", tempCS);
                        tempCS.RowNode = ClusterNode.Load(fileToWrite.Substring(0, splitLoc) + ".gtr", tempCS);

                        // The result is added both under the summary node and to its
                        // ClusterResults, so Save State keeps it and LoadState restores the node.
                        TreeNode newNode = mainTree.SelectedNode.Nodes.Add(currentRun + " training");
                        newNode.Tag = tempCS;
                        summP.ClusterResults.Add(tempCS);
                    }
                    if (gcd.TestingChecked)
                    {
                        // The testing data set is the one whose groupings contain the summary's
                        // testing grouping, compared by reference. It is found once and reused for
                        // later runs.
                        if (testLoc == null)
                        {
                            bool found = false;
                            foreach (ProjectData.DataSetInfo dsion in projData.DataSetInfos)
                            {
                                if (found)
                                {
                                    break;
                                }
                                foreach (DataGrouping dg in dsion.DataGroupings)
                                {
                                    if (dg == summP.testGrp)
                                    {
                                        testLoc = dsion.DataPath;
                                        found = true;
                                        break; 
                                    }
                                }
                            }
                        }
                        FileInfo fi = new FileInfo(testLoc);
                        if (!fi.Exists)
                        {
                            MessageBox.Show("File expected: " + fi.FullName);

                            OpenFileDialog fd = new OpenFileDialog();
                            fd.DefaultExt = "txt";
                            fd.Filter = "Tab-Delimited Values (*.txt)|*.txt|Comma Separated Values (*.csv)|*.csv|All Files|*";
                            fd.InitialDirectory = fi.DirectoryName;
                            fd.Title = "Open initial Data Set for Testing Score " + currentRun;
                            fd.CheckFileExists = true;
                            fd.Multiselect = false;

                            if (fd.ShowDialog() != DialogResult.OK)
                            {
                                continue;
                            }
                            fi = new FileInfo(fd.FileName);
                        }

                        // As with training, the testing data is filtered to the run's score rows
                        // and clustered into "<run>_test" files, using the testing grouping.
                        IDataSet theOriginalData = CreateIDataSet(fi.FullName, datasetType);
                        Score sc = null;
                        try
                        {
                            sc = new Score(scoreLocationDir + currentRun.ToString().PadLeft(padTo.ToString().Length, '0') + "_filtScore.txt");
                        }
                        catch
                        {
                            MessageBox.Show("Score file not found!", "File Read Error");
                            continue;
                        }

                        ArrayList rowIds = new ArrayList();
                        for (int i = 0; i < sc.NumRows; i++)
                        {
                            rowIds.Add(sc.GetRowId(i));
                        }

                        DataSet filteredData = theOriginalData.Filter(rowIds);
                        string fileToWrite = clusterLocation + currentRun + "_test.txt";

                        Cluster clus = new Cluster(filteredData, fileToWrite);
                        clus.SetMetric(gcd.GeneMetric, gcd.ArrayMetric, gcd.ClusterMethod);
                        clus.Hierarchical(summP.testGrp);

                        int splitLoc = fileToWrite.LastIndexOf(".");
                        ClusterSummary tempCS = new ClusterSummary();
                        tempCS.Name = mainTree.SelectedNode.Text + "_testing_rid-" + currentRun;
                        tempCS.Load(fileToWrite.Substring(0, splitLoc) + ".cdt");
                        tempCS.ColumnNode = ClusterNode.Load(fileToWrite.Substring(0, splitLoc) + ".atr", tempCS);
                        tempCS.RowNode = ClusterNode.Load(fileToWrite.Substring(0, splitLoc) + ".gtr", tempCS);

                        TreeNode newNode = mainTree.SelectedNode.Nodes.Add(currentRun + " testing");
                        newNode.Tag = tempCS;
                        summP.ClusterResults.Add(tempCS);
                    }
                }
            }
        }

        /// <summary>
        /// Computes a rocc curve for the user
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param> 
        private void menuItemGenerateRocc_Click(object sender, System.EventArgs e)
        {
            // The selected node is a summary under Distance, and its data set is two levels up.
            SummaryPercentages summP = (SummaryPercentages)mainTree.SelectedNode.Tag;
            ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)mainTree.SelectedNode.Parent.Parent.Tag;
            TreeNode curNode = mainTree.SelectedNode;

            FileInfo dsInfo = new FileInfo(dsi.DataPath);
            // The cutoff run's report is expected at "<data folder>/<summary
            // name>/train/1_train.txt".
            string driectoryTrainPath = dsInfo.DirectoryName + "/" + summP.Name + "/";
            string directory2 = driectoryTrainPath + "train/";

            DirectoryInfo di = new DirectoryInfo(directory2);
            if (!di.Exists)
            {
                MessageBox.Show("Could not find distance directory.  Did you rename, move, or delete it?", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            FileInfo[] files = di.GetFiles("*.txt");
            int padTo = files.Length;
            // More than one .txt file in the train folder means several runs, so no curve is made.
            if (padTo > 1)
            {
                MessageBox.Show("Only generate ROC Curve for Cutoff Criteria!", "Warning");
                return; 
            }

            string fileToUseForRocc = directory2 + "1_train.txt";
            FileInfo temp = new FileInfo(fileToUseForRocc);
            if (!temp.Exists)
            {
                MessageBox.Show("Could not find cutoff distance report file.  Did you rename, move, or delete it?", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The curve is computed with the flag true. If its area is below 0.5, for example 0.3,
            // it is recomputed with the flag false and that result is copied in.
            Rocc tempRocc = new Rocc(fileToUseForRocc, true);
            tempRocc.AreaUnderCurve(); 
            if (tempRocc.Area < .5)
            {
                Rocc inversedRocc = new Rocc(fileToUseForRocc, false);
                inversedRocc.AreaUnderCurve();
                tempRocc.Copy(inversedRocc);
            }

            string graphTitle = mainTree.SelectedNode.Text;
            // Selecting the new node runs mainTree_AfterSelect, which loads tempRocc into
            // panelRocView before SaveImage draws it at the end.
            TreeNode newNode = mainTree.SelectedNode.Nodes.Add("ROC 1 training");
            newNode.Tag = tempRocc;
            curNode.Expand();
            mainTree.SelectedNode = newNode; 

            // The summary stores its own Rocc built from tempRocc, so Save State keeps the curve
            // and LoadState can rebuild the ROC node.
            summP.RocCurve = new Rocc(tempRocc);
            string locToImages = driectoryTrainPath + "images/";
            DirectoryInfo diTemp = new DirectoryInfo(locToImages);
            if (!diTemp.Exists)
            {
                diTemp.Create();
            }
            // The image goes into an "images" folder under the summary folder, named after the
            // summary node.
            panelRocView.SaveImage(locToImages + "ROC_" + graphTitle + "_1.png", 1024, 768, ImageFormat.Png); 
        }


        /// <summary>
        /// Saves the grouping from the grouping panel under the selected groups node.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void buttonSaveGrouping_Click(object sender, EventArgs e)
        {
            // The selected node must be the Groups container, whose parent carries the
            // DataSetInfo.
            if (!mainTree.SelectedNode.Parent.Tag.GetType().Name.Equals("DataSetInfo"))
            {
                return;
            }
            // Names must be unique among the Groups node's children, because scores are linked to
            // groupings by name.
            foreach (TreeNode tn in mainTree.SelectedNode.Nodes)
            {
                if (tn.Text.Equals(panelDataGrouping.DataGrouping.Name))
                {
                    MessageBox.Show(this, "Please select a different group name!", "Group already exists!");
                    return;
                }
            }

            ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)mainTree.SelectedNode.Parent.Tag;
            // A new DataGrouping is built from the panel's grouping and stored in the data set's
            // list and in the new node's Tag.
            DataGrouping dg = new DataGrouping(panelDataGrouping.DataGrouping); 
            
            dsi.DataGroupings.Add(dg);

            TreeNode groupNode = new TreeNode(dg.Name);
            groupNode.Tag = dg;
            mainTree.SelectedNode.Nodes.Add(groupNode);
            mainTree.SelectedNode.Expand();
            mainTree.SelectedNode = groupNode;
            // With at least one grouping present, Generate Scores becomes available.
            menuItemGenerateScores.Enabled = true;
        }

        private void buttonSaveCriteria_Click(object sender, System.EventArgs e)
        {
            // Criteria names must be unique among the selected Criteria container's children.
            foreach (TreeNode tn in mainTree.SelectedNode.Nodes)
            {
                if (tn.Text.Equals(panelCriteria.CriteriaManager.Name))
                {
                    MessageBox.Show(this, "That name has already been used.  Please select a different name.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)mainTree.SelectedNode.Parent.Tag;
            CriteriaManager cm = null;
            try
            {
                // A CutoffManager is rebuilt as a CutoffManager, and any other kind is rebuilt as
                // a TopNManager.
                if (panelCriteria.CriteriaManager is CutoffManager)
                {
                    cm = new CutoffManager((CutoffManager)panelCriteria.CriteriaManager);
                }
                else
                {
                    cm = new TopNManager((TopNManager)panelCriteria.CriteriaManager);
                    // A top-N limit above the row count can be reduced on request. With 50 rows
                    // and MaxN 100, a name containing "100" gets "50" in place of it and MaxN
                    // becomes 50.
                    if (((TopNManager)cm).MaxN > dsi.DataRows.NumRows)
                    {
                        if (MessageBox.Show("Dataset contains only " + dsi.DataRows.NumRows + " row"
                            + (dsi.DataRows.NumRows == 1 ? "" : "s")
                            + ".\nReduce max value to " + dsi.DataRows.NumRows + "?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            cm.Name = cm.Name.Replace(((TopNManager)cm).MaxN.ToString(), dsi.DataRows.NumRows.ToString());
                            ((TopNManager)cm).MaxN = dsi.DataRows.NumRows;
                        }
                    }
                }
            }
            catch
            {
                // Any failure while building the manager leaves the project unchanged.
                MessageBox.Show(this, "Error creating Criteria Manager. \nCheck that functions are valid and criteria have been added", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            dsi.CriteriaManagers.Add(cm);

            TreeNode criteriaNode = new TreeNode(cm.Name);
            criteriaNode.Tag = cm;
            mainTree.SelectedNode.Nodes.Add(criteriaNode);
            mainTree.SelectedNode.Expand();
            mainTree.SelectedNode = criteriaNode;
            // criteriaNode's parent is Criteria and its grandparent is the data set node, where
            // the Distance container is created once a manager exists.
            enableDistanceNode(criteriaNode.Parent.Parent);
        }

        private void buttonSaveScores_Click(object sender, System.EventArgs e)
        {
            // Saves the Score in the selected node's Tag. The handler belongs to the score panel,
            // which AfterSelect shows for Scores nodes.
            SaveFileDialog fd = new SaveFileDialog();
            fd.InitialDirectory = projData.WorkingDir;
            fd.OverwritePrompt = true;
            fd.AddExtension = true;
            fd.FileName = scoresNodeText;
            fd.DefaultExt = "txt";
            fd.Filter = "Tab-Delimited Values (*.txt)|*.txt|Comma Separated Values (*.csv)|*.csv";
            fd.Title = "Save Scores as...";

            if (fd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    ((Score)mainTree.SelectedNode.Tag).Save(fd.FileName);
                }
                catch
                {
                    MessageBox.Show(fd.FileName + "\n cannot be written!", "File Write Error");
                }
            }
            fd.Dispose();
        }

        private void buttonAddScore_Click(object sender, System.EventArgs e)
        {
            TreeNode scNode;
            scNode = null;
            // The target Scores node is either the selected node or the Scores child of a selected
            // grouping. If neither exists, a new Scores node is made under the grouping further
            // down.
            if (mainTree.SelectedNode.Text.Equals(scoresNodeText))
            {
                scNode = mainTree.SelectedNode;
            }
            else if (mainTree.SelectedNode.Tag.GetType().Name.Equals("DataGrouping"))
            {
                foreach (TreeNode tn in mainTree.SelectedNode.Nodes)
                {
                    if (tn.Text.Equals(scoresNodeText))
                    {
                        scNode = tn;
                        break;
                    }
                }
            }

            OpenFileDialog fd = new OpenFileDialog();
            fd.DefaultExt = "txt";
            fd.Filter = "Tab-Delimited Values (*.txt)|*.txt|Comma Separated Values (*.csv)|*.csv|All Files|*";
            fd.InitialDirectory = projData.WorkingDir;
            fd.Title = "Choose a score file";
            fd.CheckFileExists = true;
            fd.Multiselect = false;

            if (fd.ShowDialog() == DialogResult.OK)
            {
                string fileToOpen = fd.FileName;
                Score tempSc = null;
                try
                {
                    // A file that cannot be parsed as a Score ends the handler before anything
                    // changes.
                    tempSc = new Score(fileToOpen);
                }
                catch
                {
                    MessageBox.Show(fileToOpen + "\n cannot be read as a valid score!", "File Read Error");
                    return;
                }
                Score toAdd = null;
                if (scNode != null)
                {
                    try
                    {
                        // The existing scores are copied, any column also present in the file is
                        // dropped, and the file's columns are merged in. {TTest, WGA} plus a file
                        // with {WGA, Fisher} gives {TTest, WGA, Fisher}, with WGA taken from the
                        // file.
                        toAdd = ((Score)scNode.Tag).Copy();

                        for (int i = 0; i < tempSc.NumCols; i++)
                        {
                            try
                            {
                                // GetColIndexFromName throws for a name the copy lacks, and the
                                // empty catch simply skips it.
                                toAdd.RemoveColumn(toAdd.GetColIndexFromName(tempSc.GetColumnName(i)));
                            }
                            catch
                            {
                            }
                        }
                        toAdd.Merge(tempSc);
                    }
                    catch
                    {
                        MessageBox.Show(fileToOpen + "\n cannot be merged!", "Score Merge Error");
                        return;
                    }
                    
                    // Scores node → grouping → Groups → data set. The data set's Scores list swaps
                    // the old Score for the merged one.
                    ProjectData.DataSetInfo tempDSI = (ProjectData.DataSetInfo)scNode.Parent.Parent.Parent.Tag;
                    tempDSI.Scores.Remove(scNode.Tag);
                    scNode.Tag = toAdd;
                    tempDSI.Scores.Add(scNode.Tag);
                }
                else
                {
                    // The selected node is a grouping here. The new Scores node is named after it,
                    // as runScores does, so LoadState can link them again.
                    ProjectData.DataSetInfo tempDSI = (ProjectData.DataSetInfo)mainTree.SelectedNode.Parent.Parent.Tag;
                    scNode = mainTree.SelectedNode.Nodes.Add(scoresNodeText);
                    tempSc.Name = mainTree.SelectedNode.Text;
                    scNode.Tag = tempSc;
                    tempDSI.Scores.Add(tempSc);
                    // The grouping's grandparent is the data set node, which gets a Criteria
                    // container now that a grouping has scores.
                    enableCriteriaNode(mainTree.SelectedNode.Parent.Parent);
                }
                // The merged scores are also written next to the data file as "<grouping>_scores"
                // with the data file's extension, comma-delimited for ".csv" and tab-delimited
                // otherwise.
                ProjectData.DataSetInfo curDsi = (ProjectData.DataSetInfo)scNode.Parent.Parent.Parent.Tag;
                FileInfo curDataFileInfo = new FileInfo(curDsi.DataPath);
                string fileToWrite = curDataFileInfo.DirectoryName + "/" + scNode.Parent.Text + "_scores" + curDataFileInfo.Extension;
                string delimiter = curDataFileInfo.Extension.Equals(".csv") ? "," : "\t";
                try
                {
                    ((Score)scNode.Tag).Save(fileToWrite, delimiter);
                }
                catch
                {
                    MessageBox.Show(fileToWrite + "\n cannot be written!", "File Write Error");
                }
            }

            if (scNode != null)
            {
                // If the Scores node is already selected, AfterSelect is called directly so the
                // score panel shows the new columns.
                if (mainTree.SelectedNode != scNode)
                {
                    mainTree.SelectedNode = scNode;
                }
                else
                {
                    TreeViewEventArgs tvea = new TreeViewEventArgs(scNode);
                    mainTree_AfterSelect(sender, tvea);
                }
            }
        }

        private void checkBoxRaw_CheckedChanged(object sender, EventArgs e)
        {
            // Changes made while the panel is filling its controls are ignored, so loading a data
            // set does not swap its data.
            if (panelDataSet.IsLoading)
            {
                return;
            }

            ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)mainTree.SelectedNode.Tag;
            // The checkbox moves the names skeleton between Data and LoggedData, so only one of
            // the two holds it at a time. Black with Add Log enabled means raw, and blue means
            // logged.
            if (panelDataSet.checkBoxRaw.Checked)
            {
                dsi.Data = dsi.LoggedData;
                dsi.LoggedData = null;
                mainTree.SelectedNode.ForeColor = System.Drawing.Color.Black;
                menuItemAddLog.Enabled = true;
            }
            else
            {
                dsi.LoggedData = dsi.Data;
                dsi.Data = null;
                mainTree.SelectedNode.ForeColor = System.Drawing.Color.Blue;
                menuItemAddLog.Enabled = false;
            }
        }

        /// <summary>
        /// This event handler attempts to use an information set that refers to a column name.
        /// This column header is then used to label the <em>rows</em> of the data set.  
        /// </summary>
        /// <remarks> 
        /// Information sets are NOT positional with respect to rows, they are with respect 
        /// to columns of attibutes. This technique may or may not be reliable
        /// because of this interpretation issue.  There are few results using this idea.
        /// </remarks>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void comboBoxAvgBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty selection, such as when the combo box is cleared, does nothing.
            if (panelDataSet.comboBoxAvgBy.Text.Equals(""))
            {
                return; 
            }

            mainTree.BeginUpdate();
            ProjectData.DataSetInfo tempDsi = (ProjectData.DataSetInfo)mainTree.SelectedNode.Tag;
            ProjectData.DataSetInfo newSet = new ProjectData.DataSetInfo();

            DataGrouping toMake = new DataGrouping();

            // Builds a grouping that maps each entry in the first column of the main information
            // set to its value in the chosen column. A row "S1", "liver" adds S1 to the group
            // "liver".
            int ind = tempDsi.MainSet.GetColIndexFromName(panelDataSet.comboBoxAvgBy.Text);
            for (int i = 0; i < tempDsi.MainSet.NumRows; i++)
            {
                toMake.Add(tempDsi.MainSet.GetDataPoint(i, 0), tempDsi.MainSet.GetDataPoint(i, ind));
            }

            SaveFileDialog fd = new SaveFileDialog();
            fd.InitialDirectory = projData.WorkingDir;
            fd.OverwritePrompt = true;
            fd.AddExtension = true;
            // The suggested name follows the log handler's rule. For example, "expr.txt" gives
            // "expr_average".
            int index = mainTree.SelectedNode.Text.LastIndexOf(".");
            if (index < 0)
            {
                index = mainTree.SelectedNode.Text.Length;
            }
            fd.FileName = "" + (mainTree.SelectedNode.Text.Substring(0, index)) + "_average";
            fd.DefaultExt = "txt";
            fd.Filter = "Tab-Delimited Values (*.txt)|*.txt|Comma Separated Values (*.csv)|*.csv";
            fd.Title = "Save Averages as...";

            if (fd.ShowDialog() == DialogResult.OK)
            {
                IDataSet d = CreateIDataSet(tempDsi.DataPath, datasetType);

                IDataSet newAverages;
                try
                {
                    // Average writes the averaged data to the chosen file and returns it. Only its
                    // column names are kept in the new DataSetInfo.
                    newAverages = d.Average(fd.FileName, toMake);
                }
                catch (Exception ee)
                {
                    MessageBox.Show("Unable to average " + mainTree.SelectedNode.Text + ":\n" + ee.Message, "Averaging Failure");
                    mainTree.EndUpdate();
                    return;
                }
                newSet.DataPath = fd.FileName;
                newSet.Data = new DataSet();
                // The new data set gets its own row list built from the source data set's rows,
                // and its columns come from the averages.
                newSet.DataRows = new DataSet(tempDsi.DataRows);

                for (int r = 0; r < newAverages.NumCols; r++)
                {
                    newSet.Data.AddColumn(newAverages.GetColumnName(r));
                }
                FileInfo fi = new FileInfo(newSet.DataPath);
                TreeNode newNode = new TreeNode(fi.Name);
                newNode.Tag = newSet;
                // The node gets its Groups child before it joins the tree, and its DataSetInfo is
                // added to projData so Save State includes it.
                enableGroupsNode(newNode);
                mainTree.Nodes.Add(newNode);
                projData.DataSetInfos.Add(newSet);
            }
            mainTree.EndUpdate();
        }
        #endregion


        #region Main tree update

        /// <summary>
        /// Determines how various parts of the GUI are updated when the main tree's selected index changes.
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void mainTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Every data-dependent menu item is first disabled and every panel's TabStop cleared.
            // The branches below then turn on only what fits the selected node.
            statusBar.Text = "";
            statusBar.Text = "\\" + e.Node.FullPath;
            menuItemBasicStats.Enabled = false;
            menuItemAddInfoSet.Enabled = false;
            menuItemRemoveDataSet.Enabled = false;
            menuItemGenerateScores.Enabled = false;
            menuItemAddLog.Enabled = false;
            menuItemAddDataGroupings.Enabled = false;
            menuItemRemoveDataGrouping.Enabled = false;
            menuItemAddScore.Enabled = false;
            menuItemAddCriteriaManagers.Enabled = false;
            menuItemRemoveCriteriaManager.Enabled = false;
            menuItemView.Enabled = false;
            menuItemQC.Enabled = false;
            menuItemClusterView.Enabled = false;
            menuItemGenerateClusters.Enabled = false;
            menuItemGenerateRocc.Enabled = false;
            menuItemSwitchView.Visible = true;
            menuItemExportGraphic.Visible = true;
            menuItemEditLabels.Visible = true;
            panelDataSet.TabStop = false;
            panelScore.TabStop = false;
            panelClusterView.TabStop = false;
            panelCriteria.TabStop = false;
            panelDistance.TabStop = false;
            panelDataGrouping.TabStop = false;
            panelChartView.TabStop = false;
            panelMissedView.TabStop = false;
            panelRocView.TabStop = false;
            
            
            if (e.Node.Tag != null)
            {
                // Dispatch uses the Tag's simple type name, so a new subclass does nothing here
                // unless its exact name is added as a case.
                switch (e.Node.Tag.GetType().Name)
                {
                    case "DataSetInfo":
                        menuItemRemoveDataSet.Enabled = true;
                        menuItemBasicStats.Enabled = true;
                        menuItemQC.Enabled = true;
                        menuItemView.Enabled = true;
                        menuItemClusterView.Enabled = true;
                        menuItemAddDataGroupings.Enabled = true;
                        menuItemSwitchView.Visible = false;
                        menuItemExportGraphic.Visible = false;
                        menuItemEditLabels.Visible = false;

                        // Add Log is offered only while the data set has no log file.
                        if (!((ProjectData.DataSetInfo)e.Node.Tag).HasLog)
                        {
                            menuItemAddLog.Enabled = true;
                        }
                        if (((ProjectData.DataSetInfo)e.Node.Tag).DataGroupings.Count > 0)
                        {
                            menuItemGenerateScores.Enabled = true;
                        }
                        // Add InfoSet is offered only until a main information set is attached.
                        if (((ProjectData.DataSetInfo)e.Node.Tag).MainSet == null)
                        {
                            menuItemAddInfoSet.Enabled = true;
                        }

                        // Add Criteria Managers needs a Criteria container, which exists only once
                        // some grouping has scores.
                        foreach (TreeNode tn in e.Node.Nodes)
                        {
                            if (tn.Text == criteriaNodeText)
                            {
                                menuItemAddCriteriaManagers.Enabled = true;
                            }
                        }

                        panelDataSet.LoadDataSetPanel((ProjectData.DataSetInfo)e.Node.Tag);
                        break;

                    // The panel's last argument is true when the grouping has no Scores child yet.
                    case "DataGrouping":
                        menuItemGenerateScores.Enabled = true;
                        menuItemRemoveDataGrouping.Enabled = true;
                        menuItemAddScore.Enabled = true;
                        bool addGrouping = true;

                        foreach (TreeNode tn in e.Node.Nodes)
                        {
                            if (tn.Text.Equals(scoresNodeText))
                            {
                                addGrouping = false;
                                break;

                            }
                        }

                        // A grouping sits under Groups, which sits under the data set node.
                        panelDataGrouping.loadDG((ProjectData.DataSetInfo)e.Node.Parent.Parent.Tag, (DataGrouping)e.Node.Tag, addGrouping);
                        break;

                    // All panels are docked in the same area, so the cluster panel is raised to
                    // the top to be seen.
                    case "ClusterSummary":
                        panelClusterView.setData((ClusterSummary)e.Node.Tag, ((ClusterSummary)e.Node.Tag).RowNode, ((ClusterSummary)e.Node.Tag).ColumnNode);
                        panelClusterView.BringToFront();
                        break;

                    case "Rocc":
                        panelRocView.LoadRoccPanel((Rocc)e.Node.Tag); 
                        break;

                    // The panel is refilled from the stored lines, converting each double to
                    // float, and raised to the top.
                    case "BallGraphSummary":
                        panelBallGraph.resetData();
                        foreach (BallGraphSummary.BallGraphLine tmp in ((BallGraphSummary)e.Node.Tag).lines)
                        {
                            BallGraphPanel.lineStruct ls = new BallGraphPanel.lineStruct();
                            ls.gp1Label = tmp.label1;
                            ls.gp2Label = tmp.label2;
                            ls.gp1Mean = (float)tmp.mean1;
                            ls.gp2Mean = (float)tmp.mean2;
                            ls.gp1Stdev = (float)tmp.stddev1;
                            ls.gp2Stdev = (float)tmp.stddev2;
                            panelBallGraph.lineStructs.Add(ls);
                        }
                        panelBallGraph.ReDraw();
                        panelBallGraph.BringToFront();
                        break; 

                    case "Score":
                        menuItemAddScore.Enabled = true;
                        // A Scores node sits under grouping → Groups → data set, so its
                        // DataSetInfo is three levels up.
                        panelScore.LoadScore((Score)e.Node.Tag, ((ProjectData.DataSetInfo)e.Node.Parent.Parent.Parent.Tag).DataRows, ((ProjectData.DataSetInfo)e.Node.Parent.Parent.Parent.Tag).DataPath);
                        break;

                    case "TopNManager":
                    case "CutoffManager":
                    case "CriteriaManager":
                        menuItemRemoveCriteriaManager.Enabled = true;
                        // A manager sits under Criteria, which sits under the data set node. The
                        // panel receives the score names that every grouping shares.
                        ArrayList allScores2 = populateScores(e.Node.Parent.Parent);
                        panelCriteria.loadCM((CriteriaManager)e.Node.Tag, allScores2);
                        break;

                    case "SummaryPercentages":
                        menuItemView.Enabled = true;
                        menuItemSwitchView.Enabled = false;
                        menuItemGenerateClusters.Enabled = true;
                        menuItemGenerateRocc.Enabled = true; 

                        // Switch Graph View is enabled only when the summary has a missed-training
                        // view to switch to.
                        if (((SummaryPercentages)e.Node.Tag).msv != null)
                        {
                            menuItemSwitchView.Enabled = true;
                        }

                        if (((SummaryPercentages)e.Node.Tag).ChartView == DistanceReport.ChartViewType.MissedTraining)
                        {
                            // The training chart uses the data set's first information set. A
                            // missing set, such as an empty InfoSets list, gives null instead of
                            // failing.
                            InformationSet trainInfoSet = null; // latent fix
                            try
                            {
                                trainInfoSet = (InformationSet)((ProjectData.DataSetInfo)e.Node.Parent.Parent.Tag).InfoSets[0];
                            }
                            catch
                            {
                                trainInfoSet = null;
                            }
                            panelMissedView.LoadMissedChart(((SummaryPercentages)e.Node.Tag).msv, trainInfoSet, true);
                        }
                        else if (((SummaryPercentages)e.Node.Tag).ChartView == DistanceReport.ChartViewType.MissedTesting)
                        {
                            // The testing chart uses the first information set of the data set
                            // that owns the summary's testing grouping, matched by reference. If
                            // none is found or the list is empty, it gets null.
                            InformationSet testInfoSet = null; // latent fix
                            try
                            {
                                bool found = false; 
                                foreach (ProjectData.DataSetInfo dsion in projData.DataSetInfos)
                                {
                                    foreach (DataGrouping dg in dsion.DataGroupings)
                                    {
                                        if (dg == ((SummaryPercentages)e.Node.Tag).testGrp)
                                        {   
                                            testInfoSet = (InformationSet)dsion.InfoSets[0];
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (found)
                                    {
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                                testInfoSet = null;
                            }

                            panelMissedView.LoadMissedChart(((SummaryPercentages)e.Node.Tag).msTv, testInfoSet, false);
                        }
                        else
                        {
                            panelChartView.LoadSummaryPanel((SummaryPercentages)e.Node.Tag);
                        }
                        break;
                }
            }
            else
            {
                switch (e.Node.Text)
                {
                    // Container nodes are told apart by their text. Generate Scores needs at least
                    // one grouping under Groups.
                    case groupsNodeText:
                        menuItemAddDataGroupings.Enabled = true;
                        if (e.Node.Nodes.Count > 0)
                        {
                            menuItemGenerateScores.Enabled = true;
                        }

                        panelDataGrouping.loadDG((ProjectData.DataSetInfo)e.Node.Parent.Tag);
                        break;

                    case criteriaNodeText:
                        menuItemAddCriteriaManagers.Enabled = true;
                        // With no manager selected, the criteria panel opens empty but gets the
                        // shared score names.
                        ArrayList allScores2 = populateScores(e.Node.Parent);
                        panelCriteria.loadCM(null, allScores2);
                        break;

                    case distanceNodeText:
                        // The distance panel gets the whole tree and the session's data set
                        // implementation, and it finds its own data from them.
                        panelDistance.LoadDistancePanel(mainTree, datasetType);
                        break;
                }
            }
        }

        /// <summary>
        /// Iterative function that returns all score names that
        /// are common among all subscores stored in the scores objects.
        /// </summary>
        /// <param name="topNode">data set info node to look through</param>
        /// <returns> set of column names that are present in all DataGroupings of topNode.</returns>
        private ArrayList populateScores(TreeNode topNode)
        {
            // Returns the score column names shared by every Scores node under the data set's
            // groupings, in the order of the first node's columns. Names containing "--k" are left
            // out. Lists {TTest, WGA, TTest--k1} and {TTest, Fisher} give {TTest}. A node that is
            // not a data set gives an empty list.
            ArrayList allScores2 = new ArrayList();
            ArrayList getIntersection = new ArrayList();

            if (topNode.Tag is ProjectData.DataSetInfo)
            {
                foreach (TreeNode tn in topNode.Nodes)
                {
                    if (tn.Text == groupsNodeText)
                    {
                        foreach (TreeNode gp in tn.Nodes)
                        {
                            foreach (TreeNode node in gp.Nodes)
                            {
                                if (node.Text == scoresNodeText)
                                {
                                    allScores2.Add(new ArrayList());
                                    int which = allScores2.Count - 1;

                                    for (int i = 0; i < ((Score)node.Tag).NumCols; i++)
                                    {
                                        ((ArrayList)allScores2[which]).Add(((Score)node.Tag).GetColumnName(i));
                                    }
                                }
                            }
                        }
                    }
                }

                foreach (string maybeAdd in ((ArrayList)allScores2[0]))
                {
                    bool allHaveThisScore = true;
                    if( maybeAdd.IndexOf("--k") == -1 )
                    {
                        foreach (ArrayList toCheck in allScores2)
                        {
                            if (!toCheck.Contains(maybeAdd))
                            {
                                allHaveThisScore = false;
                            }
                        }
                        if (allHaveThisScore)
                        {
                            getIntersection.Add(maybeAdd);
                        }
                    }
                }
            }

            return getIntersection;
        }




        /// <summary>
        /// Defines actions to take place when the delete key is pushed on the mainTree window.
        /// Deletes anything both in and out of the mainTree structure. 
        /// </summary>
        /// <param name="sender">msg source</param>
        /// <param name="e">information</param>
        private void mainTree_keyDown(object sender, KeyEventArgs e)
        {
            // Delete reuses the menu handlers where one exists, and otherwise removes the node and
            // its object from the summary that owns it.
            switch (e.KeyCode)
            {
                case Keys.Delete:
                        if (mainTree.SelectedNode != null && mainTree.SelectedNode.Tag != null)
                        {
                            switch (mainTree.SelectedNode.Tag.GetType().Name)
                            {
                                case "DataSetInfo":
                                    menuItemRemoveDataSet.PerformClick();
                                    break;

                                case "DataGrouping":
                                    menuItemRemoveDataGrouping.PerformClick();
                                    break;

                                // A cluster result sits under its summary node, whose
                                // ClusterResults list also holds it.
                                case "ClusterSummary":
                                    ((SummaryPercentages)mainTree.SelectedNode.Parent.Tag).ClusterResults.Remove(mainTree.SelectedNode.Tag);
                                    mainTree.SelectedNode.Remove();
                                    break;

                                // Clearing RocCurve keeps LoadState from rebuilding the ROC node.
                                case "Rocc":
                                    ((SummaryPercentages)mainTree.SelectedNode.Parent.Tag).RocCurve = null;
                                    mainTree.SelectedNode.Remove();
                                    break;

                                // Scores nodes are not deleted, but the key still counts as
                                // handled.
                                case "Score":
                                    break;

                                case "TopNManager":
                                case "CutoffManager":
                                case "CriteriaManager":
                                    menuItemRemoveCriteriaManager.PerformClick();
                                    break;

                                case "SummaryPercentages":
                                    DialogResult result = MessageBox.Show(this, "Delete run data on disk as well?", "Delete Confirmation", MessageBoxButtons.YesNo);
                                    if (result == DialogResult.Yes)
                                    {
                                        // The run folder is taken as the working directory plus
                                        // the summary name. If it is missing the user may pick a
                                        // folder or cancel, and either way the node is then
                                        // removed.
                                        string dirToDel = projData.WorkingDir + "\\" + ((SummaryPercentages)mainTree.SelectedNode.Tag).Name;
                                        DirectoryInfo directoryInfo = new DirectoryInfo(dirToDel);

                                        if (!directoryInfo.Exists)
                                        {
                                            MessageBox.Show(dirToDel + "\n not found. Please select the directory to delete.", "Directory Not Found");
                                            System.Windows.Forms.FolderBrowserDialog userSetDirectory = new System.Windows.Forms.FolderBrowserDialog();
                                            userSetDirectory.ShowNewFolderButton = false;
                                            userSetDirectory.Description = "Select folder to delete";
                                            if( userSetDirectory.ShowDialog() == DialogResult.OK )
                                            {
                                                directoryInfo = new DirectoryInfo(userSetDirectory.SelectedPath);
                                            }
                                            else
                                            {
                                                directoryInfo = null; 
                                            }
                                        }
                                        if (directoryInfo != null)
                                        {
                                            // Delete(true) removes the folder with everything
                                            // inside it.
                                            directoryInfo.Delete(true);
                                        }
                                    }
                                    removeDistance(mainTree.SelectedNode);
                                    break;
                            }

                            // Marks the key as handled whenever a tagged node was selected.
                            e.Handled = true;
                        }
                        break;
            }
        }

        /// <summary>
        /// Adds dataName to mainTree, returns the new TreeNode added.
        /// </summary>
        /// <param name="dataName">The name of the dataset to add.</param>
        /// <returns></returns>
        private TreeNode addData(string dataName)
        {
            // Convenience overload that tags the new node with a fresh, empty DataSetInfo.
            return addData(dataName, new ProjectData.DataSetInfo());
        }

        /// <summary>
        /// Adds dataName to mainTree, with the <i>ProjectData.DataSetInfo</i> <b>dsi</b>, returns the new TreeNode added.
        /// </summary>
        /// <param name="dataName">The name of the dataset to add.</param>
        /// <param name="dsi">The dataset information to store with this node.</param>
        /// <returns>Returns the new TreeNode added.</returns>
        private TreeNode addData(string dataName, ProjectData.DataSetInfo dsi)
        {
            // Creates the top-level node with its Groups child. It does not add dsi to projData,
            // so each caller does that itself.
            TreeNode newData = new TreeNode(dataName);
            newData.Tag = dsi;

            enableGroupsNode(newData);
            mainTree.Nodes.Add(newData);
            return newData;
        }

        /// <summary>
        /// Removes the selected node from the treeview and from the project data.
        /// <para>
        /// Removes all associated groupings, scores, criteria and distance results objects.
        /// </para>
        /// <para>
        /// Does not delete the node <i>indirectly</i>.
        /// </para>
        /// </summary>
        private void removeData(TreeNode datasetNode)
        {
            // Only nodes tagged with a DataSetInfo are removed. The subtree is dropped with the
            // node, and the DataSetInfo leaves projData.
            if (datasetNode.Tag is ProjectData.DataSetInfo)
            {
                datasetNode.Nodes.Clear();
                projData.DataSetInfos.Remove(datasetNode.Tag);
                datasetNode.Remove();
                panelDataSet.Clear();
            }
        }

        /// <summary>
        /// Creates a group node and adds it to project data, accepts a datasetNode.
        /// </summary>
        /// <param name="datasetNode">The node to add the groupings node to.</param>
        /// <remarks>Returns newly added node (groupsNode), or null.</remarks>
        private TreeNode enableGroupsNode(TreeNode datasetNode)
        {
            // Returns the existing Groups child if there is one, otherwise a newly added one. A
            // node that is not a data set gets null.
            TreeNode groupsNode = null;

            if (datasetNode.Tag is ProjectData.DataSetInfo)
            {
                foreach( TreeNode tn in datasetNode.Nodes )
                {
                    if (tn.Text == groupsNodeText)
                    {
                        return tn;
                    }
                }

                groupsNode = new TreeNode(groupsNodeText);
                datasetNode.Nodes.Add(groupsNode);
            }

            return groupsNode;
        }

        /// <summary>
        /// Disables the Groupings node.
        /// <para>
        /// Remember: this does NOT delete an arbitrary node!
        /// </para>
        /// <param name="datasetNode">The node to remove the groups node from.</param>
        /// </summary>
        private void disableGroupsNode(TreeNode datasetNode)
        {
            // Uses forceRemoveDefault to decide whether groupings are removed as well.
            disableGroupsNode(datasetNode, forceRemoveDefault);
        }

        /// <summary>
        /// Disables the Groupings node.  Remember: this does NOT delete an arbitrary node!
        /// </summary>
        private void disableGroupsNode(TreeNode datasetNode, bool forceRemove)
        {
            // Removes a data set's Groups container and what depends on it.
            if (datasetNode.Tag is ProjectData.DataSetInfo)
            {
                TreeNode groupsNode = null;
                foreach (TreeNode tn in datasetNode.Nodes)
                {
                    if (tn.Text == groupsNodeText)
                    {
                        groupsNode = tn;
                        break; 
                    }
                }
                if (groupsNode == null)
                {
                    return; 
                }

                // The first grouping is removed each time because removal shrinks the collection.
                // Each call also updates the data set's DataGroupings.
                if (forceRemove)
                {
                    while (groupsNode.Nodes.Count > 0)
                    {
                        removeGrouping(groupsNode.Nodes[0], forceRemove);
                    }
                }

                // disableCriteriaNode keeps Criteria while any grouping still has children. The
                // Groups node is then removed and the data set node selected.
                disableCriteriaNode(datasetNode, forceRemove); 
                groupsNode.Remove();

                mainTree.SelectedNode = datasetNode;
            }
        }

        /// <summary>
        /// Creates a grouping node and adds it to project data, accepts a dataNode.
        /// </summary>
        /// <param name="datasetNode">The node to add the groupings node to.</param>
        /// <param name="group">The grouping information to store with this node.</param>
        /// <returns>Returns newly added node (groupingNode), or null if the node already exists.</returns>
        private TreeNode addGrouping(TreeNode datasetNode, DataGrouping group)
        {
            // Adds a grouping under the data set's Groups container and to its DataGroupings list.
            // It returns null without changing anything when a grouping of that name exists or
            // when there is no Groups child.
            TreeNode groupingNode = null;

            if (datasetNode.Tag is ProjectData.DataSetInfo)
            {
                ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)datasetNode.Tag;
                foreach (TreeNode tn in datasetNode. Nodes)
                {
                    if (tn.Text == groupsNodeText)
                    {
                        foreach (TreeNode tn2 in tn.Nodes)
                        {
                            if (tn2.Text == group.Name)
                            {
                                return groupingNode;
                            }
                        }
                        groupingNode = new TreeNode(group.Name);
                        groupingNode.Tag = group;
                        tn.Nodes.Add(groupingNode);
                        dsi.DataGroupings.Add(group);
                        // enableCriteriaNode adds Criteria only once some grouping has a child, so
                        // a new grouping without scores does not add one.
                        enableCriteriaNode(datasetNode);
                        break; 
                    }
                }
            }
            return groupingNode;
        }

        /// <summary>
        /// Removes the selected node from the treeview and from the project data.
        /// <para>
        /// Removes all associated score results.
        /// </para>
        /// <para>
        /// Does not delete the node <i>indirectly</i>.
        /// </para>
        /// </summary>
        private void removeGrouping(TreeNode groupingNode)
        {
            // Uses forceRemoveDefault for the cascade into Criteria.
            removeGrouping(groupingNode, forceRemoveDefault);
        }

        /// <summary>
        /// Removes the selected node from the treeview and from the project data.
        /// </summary>
        private void removeGrouping(TreeNode groupingNode, bool forceRemove)
        {
            // The grouping's parent is Groups and its grandparent the data set node. Only
            // DataGrouping tags are handled.
            if (groupingNode.Tag is DataGrouping)
            {
                TreeNode gNode = groupingNode.Parent;
                ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)gNode.Parent.Tag;

                dsi.DataGroupings.Remove((DataGrouping)groupingNode.Tag);
                // Removing the selected node selects a neighbour, which may be the Criteria node
                // about to lose its scores; the Groups node is selected instead.
                mainTree.SelectedNode = gNode;
                groupingNode.Remove();

                // Criteria is removed only when no remaining grouping has a child node, and when
                // it is, its managers and distances follow.
                disableCriteriaNode(gNode.Parent, forceRemove);
            }
        }

        /// <summary>
        /// Public delegate used to allow multithreaded calling of these two methods. 
        /// </summary>
        internal TreeNode AddNode(TreeNode nodeToAddTo, string nodeName)
        {
            // Appends a child with the given text and returns it. runScores calls it through
            // Control.Invoke using the AddToNode signature.
            return nodeToAddTo.Nodes.Add(nodeName);
        }


        /// <summary>
        /// Adds the specified score to the grouping tree.  Stores score information in the <i>Tag</i>.
        /// </summary>
        /// <param name="groupingNode">The node to add the score node to.</param>
        /// <param name="scores"></param>
        /// <returns>The newly added tree node that stores the score information.</returns>
        private TreeNode addScores(TreeNode groupingNode, Score scores)
        {
            // Adds or replaces the Score under a grouping node. An existing first child is taken
            // as the Scores node, and its old Score leaves the data set's list.
            TreeNode scoreNode = null;
            if (groupingNode.Tag is DataGrouping)
            {
                ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)groupingNode.Parent.Parent.Tag;
                if (groupingNode.Nodes.Count > 0)
                {
                    scoreNode = groupingNode.Nodes[0];
                    dsi.Scores.Remove((Score)scoreNode.Tag);
                }
                else
                {
                    // The first Scores node under a grouping may be what lets the data set get a
                    // Criteria container.
                    scoreNode = new TreeNode(scoresNodeText);
                    groupingNode.Nodes.Add(scoreNode);
                    enableCriteriaNode(groupingNode.Parent.Parent);
                }
                scoreNode.Tag = scores;
                dsi.Scores.Add(scores);
                // Selecting the node raises AfterSelect, which loads the score panel.
                mainTree.SelectedNode = scoreNode;
            }
            return scoreNode;
        }

        /// <summary>
        /// Removes the selected node from the treeview and from the project data.
        /// <para>
        /// Removes all associated scores.
        /// </para>
        /// <para>
        /// Does not delete the node <b>indirectly</b>.
        /// </para>
        /// </summary>
        private void removeScores(TreeNode scoresNode) { removeScores(scoresNode, forceRemoveDefault); }
        /// <summary>
        /// groupNode is the grouping, and its grandparent is the data set node. After the Scores
        /// node is removed, disableCriteriaNode removes Criteria only if no grouping still has a
        /// child.
        /// </summary>
        private void removeScores(TreeNode scoresNode, bool forceRemove)
        {
            if (scoresNode.Tag is Score)
            {
                TreeNode groupNode = scoresNode.Parent;
                ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)groupNode.Parent.Parent.Tag;
                dsi.DataGroupings.Remove((Score)scoresNode.Tag);
                scoresNode.Remove();

                disableCriteriaNode(groupNode.Parent.Parent, forceRemove);
            }
        }

        /// <summary>
        /// Creates a criteria node and adds it to project data.  Accepts a dataset for criteria to be added to.
        /// </summary>
        /// <param name="datasetNode">The node to search for scores in.</param>
        /// <returns>Returns the criteria node, when scores are found successfully.</returns>
        private TreeNode enableCriteriaNode(TreeNode datasetNode)
        {
            // Returns the existing Criteria child, adds one, or returns null. Null comes back when
            // the Groups container is empty or none of its groupings has a child node; for
            // example, two groupings without scores give null. Groups is checked first only
            // because addData adds it before anything else.
            TreeNode criteriaNode = null;

            if (datasetNode.Tag is ProjectData.DataSetInfo)
            {
                ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)datasetNode.Tag;

                foreach (TreeNode tn in datasetNode.Nodes)
                {
                    if (tn.Text == groupsNodeText)
                    {
                        if (tn.Nodes.Count == 0)
                        {
                            return null; // Won't have any scores, even if all scores nodes exist.
                        }
                        else
                        {
                            bool foundNonEmpty = false;
                            foreach (TreeNode nodeToSearch in tn.Nodes)
                            {
                                if (nodeToSearch.Nodes.Count > 0)
                                {
                                    foundNonEmpty = true;
                                }
                            }
                            if (!foundNonEmpty)
                            {
                                return null; 
                            }
                        }
                    }

                    if (tn.Text == criteriaNodeText)
                    {
                        return tn;
                    }
                }

                // Reached only when no Criteria child exists and the Groups checks passed.
                criteriaNode = new TreeNode(criteriaNodeText);
                datasetNode.Nodes.Add(criteriaNode);
            }

            return criteriaNode;
        }

        /// <summary>
        /// Disables the Criteria node.  Remember: this does NOT delete an arbitrary node!  It also deletes
        /// child objects or distances if existant.
        /// </summary>
        /// <param name="datasetNode">The dataset to search for criteria node.</param>
        private void disableCriteriaNode(TreeNode datasetNode)
        {
            disableCriteriaNode(datasetNode, forceRemoveDefault);
        }

        /// <summary>
        /// Disables the Criteria node.  Remember: this does NOT delete an arbitrary node!  It also deletes
        /// child objects or distances if existant.
        /// </summary>
        /// <param name="datasetNode">The dataset to search for criteria node.</param>
        private void disableCriteriaNode(TreeNode datasetNode, bool forceRemove)
        {
            // Removes the Criteria container when no grouping has any child node. With forceRemove
            // its managers are removed first, then Distance, and the data set node is selected.
            if (datasetNode.Tag is ProjectData.DataSetInfo)
            {
                TreeNode criteriaNode = null;

                foreach (TreeNode tn in datasetNode.Nodes)
                {
                    if (tn.Text == groupsNodeText)
                    {
                        foreach (TreeNode tnn in tn.Nodes)
                        {
                            if (tnn.Nodes.Count > 0)
                            {
                                return; // Still have a groupings node
                            }
                        }
                    }

                    if (tn.Text == criteriaNodeText)
                    {
                        criteriaNode = tn;
                    }
                }

                if (criteriaNode == null)
                {
                    return;
                }

                if (forceRemove)
                {
                    // Removing Nodes[0] repeatedly empties the container as each removal shrinks
                    // it. Each call also drops the manager from the data set's list.
                    while (criteriaNode.Nodes.Count > 0)
                    {
                        removeCriteria(criteriaNode.Nodes[0], forceRemove); 
                    }
                }

                // Distance is removed here only if Criteria is now empty. Without forceRemove,
                // remaining managers keep it.
                disableDistanceNode(datasetNode, forceRemove);
                criteriaNode.Remove();
                mainTree.SelectedNode = datasetNode;
            }
        }

        /// <summary>
        /// Creates a criteria node and adds it to project data, accepts a dataNode
        /// for criteria to be added to.
        /// </summary>
        /// <param name="datasetNode">The node to add the criteria node to.</param>
        /// <param name="criteria">The criteria information to store with this node.</param>
        /// <returns>Returns newly added node (criteriaNode), or null if the node already exists.</returns>
        private TreeNode addCriteria(TreeNode datasetNode, CriteriaManager criteria)
        {
            // Adds a manager under Criteria and to the data set's list. It returns null without
            // changing anything when the name exists or when there is no Criteria child.
            TreeNode criteriaNode = null;
            if (datasetNode.Tag is ProjectData.DataSetInfo)
            {
                ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)datasetNode.Tag;

                foreach (TreeNode tn in datasetNode.Nodes)
                {
                    if (tn.Text == criteriaNodeText)
                    {
                        foreach (TreeNode criteriaToLookAt in tn.Nodes)
                        {
                            if (criteriaToLookAt.Text == criteria.Name)
                            {
                                return criteriaNode;
                            }
                        }

                        criteriaNode = new TreeNode(criteria.Name);
                        criteriaNode.Tag = criteria;
                        tn.Nodes.Add(criteriaNode);
                        dsi.CriteriaManagers.Add(criteria);
                        // The first manager is what lets the data set get a Distance container.
                        enableDistanceNode(datasetNode);

                        break;
                    }
                }
            }
            return criteriaNode;
        }

        /// <summary>
        /// Removes the selected node from the treeview and from the project data.
        /// <para>
        /// Removes all associated criteria states.
        /// </para>
        /// <para>
        /// Does not delete the node <i>indirectly</i>.
        /// </para>
        /// </summary>
        private void removeCriteria(TreeNode criteriaNode) { removeCriteria(criteriaNode, forceRemoveDefault); }
        private void removeCriteria(TreeNode criteriaNode, bool forceRemove)
        {
            // The manager sits under Criteria, whose parent is the data set node. Distance is
            // removed once Criteria has no managers left.
            if (criteriaNode.Tag is CriteriaManager)
            {
                TreeNode criteriaContainerNode = criteriaNode.Parent;
                ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)criteriaContainerNode.Parent.Tag;
                dsi.CriteriaManagers.Remove((CriteriaManager)criteriaNode.Tag);
                criteriaNode.Remove();

                disableDistanceNode(criteriaContainerNode.Parent, forceRemove);
            }
        }

        /// <summary>
        /// Creates a distance node and adds it to project data, accepts a dataNode.
        /// for criteria to be added to.
        /// </summary>
        /// <param name="datasetNode">The node to add the distance node to.</param>
        /// <returns>Returns newly added node (distanceNode), or null if the node already exists.</returns>
        private TreeNode enableDistanceNode(TreeNode datasetNode)
        {
            // Returns the existing Distance child or adds one. It returns null when a Criteria
            // container exists but is empty, and it still creates Distance when there is no
            // Criteria child at all.
            TreeNode distanceNode = null;

            if (datasetNode.Tag is ProjectData.DataSetInfo)
            {
                foreach (TreeNode tn in datasetNode.Nodes)
                {
                    if (tn.Text == criteriaNodeText)
                    {
                        if (tn.Nodes.Count == 0)
                        {
                            return null; // Won't have any results, even if Criteria Node exists.
                        }
                    }

                    if (tn.Text == distanceNodeText)
                    {
                        return tn;
                    }
                }

                distanceNode = new TreeNode(distanceNodeText);
                datasetNode.Nodes.Add(distanceNode);
            }

            return distanceNode;
        }

        /// <summary>
        /// Disables the Distance node.  Remember: this does NOT delete an arbitrary node!
        /// </summary>
        private void disableDistanceNode(TreeNode datasetNode)
        {
            disableDistanceNode(datasetNode, forceRemoveDefault);
        }

        /// <summary>
        /// Disables the Distance node.  Remember: this does NOT delete an arbitrary node!
        /// </summary>
        private void disableDistanceNode(TreeNode datasetNode, bool forceRemove)
        {
            // Removes Distance unless the Criteria container still holds managers. With
            // forceRemove, each summary is removed first, and the data set node is then selected.
            if (datasetNode.Tag is ProjectData.DataSetInfo)
            {
                TreeNode distanceNode = null;

                foreach (TreeNode tn in datasetNode.Nodes)
                {
                    if (tn.Text == criteriaNodeText)
                    {
                        if (tn.Nodes.Count > 0)
                        {
                            return; // Still have a criteria node
                        }
                    }

                    if (tn.Text == distanceNodeText)
                    {
                        distanceNode = tn;
                    }
                }

                if (distanceNode == null)
                {
                    return;
                }

                if (forceRemove)
                {
                    while (distanceNode.Nodes.Count > 0)
                    {
                        // removeDistance also drops each summary from SumPcts, which is why the
                        // loop goes through it instead of clearing the node's children.
                        removeDistance(distanceNode.Nodes[0]);
                    }
                }

                distanceNode.Remove();
                mainTree.SelectedNode = datasetNode;
            }
        }

        /// <summary>
        /// Creates a criteria node and adds it to project data, accepts a dataNode
        /// for criteria to be added to.  Does not check for redundant suumary percentages.
        /// </summary>
        /// <param name="datasetNode">The node to add the criteria node to.</param>
        /// <param name="result">The criteria information to store with this node.</param>
        /// <returns></returns>
        private TreeNode addDistance(TreeNode datasetNode, SummaryPercentages result)
        {
            // Adds a summary node under Distance and to the data set's SumPcts, without checking
            // names. It returns null if there is no Distance container.
            TreeNode distanceNode = null;
            if (datasetNode.Tag is ProjectData.DataSetInfo)
            {
                ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)datasetNode.Tag;
                foreach (TreeNode tn in datasetNode.Nodes)
                {
                    if (tn.Text == distanceNodeText)
                    {
                        distanceNode = new TreeNode(result.Name);
                        distanceNode.Tag = result;

                        tn.Nodes.Add(distanceNode);
                        dsi.SumPcts.Add(result);

                        break;
                    }
                }
            }
            return distanceNode;
        }

        /// <summary>
        /// Removes the selected node from the treeview and from the project data.
        /// <para>
        /// Removes all associated distance results.
        /// </para>
        /// <para>
        /// Does not delete the node <i>indirectly</i>.
        /// </para>
        /// </summary>
        private void removeDistance(TreeNode resultNode)
        {
            removeDistance(resultNode, forceRemoveDefault);
        }

        private void removeDistance(TreeNode resultNode, bool forceRemove)
        {
            // Removes a summary node and its SumPcts entry. Its cluster and ROC children leave the
            // tree with it.
            if (resultNode.Tag is SummaryPercentages)
            {
                TreeNode distanceContainerNode = resultNode.Parent;
                ProjectData.DataSetInfo dsi = (ProjectData.DataSetInfo)distanceContainerNode.Parent.Tag;
                dsi.SumPcts.Remove((SummaryPercentages)resultNode.Tag);
                resultNode.Remove();
            }
        }
        #endregion

        #region File I/O engine
        /// <summary>
        /// Needed for I/O operations to enable generics.
        /// </summary>
        public static IDataSet CreateIDataSet(string fileName, DataSetImplementation type)
        {
            // Creates the requested implementation by reflection. An instance is built with no
            // arguments only to get its Type, and then the constructor taking one string is called
            // with fileName. Any value of the enum other than the two below returns null.
            Type t = null;
            if( type == DataSetImplementation.DataSet )
            {
                DataSet ds = new DataSet();
                t = ds.GetType();
            }
            else if( type == DataSetImplementation.MemoryMap )
            {
                MemoryMapDataSet mmds = new MemoryMapDataSet();
                t = mmds.GetType();
            }
            else
            {
                return null; 
            }
            try
            {
                ConstructorInfo ci = t.GetConstructor(new Type[] { fileName.GetType() });
                return (IDataSet)ci.Invoke(new object[] { fileName });
            }
            catch (Exception e)
            {
                // Every failure, including a missing constructor or a read error in the
                // constructor, becomes a plain Exception whose message carries the original
                // message, its stack trace and a fixed suffix.
                throw new Exception(e.Message + e.StackTrace + "\n  Couldn't create IDataSet.");
            }
        }

        /// <summary>
        /// Chooses how data files are held. MemoryMap is chosen automatically for files above
        /// 10,000,000 cells, and the choice then applies for the rest of the session.
        /// </summary>
        public enum DataSetImplementation
        {
            DataSet,
            MemoryMap
        }
        #endregion

        #region QC

        private void menuItemQC_Click(object sender, EventArgs e)
        {
            // The menu is enabled only for data set nodes. The dialog is kept in frmQC for
            // CallQualityControl to read.
            ProjectData.DataSetInfo pdTemp = (ProjectData.DataSetInfo)mainTree.SelectedNode.Tag;
            frmQC = new QcDialog();
            frmQC.LoadDataSetInfo(pdTemp);

            if (frmQC.ShowDialog() == DialogResult.OK)
            {
                // As with score generation, the progress dialog runs CallQualityControl and blocks
                // until it closes.
                DoubleProgress dp = new DoubleProgress();
                DoubleProgress.RunMe qcThread = new DoubleProgress.RunMe(CallQualityControl); 
                dp.SetThreadFunction(qcThread); 
                dp.ShowDialog(this);
            }
        }

        /// <summary>
        /// Runs the QC steps chosen in frmQC on the data set's logged file, with output in a "qc"
        /// folder next to that file. It needs LogPath set, and the selected node must still be the
        /// same data set.
        /// </summary>
        internal void CallQualityControl(DoubleProgress dp)
        {
            ProjectData.DataSetInfo ds = (ProjectData.DataSetInfo)mainTree.SelectedNode.Tag;
            DataSet logged = new DataSet(ds.LogPath);

            FileInfo fi = new FileInfo(ds.LogPath);
            DirectoryInfo dirTemp = new DirectoryInfo(fi.DirectoryName + "/qc/");
            if (!dirTemp.Exists)
            {
                Directory.CreateDirectory(dirTemp.FullName);
            }
            string outPutDirInfo = dirTemp.FullName;

            string refCol = frmQC.InfoColName;
            DataGrouping refGp = new DataGrouping();
            // When a reference column was chosen, it builds a grouping that maps each first-column
            // entry of the main information set to that column's value, as Average By does.
            if (refCol != string.Empty)
            {
                for (int i = 0; i < ds.MainSet.NumRows; i++)
                {
                    refGp.Add(ds.MainSet.GetDataPoint(i, 0), ds.MainSet.GetDataPoint(i, ds.MainSet.GetColIndexFromName(refCol)));
                }
            }

            string agrMethod = frmQC.AgreeMethod;
            string corMethod = frmQC.CorrMethod;
            string iccMethod = frmQC.IccMethod;

            ArrayList refColNames = panelDataSet.GetColumnNames();
            int currentOuter = 0;
            // The outer bar gets one step for each method that is not "none", so 0 to 2 steps.
            int howManyCalcs = 0;
            if (agrMethod != "none") { howManyCalcs++; }
            if (corMethod != "none") { howManyCalcs++; }
            dp.Invoke(dp.setOuterTotal, new object[] { howManyCalcs });
            dp.Invoke(dp.setOuterMessage, new object[] { "Generating Quality Control ..." });

            if (agrMethod != "none")
            {
                // "noGp" with more than one column works from the panel's column names. Every
                // other case uses the reference grouping, which is empty when no column was
                // chosen.
                if (refColNames.Count > 1 && agrMethod == "noGp")
                {
                    QualityControl.GenerateAgreement_NoGp(dp, logged, refColNames, agrMethod, outPutDirInfo);
                }
                else
                {
                    QualityControl.GenerateAgreement(dp, logged, refGp, agrMethod, outPutDirInfo);
                }
                dp.Invoke(dp.setOuter, new object[] { ++currentOuter });
            }

            if (corMethod != "none")
            {
                if (refColNames.Count > 1 && corMethod == "noGp")
                {
                    QualityControl.GenerateCorrelation_NoGp(dp, logged, refColNames, corMethod, outPutDirInfo);
                }
                else
                {
                    QualityControl.GenerateCorrelation(dp, logged, refGp, corMethod, outPutDirInfo);
                }
                dp.Invoke(dp.setOuter, new object[] { ++currentOuter });
            }

            // Closing the form returns control to menuItemQC_Click.
            dp.Invoke(dp.closeForm, new object[] { });
        }
        #endregion

        #region Export PNG
        /// <summary>
        /// Handles OnRunAdded from the summary chart. A positive run id adds a
        /// "BallGraph_&lt;id&gt;" node with that run's means and deviations and saves its image. A
        /// negative id removes the node and image for the matching positive id. For run 3 both use
        /// ".../&lt;summary&gt;/images/BallGraph_rid_3.png" under the working directory.
        /// </summary>
        void panelChartView_OnRunAdded( Object sender, EventArgs e, int runId )
        {
            statusBar.Text = "Sucessful " + runId;
            string curPath = projData.WorkingDir + "/" + mainTree.SelectedNode.Text + "/images/";
            string fileToSave = curPath + "BallGraph_rid_" + Math.Abs(runId) + ".png";
            if (runId > 0)
            {
                SummaryPercentages tempSP = (SummaryPercentages)mainTree.SelectedNode.Tag;
                TreeNode newTN = mainTree.SelectedNode.Nodes.Add("BallGraph_" + runId);
                BallGraphSummary treeNodeTag = new BallGraphSummary();
                // The group means and deviations lists are indexed directly by run id, and group 1
                // and group 2 supply the two ends of the line.
                treeNodeTag.AddLine(tempSP.gp1TrainName, tempSP.gp2TrainName, (double)tempSP.Grp1Means[runId], (double)tempSP.Grp2Means[runId], (double)tempSP.Grp1StdDevs[runId], (double)tempSP.Grp2StdDevs[runId]);
                newTN.Tag = treeNodeTag;
                panelBallGraph.resetData();
                foreach (BallGraphSummary.BallGraphLine tmp in treeNodeTag.lines)
                {
                    BallGraphPanel.lineStruct ls = new BallGraphPanel.lineStruct();
                    ls.gp1Label = tmp.label1;
                    ls.gp2Label = tmp.label2;
                    ls.gp1Mean = (float)tmp.mean1;
                    ls.gp2Mean = (float)tmp.mean2;
                    ls.gp1Stdev = (float)tmp.stddev1;
                    ls.gp2Stdev = (float)tmp.stddev2;
                    panelBallGraph.lineStructs.Add(ls);
                }
                // CreateDirectory does nothing when the folder already exists, so repeated runs
                // can share it.
                Directory.CreateDirectory(curPath);
                panelBallGraph.saveImage(fileToSave, panelBallGraph.imageWidth, panelBallGraph.imageHeight);
            }
            else // if( run Id < 0)
            {
                // Math.Abs turns run -3 into the text "BallGraph_3", the same node and file that
                // run 3 created.
                string nodePreText = "BallGraph_" + Math.Abs(runId); 
                foreach (TreeNode tn in mainTree.SelectedNode.Nodes)
                {
                    if (tn.Text == nodePreText)
                    {
                        tn.Remove();
                        File.Delete(fileToSave);
                    }
                }
            }
        }

        #endregion
    }
}
