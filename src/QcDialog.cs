/*
 * A dialog that picks an info column of a data set and, for each of three quality-control
 * statistics, one of four modes. LoadDataSetInfo fills the combo box with MainSet column names,
 * and picking a column enables the within-group and cross-group buttons. AgreeMethod, CorrMethod
 * and IccMethod turn the checked button into "noGp", "inGp", "crossGp" or "none". Nothing in this
 * class enables the ICC group box, so its choice stays at all pairwise. ControlBox is off, so the
 * two buttons are the way out. Generate returns DialogResult.OK, and Cancel closes without setting
 * one; under ShowDialog that gives Cancel.
 */
namespace Zalbetia
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	public class QcDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxAgree;
		private System.Windows.Forms.RadioButton radioBtnNoGpA;
		private System.Windows.Forms.RadioButton radioBtnInGpA;
		private System.Windows.Forms.RadioButton radioBtnCrossGpA;
		private System.Windows.Forms.GroupBox groupBoxIcc;
		private System.Windows.Forms.RadioButton radioBtnInGpC;
		private System.Windows.Forms.RadioButton radioBtnNoGpC;
		private System.Windows.Forms.RadioButton radioBtnCrossGpC;
		private System.Windows.Forms.RadioButton radioBtnInGpI;
		private System.Windows.Forms.RadioButton radioBtnCrossGpI;
		private System.Windows.Forms.RadioButton radioBtnNoGpI;
		private System.Windows.Forms.Button btnQc;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox groupBoxCorr;
		private System.Windows.Forms.RadioButton radioBtnNoneA;
		private System.Windows.Forms.RadioButton radioBtnNoneC;
		private System.Windows.Forms.RadioButton radioBtnNoneI;
		private System.Windows.Forms.ComboBox cmbInfoset;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public QcDialog()
		{
			//
			// Required for Windows Form Designer support
			//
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxAgree = new System.Windows.Forms.GroupBox();
			this.radioBtnNoneA = new System.Windows.Forms.RadioButton();
			this.radioBtnCrossGpA = new System.Windows.Forms.RadioButton();
			this.radioBtnInGpA = new System.Windows.Forms.RadioButton();
			this.radioBtnNoGpA = new System.Windows.Forms.RadioButton();
			this.groupBoxCorr = new System.Windows.Forms.GroupBox();
			this.radioBtnNoneC = new System.Windows.Forms.RadioButton();
			this.radioBtnCrossGpC = new System.Windows.Forms.RadioButton();
			this.radioBtnNoGpC = new System.Windows.Forms.RadioButton();
			this.radioBtnInGpC = new System.Windows.Forms.RadioButton();
			this.groupBoxIcc = new System.Windows.Forms.GroupBox();
			this.radioBtnNoneI = new System.Windows.Forms.RadioButton();
			this.radioBtnCrossGpI = new System.Windows.Forms.RadioButton();
			this.radioBtnInGpI = new System.Windows.Forms.RadioButton();
			this.radioBtnNoGpI = new System.Windows.Forms.RadioButton();
			this.btnQc = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.cmbInfoset = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxAgree.SuspendLayout();
			this.groupBoxCorr.SuspendLayout();
			this.groupBoxIcc.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxAgree
			// 
			this.groupBoxAgree.Controls.Add(this.radioBtnNoneA);
			this.groupBoxAgree.Controls.Add(this.radioBtnCrossGpA);
			this.groupBoxAgree.Controls.Add(this.radioBtnInGpA);
			this.groupBoxAgree.Controls.Add(this.radioBtnNoGpA);
			this.groupBoxAgree.Location = new System.Drawing.Point(10, 74);
			this.groupBoxAgree.Name = "groupBoxAgree";
			this.groupBoxAgree.Size = new System.Drawing.Size(172, 206);
			this.groupBoxAgree.TabIndex = 0;
			this.groupBoxAgree.TabStop = false;
			this.groupBoxAgree.Text = "Agreement rate and Kappa Value";
			// 
			// radioBtnNoneA
			// 
			this.radioBtnNoneA.Location = new System.Drawing.Point(10, 166);
			this.radioBtnNoneA.Name = "radioBtnNoneA";
			this.radioBtnNoneA.Size = new System.Drawing.Size(135, 24);
			this.radioBtnNoneA.TabIndex = 3;
			this.radioBtnNoneA.Text = "none";
			// 
			// radioBtnCrossGpA
			// 
			this.radioBtnCrossGpA.Enabled = false;
			this.radioBtnCrossGpA.Location = new System.Drawing.Point(8, 128);
			this.radioBtnCrossGpA.Name = "radioBtnCrossGpA";
			this.radioBtnCrossGpA.Size = new System.Drawing.Size(136, 24);
			this.radioBtnCrossGpA.TabIndex = 2;
			this.radioBtnCrossGpA.Text = "cross group";
			// 
			// radioBtnInGpA
			// 
			this.radioBtnInGpA.Enabled = false;
			this.radioBtnInGpA.Location = new System.Drawing.Point(8, 88);
			this.radioBtnInGpA.Name = "radioBtnInGpA";
			this.radioBtnInGpA.Size = new System.Drawing.Size(146, 24);
			this.radioBtnInGpA.TabIndex = 1;
			this.radioBtnInGpA.Text = "within group";
			// 
			// radioBtnNoGpA
			// 
			this.radioBtnNoGpA.Checked = true;
			this.radioBtnNoGpA.Location = new System.Drawing.Point(8, 48);
			this.radioBtnNoGpA.Name = "radioBtnNoGpA";
			this.radioBtnNoGpA.Size = new System.Drawing.Size(146, 24);
			this.radioBtnNoGpA.TabIndex = 0;
			this.radioBtnNoGpA.TabStop = true;
			this.radioBtnNoGpA.Text = "all pairwise";
			// 
			// groupBoxCorr
			// 
			this.groupBoxCorr.Controls.Add(this.radioBtnNoneC);
			this.groupBoxCorr.Controls.Add(this.radioBtnCrossGpC);
			this.groupBoxCorr.Controls.Add(this.radioBtnNoGpC);
			this.groupBoxCorr.Controls.Add(this.radioBtnInGpC);
			this.groupBoxCorr.Location = new System.Drawing.Point(211, 74);
			this.groupBoxCorr.Name = "groupBoxCorr";
			this.groupBoxCorr.Size = new System.Drawing.Size(180, 206);
			this.groupBoxCorr.TabIndex = 1;
			this.groupBoxCorr.TabStop = false;
			this.groupBoxCorr.Text = "Pearson and Spearman Correlation Coefficient";
			// 
			// radioBtnNoneC
			// 
			this.radioBtnNoneC.Location = new System.Drawing.Point(14, 166);
			this.radioBtnNoneC.Name = "radioBtnNoneC";
			this.radioBtnNoneC.Size = new System.Drawing.Size(140, 24);
			this.radioBtnNoneC.TabIndex = 4;
			this.radioBtnNoneC.Text = "none";
			// 
			// radioBtnCrossGpC
			// 
			this.radioBtnCrossGpC.Enabled = false;
			this.radioBtnCrossGpC.Location = new System.Drawing.Point(14, 128);
			this.radioBtnCrossGpC.Name = "radioBtnCrossGpC";
			this.radioBtnCrossGpC.Size = new System.Drawing.Size(140, 24);
			this.radioBtnCrossGpC.TabIndex = 3;
			this.radioBtnCrossGpC.Text = "cross group";
			// 
			// radioBtnNoGpC
			// 
			this.radioBtnNoGpC.Checked = true;
			this.radioBtnNoGpC.Location = new System.Drawing.Point(14, 48);
			this.radioBtnNoGpC.Name = "radioBtnNoGpC";
			this.radioBtnNoGpC.Size = new System.Drawing.Size(140, 24);
			this.radioBtnNoGpC.TabIndex = 2;
			this.radioBtnNoGpC.TabStop = true;
			this.radioBtnNoGpC.Text = "all pairwise";
			// 
			// radioBtnInGpC
			// 
			this.radioBtnInGpC.Enabled = false;
			this.radioBtnInGpC.Location = new System.Drawing.Point(14, 88);
			this.radioBtnInGpC.Name = "radioBtnInGpC";
			this.radioBtnInGpC.Size = new System.Drawing.Size(140, 24);
			this.radioBtnInGpC.TabIndex = 1;
			this.radioBtnInGpC.Text = "within group";
			// 
			// groupBoxIcc
			// 
			this.groupBoxIcc.Controls.Add(this.radioBtnNoneI);
			this.groupBoxIcc.Controls.Add(this.radioBtnCrossGpI);
			this.groupBoxIcc.Controls.Add(this.radioBtnInGpI);
			this.groupBoxIcc.Controls.Add(this.radioBtnNoGpI);
			this.groupBoxIcc.Enabled = false;
			this.groupBoxIcc.Location = new System.Drawing.Point(422, 74);
			this.groupBoxIcc.Name = "groupBoxIcc";
			this.groupBoxIcc.Size = new System.Drawing.Size(180, 206);
			this.groupBoxIcc.TabIndex = 2;
			this.groupBoxIcc.TabStop = false;
			this.groupBoxIcc.Text = "Intra-class Correlation Coefficient";
			// 
			// radioBtnNoneI
			// 
			this.radioBtnNoneI.Location = new System.Drawing.Point(12, 166);
			this.radioBtnNoneI.Name = "radioBtnNoneI";
			this.radioBtnNoneI.TabIndex = 4;
			this.radioBtnNoneI.Text = "none";
			// 
			// radioBtnCrossGpI
			// 
			this.radioBtnCrossGpI.Enabled = false;
			this.radioBtnCrossGpI.Location = new System.Drawing.Point(12, 128);
			this.radioBtnCrossGpI.Name = "radioBtnCrossGpI";
			this.radioBtnCrossGpI.TabIndex = 3;
			this.radioBtnCrossGpI.Text = "cross group";
			// 
			// radioBtnInGpI
			// 
			this.radioBtnInGpI.Enabled = false;
			this.radioBtnInGpI.Location = new System.Drawing.Point(12, 88);
			this.radioBtnInGpI.Name = "radioBtnInGpI";
			this.radioBtnInGpI.TabIndex = 2;
			this.radioBtnInGpI.Text = "within group";
			// 
			// radioBtnNoGpI
			// 
			this.radioBtnNoGpI.Checked = true;
			this.radioBtnNoGpI.Location = new System.Drawing.Point(12, 48);
			this.radioBtnNoGpI.Name = "radioBtnNoGpI";
			this.radioBtnNoGpI.TabIndex = 1;
			this.radioBtnNoGpI.TabStop = true;
			this.radioBtnNoGpI.Text = "all pairwise";
			// 
			// btnQc
			// 
			this.btnQc.Location = new System.Drawing.Point(192, 323);
			this.btnQc.Name = "btnQc";
			this.btnQc.Size = new System.Drawing.Size(100, 24);
			this.btnQc.TabIndex = 3;
			this.btnQc.Text = "Generate QC";
			this.btnQc.Click += new System.EventHandler(this.btnQc_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(307, 323);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(100, 24);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// cmbInfoset
			// 
			this.cmbInfoset.Location = new System.Drawing.Point(240, 28);
			this.cmbInfoset.Name = "cmbInfoset";
			this.cmbInfoset.Size = new System.Drawing.Size(145, 24);
			this.cmbInfoset.TabIndex = 5;
			this.cmbInfoset.SelectedIndexChanged += new System.EventHandler(this.cmbInfoset_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(125, 28);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 18);
			this.label1.TabIndex = 6;
			this.label1.Text = "Dataset info:";
			// 
			// QcDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(614, 394);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.cmbInfoset);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnQc);
			this.Controls.Add(this.groupBoxIcc);
			this.Controls.Add(this.groupBoxCorr);
			this.Controls.Add(this.groupBoxAgree);
			this.Name = "QcDialog";
			this.ShowInTaskbar = false;
			this.Text = "Generate Quality Control";
			this.groupBoxAgree.ResumeLayout(false);
			this.groupBoxCorr.ResumeLayout(false);
			this.groupBoxIcc.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public string InfoColName {
			get 
			{
				// No selection, including right after LoadDataSetInfo clears the items, yields an
				// empty string rather than null.
				if (cmbInfoset.SelectedIndex == -1) 
				{
					return string.Empty;
				} 
				return cmbInfoset.SelectedItem.ToString();
			}
		}

		public string AgreeMethod {
			get 
			{
				// Buttons in one group box exclude each other, so at most one branch applies; the
				// "none" start value covers the case where none is checked.
				string methodAgree = "none";
				if (radioBtnNoGpA.Checked) 
				{
					methodAgree = "noGp";
				}
				if (radioBtnInGpA.Checked) 
				{
					methodAgree = "inGp";
				}
				if (radioBtnCrossGpA.Checked) 
				{
					methodAgree = "crossGp";
				}
				if (radioBtnNoneA.Checked) 
				{
					methodAgree = "none";
				}
				return methodAgree;
			}
		}

		public string CorrMethod {
			get {
				string methodCorr = "none";
				if (radioBtnNoGpC.Checked) 
				{
					methodCorr = "noGp";
				}
				if (radioBtnInGpC.Checked) 
				{
					methodCorr = "inGp";
				}
				if (radioBtnCrossGpC.Checked) 
				{
					methodCorr = "crossGp";
				}
				if (radioBtnNoneC.Checked) 
				{
					methodCorr = "none";
				}
				return methodCorr;
			}
		}

		public string IccMethod 
		{
			get {
				string methodIcc = "none";
				if (radioBtnNoGpI.Checked) 
				{
					methodIcc = "noGp";
				}
				if (radioBtnInGpI.Checked) 
				{
					methodIcc = "inGp";
				}
				if (radioBtnCrossGpI.Checked) 
				{
					methodIcc = "crossGp";
				}
				if (radioBtnNoneI.Checked) 
				{
					methodIcc = "none";
				}
				return methodIcc;
			}
		}


		public void LoadDataSetInfo(ProjectData.DataSetInfo dsi) 
		{
			cmbInfoset.Items.Clear();
			if (dsi.MainSet != null) 
			{
				// Starts at 1, so column 0 is never offered; a null MainSet leaves the list empty,
				// so the group-based buttons can't be enabled.
				for (int i = 1; i < dsi.MainSet.NumCols; i ++) 
				{
					cmbInfoset.Items.Add(dsi.MainSet.GetColumnName(i));
				}
			}
		}

		private void cmbInfoset_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The buttons stay enabled once any column is picked, even after a later
			// LoadDataSetInfo clears the list; the ICC buttons still can't be used while their
			// group box is disabled.
			radioBtnInGpA.Enabled = true;
			radioBtnCrossGpA.Enabled = true;
			radioBtnInGpC.Enabled = true;
			radioBtnCrossGpC.Enabled = true;
			radioBtnInGpI.Enabled = true;
			radioBtnCrossGpI.Enabled = true;
		}

		private void btnQc_Click(object sender, System.EventArgs e)
		{
			// Setting the result before closing makes ShowDialog return OK; Cancel leaves it
			// unset.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

	}
}
