/*
 * Edits an OptionData through a modal Windows Forms dialog. The constructor builds the controls
 * and copies the given options into them with ShowOptions, and while the dialog is open only the
 * controls change. Accept, which OK calls, copies the controls back with StoreOptions into the
 * object the caller passed. Load fills only the controls from a file, and Save writes a fresh
 * OptionData built from the controls, so neither touches the caller's object. Cancel closes
 * through its DialogResult without storing anything.
 */
namespace Zalbetia
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// The Options dialog. Its controls start from the OptionData it is given; OK writes them
	/// back into that same object and Cancel leaves it as it was. Load and Save read and write an
	/// options file, starting in the working folder.
	/// </summary>
	public class OptionDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Each check box and NumericUpDown stands for one OptionData property, set in ShowOptions
		/// and read back in StoreOptions, so a new option must be added in both.
		/// </summary>
		private System.Windows.Forms.GroupBox groupBoxGeneral;
		private System.Windows.Forms.CheckBox checkBoxAutoLoadLog;
		private System.Windows.Forms.CheckBox checkBoxAutoLoadInfo;
		private System.Windows.Forms.GroupBox groupBoxTraining;
		private System.Windows.Forms.Label labelNumCrossValidation;
		private System.Windows.Forms.NumericUpDown numericUpDownNumCrossValidation;
		private System.Windows.Forms.CheckBox checkBoxCrossValidationRandom;
		private System.Windows.Forms.Label labelNumDistancePerm;
		private System.Windows.Forms.NumericUpDown numericUpDownNumDistancePerm;
		private System.Windows.Forms.GroupBox groupBoxOutput;
		private System.Windows.Forms.CheckBox checkBoxAutoSaveScr;
		private System.Windows.Forms.CheckBox checkBoxIdvTrainOut;
		private System.Windows.Forms.CheckBox checkBoxIdvTestOut;
		private System.Windows.Forms.CheckBox checkBoxFiltTrainDat;
		private System.Windows.Forms.CheckBox checkBoxFiltTestDat;
		private System.Windows.Forms.GroupBox groupBoxSummaryChart;
		private System.Windows.Forms.CheckBox checkBoxSumChartLocation;
		private System.Windows.Forms.Label labelSumChartWidth;
		private System.Windows.Forms.NumericUpDown numericUpDownSumChartWidth;
		private System.Windows.Forms.Label labelSumChartHeight;
		private System.Windows.Forms.NumericUpDown numericUpDownSumChartHeight;
		private System.Windows.Forms.GroupBox groupBoxCluster;
		private System.Windows.Forms.Label labelClusterWidth;
		private System.Windows.Forms.NumericUpDown numericUpDownClusterWidth;
		private System.Windows.Forms.Label labelClusterHeight;
		private System.Windows.Forms.NumericUpDown numericUpDownClusterHeight;
		private System.Windows.Forms.CheckBox checkBoxMzInc;
		private System.Windows.Forms.CheckBox checkBoxMzLab;
		private System.Windows.Forms.CheckBox checkBoxSpInc;
		private System.Windows.Forms.CheckBox checkBoxSpLab;
		private System.Windows.Forms.CheckBox checkBoxSpGrp;
		private System.Windows.Forms.Button buttonLoad;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The caller's object; only Accept writes to it, so Load and Save leave it alone.
		/// </summary>
		private OptionData opt;
		/// <summary>
		/// Start folder for the Load and Save file dialogs; when null, they open in their own
		/// default folder.
		/// </summary>
		private string workingDir;

		public OptionDialog(OptionData opt, string workingDir)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.opt = opt;
			this.workingDir = workingDir;
			// Needs the controls that InitializeComponent creates, so it runs after it.
			ShowOptions(opt);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose; base.Dispose runs in
			// both cases.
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
			this.groupBoxGeneral = new System.Windows.Forms.GroupBox();
			this.checkBoxAutoLoadLog = new System.Windows.Forms.CheckBox();
			this.checkBoxAutoLoadInfo = new System.Windows.Forms.CheckBox();
			this.groupBoxTraining = new System.Windows.Forms.GroupBox();
			this.labelNumCrossValidation = new System.Windows.Forms.Label();
			this.numericUpDownNumCrossValidation = new System.Windows.Forms.NumericUpDown();
			this.checkBoxCrossValidationRandom = new System.Windows.Forms.CheckBox();
			this.labelNumDistancePerm = new System.Windows.Forms.Label();
			this.numericUpDownNumDistancePerm = new System.Windows.Forms.NumericUpDown();
			this.groupBoxOutput = new System.Windows.Forms.GroupBox();
			this.checkBoxAutoSaveScr = new System.Windows.Forms.CheckBox();
			this.checkBoxIdvTrainOut = new System.Windows.Forms.CheckBox();
			this.checkBoxIdvTestOut = new System.Windows.Forms.CheckBox();
			this.checkBoxFiltTrainDat = new System.Windows.Forms.CheckBox();
			this.checkBoxFiltTestDat = new System.Windows.Forms.CheckBox();
			this.groupBoxSummaryChart = new System.Windows.Forms.GroupBox();
			this.checkBoxSumChartLocation = new System.Windows.Forms.CheckBox();
			this.labelSumChartWidth = new System.Windows.Forms.Label();
			this.numericUpDownSumChartWidth = new System.Windows.Forms.NumericUpDown();
			this.labelSumChartHeight = new System.Windows.Forms.Label();
			this.numericUpDownSumChartHeight = new System.Windows.Forms.NumericUpDown();
			this.groupBoxCluster = new System.Windows.Forms.GroupBox();
			this.labelClusterWidth = new System.Windows.Forms.Label();
			this.numericUpDownClusterWidth = new System.Windows.Forms.NumericUpDown();
			this.labelClusterHeight = new System.Windows.Forms.Label();
			this.numericUpDownClusterHeight = new System.Windows.Forms.NumericUpDown();
			this.checkBoxMzInc = new System.Windows.Forms.CheckBox();
			this.checkBoxMzLab = new System.Windows.Forms.CheckBox();
			this.checkBoxSpInc = new System.Windows.Forms.CheckBox();
			this.checkBoxSpLab = new System.Windows.Forms.CheckBox();
			this.checkBoxSpGrp = new System.Windows.Forms.CheckBox();
			this.buttonLoad = new System.Windows.Forms.Button();
			this.buttonSave = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxGeneral.SuspendLayout();
			this.groupBoxTraining.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumCrossValidation)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumDistancePerm)).BeginInit();
			this.groupBoxOutput.SuspendLayout();
			this.groupBoxSummaryChart.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSumChartWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSumChartHeight)).BeginInit();
			this.groupBoxCluster.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownClusterWidth)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownClusterHeight)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBoxGeneral
			// 
			this.groupBoxGeneral.Controls.Add(this.checkBoxAutoLoadLog);
			this.groupBoxGeneral.Controls.Add(this.checkBoxAutoLoadInfo);
			this.groupBoxGeneral.Location = new System.Drawing.Point(10, 10);
			this.groupBoxGeneral.Name = "groupBoxGeneral";
			this.groupBoxGeneral.Size = new System.Drawing.Size(250, 80);
			this.groupBoxGeneral.TabIndex = 0;
			this.groupBoxGeneral.TabStop = false;
			this.groupBoxGeneral.Text = "General";
			// 
			// checkBoxAutoLoadLog
			// 
			this.checkBoxAutoLoadLog.Location = new System.Drawing.Point(10, 20);
			this.checkBoxAutoLoadLog.Name = "checkBoxAutoLoadLog";
			this.checkBoxAutoLoadLog.Size = new System.Drawing.Size(230, 24);
			this.checkBoxAutoLoadLog.TabIndex = 0;
			this.checkBoxAutoLoadLog.Text = "Auto load logged data";
			// 
			// checkBoxAutoLoadInfo
			// 
			this.checkBoxAutoLoadInfo.Location = new System.Drawing.Point(10, 46);
			this.checkBoxAutoLoadInfo.Name = "checkBoxAutoLoadInfo";
			this.checkBoxAutoLoadInfo.Size = new System.Drawing.Size(230, 24);
			this.checkBoxAutoLoadInfo.TabIndex = 1;
			this.checkBoxAutoLoadInfo.Text = "Auto load info set";
			// 
			// groupBoxTraining
			// 
			this.groupBoxTraining.Controls.Add(this.numericUpDownNumCrossValidation);
			this.groupBoxTraining.Controls.Add(this.checkBoxCrossValidationRandom);
			this.groupBoxTraining.Controls.Add(this.numericUpDownNumDistancePerm);
			this.groupBoxTraining.Controls.Add(this.labelNumCrossValidation);
			this.groupBoxTraining.Controls.Add(this.labelNumDistancePerm);
			this.groupBoxTraining.Location = new System.Drawing.Point(10, 100);
			this.groupBoxTraining.Name = "groupBoxTraining";
			this.groupBoxTraining.Size = new System.Drawing.Size(250, 110);
			this.groupBoxTraining.TabIndex = 1;
			this.groupBoxTraining.TabStop = false;
			this.groupBoxTraining.Text = "Training Method";
			// 
			// labelNumCrossValidation
			// 
			this.labelNumCrossValidation.Location = new System.Drawing.Point(10, 22);
			this.labelNumCrossValidation.Name = "labelNumCrossValidation";
			this.labelNumCrossValidation.Size = new System.Drawing.Size(150, 20);
			this.labelNumCrossValidation.Text = "Cross validations";
			// 
			// numericUpDownNumCrossValidation
			// 
			this.numericUpDownNumCrossValidation.Location = new System.Drawing.Point(160, 20);
			this.numericUpDownNumCrossValidation.Maximum = new decimal(new int[] {2147483647, 0, 0, 0});
			this.numericUpDownNumCrossValidation.Name = "numericUpDownNumCrossValidation";
			this.numericUpDownNumCrossValidation.Size = new System.Drawing.Size(80, 22);
			this.numericUpDownNumCrossValidation.TabIndex = 0;
			// 
			// checkBoxCrossValidationRandom
			// 
			this.checkBoxCrossValidationRandom.Location = new System.Drawing.Point(10, 50);
			this.checkBoxCrossValidationRandom.Name = "checkBoxCrossValidationRandom";
			this.checkBoxCrossValidationRandom.Size = new System.Drawing.Size(230, 24);
			this.checkBoxCrossValidationRandom.TabIndex = 1;
			this.checkBoxCrossValidationRandom.Text = "Cross validation random";
			// 
			// labelNumDistancePerm
			// 
			this.labelNumDistancePerm.Location = new System.Drawing.Point(10, 78);
			this.labelNumDistancePerm.Name = "labelNumDistancePerm";
			this.labelNumDistancePerm.Size = new System.Drawing.Size(150, 20);
			this.labelNumDistancePerm.Text = "Distance permutations";
			// 
			// numericUpDownNumDistancePerm
			// 
			this.numericUpDownNumDistancePerm.Location = new System.Drawing.Point(160, 76);
			this.numericUpDownNumDistancePerm.Maximum = new decimal(new int[] {2147483647, 0, 0, 0});
			this.numericUpDownNumDistancePerm.Name = "numericUpDownNumDistancePerm";
			this.numericUpDownNumDistancePerm.Size = new System.Drawing.Size(80, 22);
			this.numericUpDownNumDistancePerm.TabIndex = 2;
			// 
			// groupBoxOutput
			// 
			this.groupBoxOutput.Controls.Add(this.checkBoxAutoSaveScr);
			this.groupBoxOutput.Controls.Add(this.checkBoxIdvTrainOut);
			this.groupBoxOutput.Controls.Add(this.checkBoxIdvTestOut);
			this.groupBoxOutput.Controls.Add(this.checkBoxFiltTrainDat);
			this.groupBoxOutput.Controls.Add(this.checkBoxFiltTestDat);
			this.groupBoxOutput.Location = new System.Drawing.Point(10, 220);
			this.groupBoxOutput.Name = "groupBoxOutput";
			this.groupBoxOutput.Size = new System.Drawing.Size(250, 160);
			this.groupBoxOutput.TabIndex = 2;
			this.groupBoxOutput.TabStop = false;
			this.groupBoxOutput.Text = "Output Types";
			// 
			// checkBoxAutoSaveScr
			// 
			this.checkBoxAutoSaveScr.Location = new System.Drawing.Point(10, 20);
			this.checkBoxAutoSaveScr.Name = "checkBoxAutoSaveScr";
			this.checkBoxAutoSaveScr.Size = new System.Drawing.Size(230, 24);
			this.checkBoxAutoSaveScr.TabIndex = 0;
			this.checkBoxAutoSaveScr.Text = "Auto save scores";
			// 
			// checkBoxIdvTrainOut
			// 
			this.checkBoxIdvTrainOut.Location = new System.Drawing.Point(10, 46);
			this.checkBoxIdvTrainOut.Name = "checkBoxIdvTrainOut";
			this.checkBoxIdvTrainOut.Size = new System.Drawing.Size(230, 24);
			this.checkBoxIdvTrainOut.TabIndex = 1;
			this.checkBoxIdvTrainOut.Text = "Individual training output";
			// 
			// checkBoxIdvTestOut
			// 
			this.checkBoxIdvTestOut.Location = new System.Drawing.Point(10, 72);
			this.checkBoxIdvTestOut.Name = "checkBoxIdvTestOut";
			this.checkBoxIdvTestOut.Size = new System.Drawing.Size(230, 24);
			this.checkBoxIdvTestOut.TabIndex = 2;
			this.checkBoxIdvTestOut.Text = "Individual testing output";
			// 
			// checkBoxFiltTrainDat
			// 
			this.checkBoxFiltTrainDat.Location = new System.Drawing.Point(10, 98);
			this.checkBoxFiltTrainDat.Name = "checkBoxFiltTrainDat";
			this.checkBoxFiltTrainDat.Size = new System.Drawing.Size(230, 24);
			this.checkBoxFiltTrainDat.TabIndex = 3;
			this.checkBoxFiltTrainDat.Text = "Filtered training data";
			// 
			// checkBoxFiltTestDat
			// 
			this.checkBoxFiltTestDat.Location = new System.Drawing.Point(10, 124);
			this.checkBoxFiltTestDat.Name = "checkBoxFiltTestDat";
			this.checkBoxFiltTestDat.Size = new System.Drawing.Size(230, 24);
			this.checkBoxFiltTestDat.TabIndex = 4;
			this.checkBoxFiltTestDat.Text = "Filtered testing data";
			// 
			// groupBoxSummaryChart
			// 
			this.groupBoxSummaryChart.Controls.Add(this.checkBoxSumChartLocation);
			this.groupBoxSummaryChart.Controls.Add(this.numericUpDownSumChartWidth);
			this.groupBoxSummaryChart.Controls.Add(this.numericUpDownSumChartHeight);
			this.groupBoxSummaryChart.Controls.Add(this.labelSumChartWidth);
			this.groupBoxSummaryChart.Controls.Add(this.labelSumChartHeight);
			this.groupBoxSummaryChart.Location = new System.Drawing.Point(270, 10);
			this.groupBoxSummaryChart.Name = "groupBoxSummaryChart";
			this.groupBoxSummaryChart.Size = new System.Drawing.Size(250, 110);
			this.groupBoxSummaryChart.TabIndex = 3;
			this.groupBoxSummaryChart.TabStop = false;
			this.groupBoxSummaryChart.Text = "Summary Chart";
			// 
			// checkBoxSumChartLocation
			// 
			this.checkBoxSumChartLocation.Location = new System.Drawing.Point(10, 20);
			this.checkBoxSumChartLocation.Name = "checkBoxSumChartLocation";
			this.checkBoxSumChartLocation.Size = new System.Drawing.Size(230, 24);
			this.checkBoxSumChartLocation.TabIndex = 0;
			this.checkBoxSumChartLocation.Text = "In the distance output folder";
			// 
			// labelSumChartWidth
			// 
			this.labelSumChartWidth.Location = new System.Drawing.Point(10, 48);
			this.labelSumChartWidth.Name = "labelSumChartWidth";
			this.labelSumChartWidth.Size = new System.Drawing.Size(150, 20);
			this.labelSumChartWidth.Text = "Width (pixels)";
			// 
			// numericUpDownSumChartWidth
			// 
			this.numericUpDownSumChartWidth.Location = new System.Drawing.Point(160, 46);
			this.numericUpDownSumChartWidth.Maximum = new decimal(new int[] {2147483647, 0, 0, 0});
			this.numericUpDownSumChartWidth.Name = "numericUpDownSumChartWidth";
			this.numericUpDownSumChartWidth.Size = new System.Drawing.Size(80, 22);
			this.numericUpDownSumChartWidth.TabIndex = 1;
			// 
			// labelSumChartHeight
			// 
			this.labelSumChartHeight.Location = new System.Drawing.Point(10, 78);
			this.labelSumChartHeight.Name = "labelSumChartHeight";
			this.labelSumChartHeight.Size = new System.Drawing.Size(150, 20);
			this.labelSumChartHeight.Text = "Height (pixels)";
			// 
			// numericUpDownSumChartHeight
			// 
			this.numericUpDownSumChartHeight.Location = new System.Drawing.Point(160, 76);
			this.numericUpDownSumChartHeight.Maximum = new decimal(new int[] {2147483647, 0, 0, 0});
			this.numericUpDownSumChartHeight.Name = "numericUpDownSumChartHeight";
			this.numericUpDownSumChartHeight.Size = new System.Drawing.Size(80, 22);
			this.numericUpDownSumChartHeight.TabIndex = 2;
			// 
			// groupBoxCluster
			// 
			this.groupBoxCluster.Controls.Add(this.numericUpDownClusterWidth);
			this.groupBoxCluster.Controls.Add(this.numericUpDownClusterHeight);
			this.groupBoxCluster.Controls.Add(this.checkBoxMzInc);
			this.groupBoxCluster.Controls.Add(this.checkBoxMzLab);
			this.groupBoxCluster.Controls.Add(this.checkBoxSpInc);
			this.groupBoxCluster.Controls.Add(this.checkBoxSpLab);
			this.groupBoxCluster.Controls.Add(this.checkBoxSpGrp);
			this.groupBoxCluster.Controls.Add(this.labelClusterWidth);
			this.groupBoxCluster.Controls.Add(this.labelClusterHeight);
			this.groupBoxCluster.Location = new System.Drawing.Point(270, 130);
			this.groupBoxCluster.Name = "groupBoxCluster";
			this.groupBoxCluster.Size = new System.Drawing.Size(250, 250);
			this.groupBoxCluster.TabIndex = 4;
			this.groupBoxCluster.TabStop = false;
			this.groupBoxCluster.Text = "Cluster";
			// 
			// labelClusterWidth
			// 
			this.labelClusterWidth.Location = new System.Drawing.Point(10, 22);
			this.labelClusterWidth.Name = "labelClusterWidth";
			this.labelClusterWidth.Size = new System.Drawing.Size(150, 20);
			this.labelClusterWidth.Text = "Width (pixels)";
			// 
			// numericUpDownClusterWidth
			// 
			this.numericUpDownClusterWidth.Location = new System.Drawing.Point(160, 20);
			this.numericUpDownClusterWidth.Maximum = new decimal(new int[] {2147483647, 0, 0, 0});
			this.numericUpDownClusterWidth.Name = "numericUpDownClusterWidth";
			this.numericUpDownClusterWidth.Size = new System.Drawing.Size(80, 22);
			this.numericUpDownClusterWidth.TabIndex = 0;
			// 
			// labelClusterHeight
			// 
			this.labelClusterHeight.Location = new System.Drawing.Point(10, 52);
			this.labelClusterHeight.Name = "labelClusterHeight";
			this.labelClusterHeight.Size = new System.Drawing.Size(150, 20);
			this.labelClusterHeight.Text = "Height (pixels)";
			// 
			// numericUpDownClusterHeight
			// 
			this.numericUpDownClusterHeight.Location = new System.Drawing.Point(160, 50);
			this.numericUpDownClusterHeight.Maximum = new decimal(new int[] {2147483647, 0, 0, 0});
			this.numericUpDownClusterHeight.Name = "numericUpDownClusterHeight";
			this.numericUpDownClusterHeight.Size = new System.Drawing.Size(80, 22);
			this.numericUpDownClusterHeight.TabIndex = 1;
			// 
			// checkBoxMzInc
			// 
			this.checkBoxMzInc.Location = new System.Drawing.Point(10, 80);
			this.checkBoxMzInc.Name = "checkBoxMzInc";
			this.checkBoxMzInc.Size = new System.Drawing.Size(230, 24);
			this.checkBoxMzInc.TabIndex = 2;
			this.checkBoxMzInc.Text = "Mz value include cluster";
			// 
			// checkBoxMzLab
			// 
			this.checkBoxMzLab.Location = new System.Drawing.Point(10, 106);
			this.checkBoxMzLab.Name = "checkBoxMzLab";
			this.checkBoxMzLab.Size = new System.Drawing.Size(230, 24);
			this.checkBoxMzLab.TabIndex = 3;
			this.checkBoxMzLab.Text = "Mz value with labels";
			// 
			// checkBoxSpInc
			// 
			this.checkBoxSpInc.Location = new System.Drawing.Point(10, 132);
			this.checkBoxSpInc.Name = "checkBoxSpInc";
			this.checkBoxSpInc.Size = new System.Drawing.Size(230, 24);
			this.checkBoxSpInc.TabIndex = 4;
			this.checkBoxSpInc.Text = "Spectra include cluster";
			// 
			// checkBoxSpLab
			// 
			this.checkBoxSpLab.Location = new System.Drawing.Point(10, 158);
			this.checkBoxSpLab.Name = "checkBoxSpLab";
			this.checkBoxSpLab.Size = new System.Drawing.Size(230, 24);
			this.checkBoxSpLab.TabIndex = 5;
			this.checkBoxSpLab.Text = "Spectra with labels";
			// 
			// checkBoxSpGrp
			// 
			this.checkBoxSpGrp.Location = new System.Drawing.Point(10, 184);
			this.checkBoxSpGrp.Name = "checkBoxSpGrp";
			this.checkBoxSpGrp.Size = new System.Drawing.Size(230, 24);
			this.checkBoxSpGrp.TabIndex = 6;
			this.checkBoxSpGrp.Text = "Spectra with group coloration";
			// 
			// buttonLoad
			// 
			this.buttonLoad.Location = new System.Drawing.Point(10, 392);
			this.buttonLoad.Name = "buttonLoad";
			this.buttonLoad.Size = new System.Drawing.Size(80, 24);
			this.buttonLoad.TabIndex = 5;
			this.buttonLoad.Text = "Load...";
			this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(95, 392);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(80, 24);
			this.buttonSave.TabIndex = 6;
			this.buttonSave.Text = "Save...";
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(355, 392);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 24);
			this.buttonOK.TabIndex = 7;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(440, 392);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 8;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			// 
			// OptionDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(530, 426);
			this.Controls.Add(this.groupBoxGeneral);
			this.Controls.Add(this.groupBoxTraining);
			this.Controls.Add(this.groupBoxOutput);
			this.Controls.Add(this.groupBoxSummaryChart);
			this.Controls.Add(this.groupBoxCluster);
			this.Controls.Add(this.buttonLoad);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownClusterHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownClusterWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSumChartHeight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSumChartWidth)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumDistancePerm)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownNumCrossValidation)).EndInit();
			this.groupBoxGeneral.ResumeLayout(false);
			this.groupBoxTraining.ResumeLayout(false);
			this.groupBoxOutput.ResumeLayout(false);
			this.groupBoxSummaryChart.ResumeLayout(false);
			this.groupBoxCluster.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Sets the controls from the options.
		/// </summary>
		private void ShowOptions(OptionData opt)
		{
			this.checkBoxAutoLoadLog.Checked = opt.AutoLoadLog;
			this.checkBoxAutoLoadInfo.Checked = opt.AutoLoadInfo;
			// These controls accept 0 to int.MaxValue, since Minimum stays at its default 0; an
			// option value outside that range throws ArgumentOutOfRangeException.
			this.numericUpDownNumCrossValidation.Value = opt.NumCrossValidation;
			this.checkBoxCrossValidationRandom.Checked = opt.CrossValidationRandom;
			this.numericUpDownNumDistancePerm.Value = opt.NumDistancePerm;
			this.checkBoxAutoSaveScr.Checked = opt.AutoSaveScr;
			this.checkBoxIdvTrainOut.Checked = opt.IdvTrainOut;
			this.checkBoxIdvTestOut.Checked = opt.IdvTestOut;
			this.checkBoxFiltTrainDat.Checked = opt.FiltTrainDat;
			this.checkBoxFiltTestDat.Checked = opt.FiltTestDat;
			this.checkBoxSumChartLocation.Checked = opt.SumChartLocation;
			this.numericUpDownSumChartWidth.Value = opt.SumChartWidth;
			this.numericUpDownSumChartHeight.Value = opt.SumChartHeight;
			this.numericUpDownClusterWidth.Value = opt.ClusterWidth;
			this.numericUpDownClusterHeight.Value = opt.ClusterHeight;
			this.checkBoxMzInc.Checked = opt.MzInc;
			this.checkBoxMzLab.Checked = opt.MzLab;
			this.checkBoxSpInc.Checked = opt.SpInc;
			this.checkBoxSpLab.Checked = opt.SpLab;
			this.checkBoxSpGrp.Checked = opt.SpGrp;
		}

		/// <summary>
		/// Writes the controls' values into the options.
		/// </summary>
		private void StoreOptions(OptionData opt)
		{
			opt.AutoLoadLog = this.checkBoxAutoLoadLog.Checked;
			opt.AutoLoadInfo = this.checkBoxAutoLoadInfo.Checked;
			// Maximum is int.MaxValue and no decimal places are set, so the cast keeps the whole
			// value without overflow.
			opt.NumCrossValidation = (int)this.numericUpDownNumCrossValidation.Value;
			opt.CrossValidationRandom = this.checkBoxCrossValidationRandom.Checked;
			opt.NumDistancePerm = (int)this.numericUpDownNumDistancePerm.Value;
			opt.AutoSaveScr = this.checkBoxAutoSaveScr.Checked;
			opt.IdvTrainOut = this.checkBoxIdvTrainOut.Checked;
			opt.IdvTestOut = this.checkBoxIdvTestOut.Checked;
			opt.FiltTrainDat = this.checkBoxFiltTrainDat.Checked;
			opt.FiltTestDat = this.checkBoxFiltTestDat.Checked;
			opt.SumChartLocation = this.checkBoxSumChartLocation.Checked;
			opt.SumChartWidth = (int)this.numericUpDownSumChartWidth.Value;
			opt.SumChartHeight = (int)this.numericUpDownSumChartHeight.Value;
			opt.ClusterWidth = (int)this.numericUpDownClusterWidth.Value;
			opt.ClusterHeight = (int)this.numericUpDownClusterHeight.Value;
			opt.MzInc = this.checkBoxMzInc.Checked;
			opt.MzLab = this.checkBoxMzLab.Checked;
			opt.SpInc = this.checkBoxSpInc.Checked;
			opt.SpLab = this.checkBoxSpLab.Checked;
			opt.SpGrp = this.checkBoxSpGrp.Checked;
		}

		/// <summary>
		/// Shows the options of the file; they reach the caller's options only with OK.
		/// </summary>
		internal void LoadOptions(string path)
		{
			// If reading the file throws, ShowOptions is never reached and the controls keep what
			// they showed; buttonLoad_Click reports the error.
			ShowOptions(new OptionData(path));
		}

		/// <summary>
		/// Saves the options as the controls show them.
		/// </summary>
		internal void SaveOptions(string path)
		{
			// A fresh object, so the caller's options stay untouched; any property with no control
			// here is saved as a new OptionData holds it.
			OptionData shown = new OptionData();
			StoreOptions(shown);
			shown.Save(path);
		}

		internal void Accept()
		{
			// Writes into the same object passed to the constructor, so the caller sees the new
			// values without copying them.
			StoreOptions(opt);
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			Accept();
			// ShowDialog then returns OK to the caller, which tells it that opt has changed.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void buttonLoad_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog fd = new OpenFileDialog();
			fd.Title = "Load Options...";
			fd.Filter = "Option files (*.opt)|*.opt|All files (*.*)|*.*";
			if (workingDir != null)
				fd.InitialDirectory = workingDir;
			// Errors from the file dialog or from reading the file show in a message box instead
			// of leaving the click handler.
			try
			{
				if (fd.ShowDialog() == DialogResult.OK)
					LoadOptions(fd.FileName);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog fd = new SaveFileDialog();
			fd.Title = "Save Options...";
			fd.Filter = "Option files (*.opt)|*.opt|All files (*.*)|*.*";
			// With AddExtension, a name typed without an extension gets ".opt"; for example,
			// "run1" is saved as "run1.opt".
			fd.DefaultExt = "opt";
			fd.AddExtension = true;
			if (workingDir != null)
				fd.InitialDirectory = workingDir;
			try
			{
				// Cancelling the file dialog saves nothing.
				if (fd.ShowDialog() == DialogResult.OK)
					SaveOptions(fd.FileName);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
