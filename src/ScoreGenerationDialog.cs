/*
 * A modal dialog that lets the user pick which scores to generate and hands the picks back as a
 * list of strings. The constructor builds the controls, then setChecks sets the defaults from the
 * data set info, then MoreInitialization hides the cross-validation group. The CheckedChanged
 * handlers keep dependent controls in step: T-Test governs Permutation, Permutation governs
 * Family-wise, and cross-validation governs Permutation and Hu-Wright. Clicking Generate appends
 * one string per checked option to results, and the caller reads that list with GetResults after
 * the dialog closes with OK.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;


namespace Zalbetia{
	public class ScoreGenerationDialog : System.Windows.Forms.Form{
		private System.Windows.Forms.CheckBox checkFisher;
		private System.Windows.Forms.CheckBox checkWilcoxon;
		private System.Windows.Forms.CheckBox checkTtest;
		private System.Windows.Forms.CheckBox checkWga;
		private System.Windows.Forms.CheckBox checkInfo;
		private System.Windows.Forms.Button buttonGenerate;
		private System.Windows.Forms.Button buttonNo;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox checkSam;
		private System.Windows.Forms.CheckBox checkKS;
		private System.Windows.Forms.CheckBox checkHu;
		private System.Windows.Forms.CheckBox checkPttest;
		private System.Windows.Forms.NumericUpDown nudPttest;
		private System.Windows.Forms.CheckBox checkBoxCrossValidation;
		private System.Windows.Forms.NumericUpDown nudCrossValidation;
		private System.Windows.Forms.CheckBox checkBoxCrossValidationRandom;
		private System.Windows.Forms.GroupBox groupBoxGenomicProteomic;
		private System.Windows.Forms.GroupBox groupBoxProteomic;
		private System.Windows.Forms.GroupBox groupBoxCrossValidation;
		private System.Windows.Forms.CheckBox checkFDR;
		private System.Windows.Forms.GroupBox groupBoxGenomic;
		/// <summary>
		/// Only buttonGenerate_Click adds to this list, so it stays empty if the dialog is
		/// cancelled and callers get an empty list rather than null.
		/// </summary>
		ArrayList results = new ArrayList();
		private System.ComponentModel.Container components = null;

		public ScoreGenerationDialog( ProjectData.DataSetInfo dsi ){
			InitializeComponent();
			setChecks( dsi );
			// Runs after setChecks, so the cross-validation group is hidden whatever setChecks
			// left in it.
			MoreInitialization();
		}

		private void MoreInitialization(){
			groupBoxCrossValidation.Visible = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ){
			if( disposing && (components != null) ){
				components.Dispose();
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
			this.checkFisher = new System.Windows.Forms.CheckBox();
			this.checkWilcoxon = new System.Windows.Forms.CheckBox();
			this.checkTtest = new System.Windows.Forms.CheckBox();
			this.checkWga = new System.Windows.Forms.CheckBox();
			this.checkInfo = new System.Windows.Forms.CheckBox();
			this.groupBoxGenomicProteomic = new System.Windows.Forms.GroupBox();
			this.checkFDR = new System.Windows.Forms.CheckBox();
			this.nudPttest = new System.Windows.Forms.NumericUpDown();
			this.checkPttest = new System.Windows.Forms.CheckBox();
			this.checkSam = new System.Windows.Forms.CheckBox();
			this.checkKS = new System.Windows.Forms.CheckBox();
			this.checkHu = new System.Windows.Forms.CheckBox();
			this.buttonGenerate = new System.Windows.Forms.Button();
			this.buttonNo = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxProteomic = new System.Windows.Forms.GroupBox();
			this.groupBoxCrossValidation = new System.Windows.Forms.GroupBox();
			this.checkBoxCrossValidationRandom = new System.Windows.Forms.CheckBox();
			this.nudCrossValidation = new System.Windows.Forms.NumericUpDown();
			this.checkBoxCrossValidation = new System.Windows.Forms.CheckBox();
			this.groupBoxGenomic = new System.Windows.Forms.GroupBox();
			this.groupBoxGenomicProteomic.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudPttest)).BeginInit();
			this.groupBoxProteomic.SuspendLayout();
			this.groupBoxCrossValidation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudCrossValidation)).BeginInit();
			this.groupBoxGenomic.SuspendLayout();
			this.SuspendLayout();
			// 
			// checkFisher
			// 
			this.checkFisher.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.checkFisher.Location = new System.Drawing.Point(8, 16);
			this.checkFisher.Name = "checkFisher";
			this.checkFisher.Size = new System.Drawing.Size(144, 16);
			this.checkFisher.TabIndex = 0;
			this.checkFisher.Text = "Fisher";
			// 
			// checkWilcoxon
			// 
			this.checkWilcoxon.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.checkWilcoxon.Location = new System.Drawing.Point(8, 32);
			this.checkWilcoxon.Name = "checkWilcoxon";
			this.checkWilcoxon.Size = new System.Drawing.Size(144, 16);
			this.checkWilcoxon.TabIndex = 1;
			this.checkWilcoxon.Text = "Wilcoxon";
			// 
			// checkTtest
			// 
			this.checkTtest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.checkTtest.Location = new System.Drawing.Point(8, 64);
			this.checkTtest.Name = "checkTtest";
			this.checkTtest.Size = new System.Drawing.Size(144, 16);
			this.checkTtest.TabIndex = 2;
			this.checkTtest.Text = "T-Test";
			this.checkTtest.CheckedChanged += new System.EventHandler(this.checkTtest_CheckedChanged);
			// 
			// checkWga
			// 
			this.checkWga.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.checkWga.Location = new System.Drawing.Point(8, 144);
			this.checkWga.Name = "checkWga";
			this.checkWga.Size = new System.Drawing.Size(144, 16);
			this.checkWga.TabIndex = 3;
			this.checkWga.Text = "WGA";
			// 
			// checkInfo
			// 
			this.checkInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.checkInfo.Location = new System.Drawing.Point(8, 16);
			this.checkInfo.Name = "checkInfo";
			this.checkInfo.Size = new System.Drawing.Size(144, 16);
			this.checkInfo.TabIndex = 4;
			this.checkInfo.Text = "Info";
			// 
			// groupBoxGenomicProteomic
			// 
			this.groupBoxGenomicProteomic.Controls.Add(this.checkFDR);
			this.groupBoxGenomicProteomic.Controls.Add(this.nudPttest);
			this.groupBoxGenomicProteomic.Controls.Add(this.checkPttest);
			this.groupBoxGenomicProteomic.Controls.Add(this.checkTtest);
			this.groupBoxGenomicProteomic.Controls.Add(this.checkWga);
			this.groupBoxGenomicProteomic.Controls.Add(this.checkInfo);
			this.groupBoxGenomicProteomic.Controls.Add(this.checkSam);
			this.groupBoxGenomicProteomic.Controls.Add(this.checkKS);
			this.groupBoxGenomicProteomic.Location = new System.Drawing.Point(8, 32);
			this.groupBoxGenomicProteomic.Name = "groupBoxGenomicProteomic";
			this.groupBoxGenomicProteomic.Size = new System.Drawing.Size(160, 168);
			this.groupBoxGenomicProteomic.TabIndex = 5;
			this.groupBoxGenomicProteomic.TabStop = false;
			this.groupBoxGenomicProteomic.Text = "MicroArray and MassSpec";
			// 
			// checkFDR
			// 
			this.checkFDR.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.checkFDR.Location = new System.Drawing.Point(56, 120);
			this.checkFDR.Name = "checkFDR";
			this.checkFDR.Size = new System.Drawing.Size(96, 16);
			this.checkFDR.TabIndex = 9;
			this.checkFDR.Text = "Family-wise";
			// 
			// nudPttest
			// 
			this.nudPttest.Increment = new System.Decimal(new int[] {
																		1000,
																		0,
																		0,
																		0});
			this.nudPttest.Location = new System.Drawing.Point(56, 96);
			this.nudPttest.Maximum = new System.Decimal(new int[] {
																	  100000,
																	  0,
																	  0,
																	  0});
			this.nudPttest.Name = "nudPttest";
			this.nudPttest.Size = new System.Drawing.Size(80, 20);
			this.nudPttest.TabIndex = 8;
			this.nudPttest.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.nudPttest.Value = new System.Decimal(new int[] {
																	10000,
																	0,
																	0,
																	0});
			// 
			// checkPttest
			// 
			this.checkPttest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.checkPttest.Location = new System.Drawing.Point(32, 80);
			this.checkPttest.Name = "checkPttest";
			this.checkPttest.Size = new System.Drawing.Size(120, 16);
			this.checkPttest.TabIndex = 7;
			this.checkPttest.Text = "Permutation";
			this.checkPttest.CheckedChanged += new System.EventHandler(this.checkPttest_CheckedChanged);
			// 
			// checkSam
			// 
			this.checkSam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.checkSam.Location = new System.Drawing.Point(8, 48);
			this.checkSam.Name = "checkSam";
			this.checkSam.Size = new System.Drawing.Size(144, 16);
			this.checkSam.TabIndex = 5;
			this.checkSam.Text = "SAM";
			// 
			// checkKS
			// 
			this.checkKS.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.checkKS.Location = new System.Drawing.Point(8, 32);
			this.checkKS.Name = "checkKS";
			this.checkKS.Size = new System.Drawing.Size(144, 16);
			this.checkKS.TabIndex = 6;
			this.checkKS.Text = "KS";
			// 
			// checkHu
			// 
			this.checkHu.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.checkHu.Location = new System.Drawing.Point(8, 16);
			this.checkHu.Name = "checkHu";
			this.checkHu.Size = new System.Drawing.Size(144, 16);
			this.checkHu.TabIndex = 7;
			this.checkHu.Text = "Hu-Wright";
			// 
			// buttonGenerate
			// 
			this.buttonGenerate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonGenerate.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonGenerate.Location = new System.Drawing.Point(8, 208);
			this.buttonGenerate.Name = "buttonGenerate";
			this.buttonGenerate.Size = new System.Drawing.Size(80, 24);
			this.buttonGenerate.TabIndex = 6;
			this.buttonGenerate.Text = "&Generate";
			this.buttonGenerate.Click += new System.EventHandler(this.buttonGenerate_Click);
			// 
			// buttonNo
			// 
			this.buttonNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonNo.Location = new System.Drawing.Point(96, 208);
			this.buttonNo.Name = "buttonNo";
			this.buttonNo.Size = new System.Drawing.Size(72, 24);
			this.buttonNo.TabIndex = 7;
			this.buttonNo.Text = "&Cancel";
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(346, 24);
			this.label1.TabIndex = 8;
			this.label1.Text = "Select Scores to Generate:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// groupBoxProteomic
			// 
			this.groupBoxProteomic.Controls.Add(this.checkFisher);
			this.groupBoxProteomic.Controls.Add(this.checkWilcoxon);
			this.groupBoxProteomic.Location = new System.Drawing.Point(176, 80);
			this.groupBoxProteomic.Name = "groupBoxProteomic";
			this.groupBoxProteomic.Size = new System.Drawing.Size(160, 56);
			this.groupBoxProteomic.TabIndex = 9;
			this.groupBoxProteomic.TabStop = false;
			this.groupBoxProteomic.Text = "MassSpec";
			// 
			// groupBoxCrossValidation
			// 
			this.groupBoxCrossValidation.Controls.Add(this.checkBoxCrossValidationRandom);
			this.groupBoxCrossValidation.Controls.Add(this.nudCrossValidation);
			this.groupBoxCrossValidation.Controls.Add(this.checkBoxCrossValidation);
			this.groupBoxCrossValidation.Location = new System.Drawing.Point(176, 144);
			this.groupBoxCrossValidation.Name = "groupBoxCrossValidation";
			this.groupBoxCrossValidation.Size = new System.Drawing.Size(160, 80);
			this.groupBoxCrossValidation.TabIndex = 10;
			this.groupBoxCrossValidation.TabStop = false;
			this.groupBoxCrossValidation.Text = "Cross-Validation";
			// 
			// checkBoxCrossValidationRandom
			// 
			this.checkBoxCrossValidationRandom.Enabled = false;
			this.checkBoxCrossValidationRandom.Location = new System.Drawing.Point(32, 56);
			this.checkBoxCrossValidationRandom.Name = "checkBoxCrossValidationRandom";
			this.checkBoxCrossValidationRandom.Size = new System.Drawing.Size(104, 16);
			this.checkBoxCrossValidationRandom.TabIndex = 10;
			this.checkBoxCrossValidationRandom.Text = "Randomly Reorder";
			// 
			// nudCrossValidation
			// 
			this.nudCrossValidation.Enabled = false;
			this.nudCrossValidation.Location = new System.Drawing.Point(32, 32);
			this.nudCrossValidation.Maximum = new System.Decimal(new int[] {
																			   100000,
																			   0,
																			   0,
																			   0});
			this.nudCrossValidation.Name = "nudCrossValidation";
			this.nudCrossValidation.Size = new System.Drawing.Size(64, 20);
			this.nudCrossValidation.TabIndex = 9;
			this.nudCrossValidation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.nudCrossValidation.Value = new System.Decimal(new int[] {
																			 10,
																			 0,
																			 0,
																			 0});
			// 
			// checkBoxCrossValidation
			// 
			this.checkBoxCrossValidation.Location = new System.Drawing.Point(8, 16);
			this.checkBoxCrossValidation.Name = "checkBoxCrossValidation";
			this.checkBoxCrossValidation.Size = new System.Drawing.Size(128, 16);
			this.checkBoxCrossValidation.TabIndex = 0;
			this.checkBoxCrossValidation.Text = "Enable";
			this.checkBoxCrossValidation.CheckedChanged += new System.EventHandler(this.checkBoxCrossValidation_CheckedChanged);
			// 
			// groupBoxGenomic
			// 
			this.groupBoxGenomic.Controls.Add(this.checkHu);
			this.groupBoxGenomic.Location = new System.Drawing.Point(176, 32);
			this.groupBoxGenomic.Name = "groupBoxGenomic";
			this.groupBoxGenomic.Size = new System.Drawing.Size(160, 40);
			this.groupBoxGenomic.TabIndex = 11;
			this.groupBoxGenomic.TabStop = false;
			this.groupBoxGenomic.Text = "MicroArray";
			// 
			// ScoreGenerationDialog
			// 
			this.AcceptButton = this.buttonGenerate;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(346, 240);
			this.ControlBox = false;
			this.Controls.Add(this.groupBoxGenomic);
			this.Controls.Add(this.groupBoxCrossValidation);
			this.Controls.Add(this.groupBoxProteomic);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonNo);
			this.Controls.Add(this.buttonGenerate);
			this.Controls.Add(this.groupBoxGenomicProteomic);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ScoreGenerationDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Generate Scores";
			this.groupBoxGenomicProteomic.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudPttest)).EndInit();
			this.groupBoxProteomic.ResumeLayout(false);
			this.groupBoxCrossValidation.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.nudCrossValidation)).EndInit();
			this.groupBoxGenomic.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// After all the steps run, Fisher and Wilcoxon are always enabled and checked. Info,
		/// T-Test and WGA are enabled and checked only when dsi.HasLog. SAM, Hu-Wright, KS,
		/// Permutation, its count, Family-wise and all cross-validation controls end up disabled
		/// and unchecked, because the default block below overrides the HasLog block.
		/// </summary>
		private void setChecks( ProjectData.DataSetInfo dsi ){
			checkFisher.Enabled		= false;
			checkWilcoxon.Enabled	= false;
			checkInfo.Enabled		= false;
			checkTtest.Enabled		= false;
			checkPttest.Enabled		= false;
			nudPttest.Enabled		= false;
			checkFDR.Enabled		= false;
			checkWga.Enabled		= false;
			checkSam.Enabled		= false;
			checkHu.Enabled			= false; 
							
			if( dsi.HasLog ){
				checkInfo.Enabled	= true;
				checkInfo.Checked	= true;
				checkTtest.Enabled	= true;
				// Checking T-Test fires checkTtest_CheckedChanged, which enables Permutation; the
				// default block further down disables it again.
				checkTtest.Checked	= true;
				checkPttest.Enabled	= true;
				checkHu.Enabled		= true;
				checkHu.Checked		= true;
				checkWga.Enabled	= true;
				checkWga.Checked	= true;
				checkSam.Enabled	= true;
				checkSam.Checked	= true;
			} 
			
			checkFisher.Enabled		= true;
			checkFisher.Checked		= true;
			checkWilcoxon.Enabled	= true;
			checkWilcoxon.Checked	= true;
			checkKS.Checked			= true;

							// defaults
			checkSam.Enabled		= false;
			checkSam.Checked		= false; 
			checkHu.Enabled			= false; 
			checkHu.Checked			= false;
			checkKS.Enabled			= false;
			checkKS.Checked			= false;
			checkPttest.Enabled		= false;
			nudPttest.Enabled		= false;

			checkBoxCrossValidation.Enabled				= false;
			nudCrossValidation.Enabled					= false;
			checkBoxCrossValidationRandom.Enabled		= false;
		}

		public ArrayList GetResults () { return results; }

		/// <summary>
		/// Entries come out in a fixed order: the cross-validation pair first, then the score names
		/// in the order below. With the default values the pair is "kFold-10" then "False". The
		/// button's DialogResult is OK, so the form closes after this runs.
		/// </summary>
		private void buttonGenerate_Click(object sender, System.EventArgs e){
			if( checkBoxCrossValidation.Checked ){ 
				results.Add( "kFold-" + nudCrossValidation.Value );
				results.Add( checkBoxCrossValidationRandom.Checked.ToString() );
			}
			if( checkFisher.Checked ){
				results.Add( "Fisher" );
			}
			if( checkWilcoxon.Checked ){
				results.Add( "Wilcoxon" );
			}

			if( checkInfo.Checked ){
				results.Add( "Info" );
			} 
			if( checkWga.Checked ){
				results.Add( "WGA" );
			}			
			if( checkSam.Checked ){
				results.Add( "SAM" );
			}
			if( checkKS.Checked ){
				results.Add( "KS" );
			}
			if( checkHu.Checked ){
				results.Add( "Hu" );
			}
			if( checkTtest.Checked ){
				results.Add( "TTest" );
			}
			if( checkPttest.Checked ){
				// The count is appended to the name, so the default 10000 gives "PTTest-10000".
				results.Add( "PTTest-" + nudPttest.Value );
			}
			if( checkFDR.Checked ){
				results.Add( "FDR" );
			}
		}

		/// <summary>
		/// Family-wise is cleared on every toggle and can be used only while Permutation is
		/// checked.
		/// </summary>
		private void checkPttest_CheckedChanged(object sender, System.EventArgs e){
			nudPttest.Enabled = checkPttest.Checked;
			
					 // FDR off
			checkFDR.Checked = false;
			checkFDR.Enabled = checkPttest.Checked;
		}

		/// <summary>
		/// Every T-Test toggle resets Permutation, which is offered only when T-Test is on and
		/// cross-validation is off.
		/// </summary>
		private void checkTtest_CheckedChanged(object sender, System.EventArgs e) {
			checkPttest.Checked = false;
			if (checkBoxCrossValidation.Checked) {
				checkPttest.Enabled = false;
			} else {
				checkPttest.Enabled = checkTtest.Checked;
			}
		}

		/// <summary>
		/// Any toggle clears and disables Randomly Reorder and unchecks Permutation. Permutation is
		/// re-enabled only when cross-validation goes off, and Hu-Wright is unchecked when it goes
		/// on.
		/// </summary>
		private void checkBoxCrossValidation_CheckedChanged(object sender, System.EventArgs e) {
			nudCrossValidation.Enabled = checkBoxCrossValidation.Checked;
			checkBoxCrossValidationRandom.Checked=false;
			checkBoxCrossValidationRandom.Enabled=false;
			checkPttest.Checked=false;
			checkPttest.Enabled=!checkBoxCrossValidation.Checked;
			if (checkBoxCrossValidation.Checked) {
				checkHu.Checked=false;
			}
		}
	}
}
