/*
 * Collects image size, axis scale and content options for saving a cluster image, and hands them
 * to the caller through read-only properties once the dialog closes. Before showing it, the caller
 * can seed the size with setDefault and can call Disable to force both include boxes off. The two
 * CheckedChanged handlers keep each group's sub-options enabled only while its include box is
 * checked, and clear them when it is unchecked. The OK handler checks width and height, while the
 * scale getters throw when they are read.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zalbetia
{
	/// <summary>
	/// Summary description for SaveClusterDialog.
	/// </summary>
	public class SaveClusterDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox textBoxWidth;
		private System.Windows.Forms.TextBox textBoxHeight;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox checkBoxRows;
		private System.Windows.Forms.CheckBox checkBoxColumns;
		private System.Windows.Forms.CheckBox checkBoxColumnLabels;
		private System.Windows.Forms.GroupBox groupBoxColumns;
		private System.Windows.Forms.CheckBox checkBoxColumnColors;
		private System.Windows.Forms.GroupBox groupBoxRowOptions;
		private System.Windows.Forms.CheckBox checkBoxRowLabels;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBoxYscale;
		private System.Windows.Forms.TextBox textBoxXscale;
		private int numCols;
		private int numRows;
		
		public int NumCols {
			set { numCols = value; }
		}
		
		public int NumRows {
			set { numRows = value; }
		}
		
		/// <summary>
		/// Each of these reads its check box at the moment of the call. A labels or coloration flag
		/// cannot be true while its include box is off, because the handlers below uncheck it.
		/// </summary>
		public bool IncludesRows { get { return checkBoxRows.Checked; } }
		public bool IncludesColumns { get { return checkBoxColumns.Checked; } }
		public bool IncludesRowLabels { get { return checkBoxRowLabels.Checked; } }
		public bool IncludesColumnLabels { get { return checkBoxColumnLabels.Checked; } }
		public bool IncludesColoration { get { return checkBoxColumnColors.Checked; } }
		
		/// <summary>
		/// Unchecking comes first so that CheckedChanged clears and disables the sub-options before
		/// the include boxes themselves are disabled.
		/// </summary>
		public void Disable() {
			checkBoxColumns.Checked = false;
			checkBoxColumns.Enabled = false;
			checkBoxRows.Checked = false;
			checkBoxRows.Enabled = false;
		}
		
		/// <summary>
		/// The box is parsed on every read. Any parse failure, including empty text or a value
		/// beyond int range, surfaces as a plain Exception with this message instead of the parse
		/// error.
		/// </summary>
		public int ImgWidth {
			get {
				try {
					return int.Parse(textBoxWidth.Text);
				} catch {
					throw new Exception("Cluster Image Width must be integer!");
				}
			}
		}
		
		public int ImgHeight {
			get {
				try {
					return int.Parse(textBoxHeight.Text);
				} catch {
					throw new Exception("Cluster Image Height must be integer!");
				}
			}
		}
		
		public int XScale {
			get {
				try {
					return int.Parse(textBoxXscale.Text);
				} catch {
					throw new Exception("Cluster Image X Scale must be integer!");
				}
			}
		}
		
		public int YScale {
			get {
				try {
					return int.Parse(textBoxYscale.Text);
				} catch {
					throw new Exception("Cluster Image Y Scale must be integer!");
				}
			}
		}
		
		/// <summary>
		/// Overwrites the designer defaults of 1024 by 768. The size boxes are disabled, so the
		/// user cannot edit them.
		/// </summary>
		public void setDefault(int width, int height) {
			textBoxHeight.Text  = height.ToString();
			textBoxWidth.Text = width.ToString();
		}
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SaveClusterDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Checking Spectra raises its handler, which enables the labels and coloration boxes.
			// Rows already starts unchecked, so setting it to false raises no event, and the row
			// labels box has to be disabled directly.
			checkBoxColumns.Checked = true;
			checkBoxColumnColors.Checked = true;
			checkBoxColumnLabels.Checked = true;
			checkBoxRows.Checked = false;
			checkBoxRowLabels.Enabled = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxWidth = new System.Windows.Forms.TextBox();
			this.textBoxHeight = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.checkBoxRows = new System.Windows.Forms.CheckBox();
			this.checkBoxColumns = new System.Windows.Forms.CheckBox();
			this.checkBoxColumnLabels = new System.Windows.Forms.CheckBox();
			this.groupBoxColumns = new System.Windows.Forms.GroupBox();
			this.checkBoxColumnColors = new System.Windows.Forms.CheckBox();
			this.groupBoxRowOptions = new System.Windows.Forms.GroupBox();
			this.checkBoxRowLabels = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.textBoxYscale = new System.Windows.Forms.TextBox();
			this.textBoxXscale = new System.Windows.Forms.TextBox();
			this.groupBoxColumns.SuspendLayout();
			this.groupBoxRowOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(200, 160);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(72, 24);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(280, 160);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 24);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// textBoxWidth
			// 
			this.textBoxWidth.Enabled = false;
			this.textBoxWidth.Location = new System.Drawing.Point(104, 8);
			this.textBoxWidth.Name = "textBoxWidth";
			this.textBoxWidth.Size = new System.Drawing.Size(64, 20);
			this.textBoxWidth.TabIndex = 2;
			this.textBoxWidth.Text = "1024";
			// 
			// textBoxHeight
			// 
			this.textBoxHeight.Enabled = false;
			this.textBoxHeight.Location = new System.Drawing.Point(280, 8);
			this.textBoxHeight.Name = "textBoxHeight";
			this.textBoxHeight.Size = new System.Drawing.Size(64, 20);
			this.textBoxHeight.TabIndex = 3;
			this.textBoxHeight.Text = "768";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 24);
			this.label1.TabIndex = 4;
			this.label1.Text = "Width (pixels):";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(200, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 24);
			this.label2.TabIndex = 5;
			this.label2.Text = "Height (pixels):";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// checkBoxRows
			// 
			this.checkBoxRows.Location = new System.Drawing.Point(8, 16);
			this.checkBoxRows.Name = "checkBoxRows";
			this.checkBoxRows.Size = new System.Drawing.Size(96, 16);
			this.checkBoxRows.TabIndex = 6;
			this.checkBoxRows.Text = "include cluster";
			this.checkBoxRows.CheckedChanged += new System.EventHandler(this.checkBoxRows_CheckedChanged);
			// 
			// checkBoxColumns
			// 
			this.checkBoxColumns.Location = new System.Drawing.Point(8, 16);
			this.checkBoxColumns.Name = "checkBoxColumns";
			this.checkBoxColumns.Size = new System.Drawing.Size(96, 16);
			this.checkBoxColumns.TabIndex = 7;
			this.checkBoxColumns.Text = "include cluster";
			this.checkBoxColumns.CheckedChanged += new System.EventHandler(this.checkBoxColumns_CheckedChanged);
			// 
			// checkBoxColumnLabels
			// 
			this.checkBoxColumnLabels.Location = new System.Drawing.Point(32, 32);
			this.checkBoxColumnLabels.Name = "checkBoxColumnLabels";
			this.checkBoxColumnLabels.Size = new System.Drawing.Size(80, 16);
			this.checkBoxColumnLabels.TabIndex = 8;
			this.checkBoxColumnLabels.Text = "with labels";
			// 
			// groupBoxColumns
			// 
			this.groupBoxColumns.Controls.Add(this.checkBoxColumnColors);
			this.groupBoxColumns.Controls.Add(this.checkBoxColumns);
			this.groupBoxColumns.Controls.Add(this.checkBoxColumnLabels);
			this.groupBoxColumns.Location = new System.Drawing.Point(184, 80);
			this.groupBoxColumns.Name = "groupBoxColumns";
			this.groupBoxColumns.Size = new System.Drawing.Size(168, 72);
			this.groupBoxColumns.TabIndex = 9;
			this.groupBoxColumns.TabStop = false;
			this.groupBoxColumns.Text = "Spectra";
			// 
			// checkBoxColumnColors
			// 
			this.checkBoxColumnColors.Location = new System.Drawing.Point(32, 48);
			this.checkBoxColumnColors.Name = "checkBoxColumnColors";
			this.checkBoxColumnColors.Size = new System.Drawing.Size(128, 16);
			this.checkBoxColumnColors.TabIndex = 9;
			this.checkBoxColumnColors.Text = "with group coloration";
			// 
			// groupBoxRowOptions
			// 
			this.groupBoxRowOptions.Controls.Add(this.checkBoxRowLabels);
			this.groupBoxRowOptions.Controls.Add(this.checkBoxRows);
			this.groupBoxRowOptions.Location = new System.Drawing.Point(8, 80);
			this.groupBoxRowOptions.Name = "groupBoxRowOptions";
			this.groupBoxRowOptions.Size = new System.Drawing.Size(168, 56);
			this.groupBoxRowOptions.TabIndex = 10;
			this.groupBoxRowOptions.TabStop = false;
			this.groupBoxRowOptions.Text = "Mz Values";
			// 
			// checkBoxRowLabels
			// 
			this.checkBoxRowLabels.Location = new System.Drawing.Point(24, 32);
			this.checkBoxRowLabels.Name = "checkBoxRowLabels";
			this.checkBoxRowLabels.Size = new System.Drawing.Size(80, 16);
			this.checkBoxRowLabels.TabIndex = 7;
			this.checkBoxRowLabels.Text = "with labels";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(184, 40);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 24);
			this.label3.TabIndex = 14;
			this.label3.Text = "y scale (pixels):";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 40);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(96, 24);
			this.label4.TabIndex = 13;
			this.label4.Text = "x scale (pixels):";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxYscale
			// 
			this.textBoxYscale.Location = new System.Drawing.Point(280, 40);
			this.textBoxYscale.Name = "textBoxYscale";
			this.textBoxYscale.Size = new System.Drawing.Size(64, 20);
			this.textBoxYscale.TabIndex = 12;
			this.textBoxYscale.Text = "14";
			// 
			// textBoxXscale
			// 
			this.textBoxXscale.Location = new System.Drawing.Point(104, 40);
			this.textBoxXscale.Name = "textBoxXscale";
			this.textBoxXscale.Size = new System.Drawing.Size(64, 20);
			this.textBoxXscale.TabIndex = 11;
			this.textBoxXscale.Text = "14";
			// 
			// SaveClusterDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(360, 196);
			this.ControlBox = false;
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.textBoxYscale);
			this.Controls.Add(this.textBoxXscale);
			this.Controls.Add(this.groupBoxRowOptions);
			this.Controls.Add(this.groupBoxColumns);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxHeight);
			this.Controls.Add(this.textBoxWidth);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SaveClusterDialog";
			this.ShowInTaskbar = false;
			this.Text = "Save Cluster...";
			this.groupBoxColumns.ResumeLayout(false);
			this.groupBoxRowOptions.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Height is checked before width, so only the first failing field is reported. On any
		/// failure the handler returns before its own assignment of DialogResult.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			int heightCheck, widthCheck;
			
			try {
				heightCheck = int.Parse(textBoxHeight.Text);
			} catch {
				MessageBox.Show("Height must be integer greater than 0!");
				return;
			}
			
			try {
				widthCheck = int.Parse(textBoxWidth.Text);
			} catch {
				MessageBox.Show("Width must be integer greater than 0!");
				return;
			}
			
			if (heightCheck <= 0 || widthCheck <=0) {
				MessageBox.Show("Dimensions must be greater than 0!");
				return;
			}
			
			DialogResult = DialogResult.OK;
			Hide();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Hide();
		}

		private void checkBoxRows_CheckedChanged(object sender, System.EventArgs e)
		{
			if (checkBoxRows.Checked) {
				checkBoxRowLabels.Enabled = true;
			} else {
				checkBoxRowLabels.Checked = false;
				checkBoxRowLabels.Enabled = false;
			}
		}

		private void checkBoxColumns_CheckedChanged(object sender, System.EventArgs e)
		{
			if (checkBoxColumns.Checked) {
				checkBoxColumnLabels.Enabled = true;
				checkBoxColumnColors.Enabled = true;
			} else {
				checkBoxColumnColors.Checked = false;
				checkBoxColumnColors.Enabled = false;
				checkBoxColumnLabels.Checked = false;
				checkBoxColumnLabels.Enabled = false;
			}
		}
	}
}
