/*
 * Lets the user edit the training and testing labels of a SummaryPercentages object and the axis
 * steps of a ChartPanel. The SumPct and ViewToEdit setters copy the current values into the text
 * boxes. Test boxes are disabled when there are no test percentages. The X-step box is enabled
 * only for a SummaryPanel. buttonOK_Click writes the boxes back, parsing and range-checking the
 * steps, and hides the form so the caller can read DialogResult.
 */
using System;
using System.Windows;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zalbetia
{
	/// <summary>
	/// Form used for editing the labels on the hypothesis summary chart.
	/// </summary>
	public class SummaryLabelEditor : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox trainLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox traingp2label;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox traingp1label;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox testgp2label;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox testgp1label;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox testlabel;
		private System.Windows.Forms.Button buttonOK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Filled through SumPct and read without a null check in buttonOK_Click, so SumPct must be
		/// assigned before OK can be clicked.
		/// </summary>
		private SummaryPercentages sumpct = null;
		private ChartPanel viewToEdit = null;

		/// <summary>
		/// Property for holding the summary percentages being edited.
		/// </summary>
		public SummaryPercentages SumPct
		{
			get{return sumpct;}
			set
			{
				sumpct = value;
				trainLabel.Text = sumpct.trainName;
				traingp1label.Text = sumpct.gp1TrainName;
				traingp2label.Text = sumpct.gp2TrainName;
				// With no test percentages, the test boxes are emptied and disabled;
				// buttonOK_Click checks the same condition and then leaves the test names
				// unchanged.
				if(sumpct.TestPcts == null)
				{
					testlabel.Clear();
					testlabel.Enabled = false;
					testgp1label.Clear();
					testgp1label.Enabled = false;
					testgp2label.Clear();
					testgp2label.Enabled = false;
				}
				else
				{
					testlabel.Enabled = true;
					testgp1label.Enabled = true;
					testgp2label.Enabled = true;
					testlabel.Text = sumpct.testName;
					testgp1label.Text = sumpct.gp1TestName;
					testgp2label.Text = sumpct.gp2TestName;
				}
				this.Refresh();
			}
		}

		private System.Windows.Forms.TextBox textBoxYaxisScale;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox textBoxXaxisScale;

		/// <summary>
		/// This property holds the summary panel to edit
		/// </summary>
		public ChartPanel ViewToEdit
		{
			get{return viewToEdit;}
			set
			{
				viewToEdit = value;
				textBoxYaxisScale.Text = viewToEdit.YAxisIncrement.ToString();
				// Only a SummaryPanel has an X step. For any other panel the box is cleared and
				// disabled, and buttonOK_Click skips X parsing.
				if(viewToEdit is SummaryPanel)
				{
					textBoxXaxisScale.Enabled = true;
					label8.Enabled = true;
					textBoxXaxisScale.Text = ((SummaryPanel)viewToEdit).Xscale.ToString();
				}
				else
				{
					textBoxXaxisScale.Clear();
					textBoxXaxisScale.Enabled = false;
					label8.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public SummaryLabelEditor()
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
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		//Methods++++++++++++++++++++++++++++++++++++++++++++++++++++
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.trainLabel = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.traingp2label = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.traingp1label = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.testgp2label = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.testgp1label = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.testlabel = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.textBoxYaxisScale = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.textBoxXaxisScale = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// trainLabel
			// 
			this.trainLabel.Location = new System.Drawing.Point(8, 24);
			this.trainLabel.Name = "trainLabel";
			this.trainLabel.Size = new System.Drawing.Size(120, 20);
			this.trainLabel.TabIndex = 0;
			this.trainLabel.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 7;
			this.label1.Text = "Training Label:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 104);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 16);
			this.label2.TabIndex = 9;
			this.label2.Text = "Training Group 2:";
			// 
			// traingp2label
			// 
			this.traingp2label.Location = new System.Drawing.Point(8, 120);
			this.traingp2label.Name = "traingp2label";
			this.traingp2label.Size = new System.Drawing.Size(120, 20);
			this.traingp2label.TabIndex = 2;
			this.traingp2label.Text = "";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 16);
			this.label3.TabIndex = 8;
			this.label3.Text = "Training Group 1:";
			// 
			// traingp1label
			// 
			this.traingp1label.Location = new System.Drawing.Point(8, 72);
			this.traingp1label.Name = "traingp1label";
			this.traingp1label.Size = new System.Drawing.Size(120, 20);
			this.traingp1label.TabIndex = 1;
			this.traingp1label.Text = "";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(136, 104);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(88, 16);
			this.label4.TabIndex = 12;
			this.label4.Text = "Testing Group 2:";
			// 
			// testgp2label
			// 
			this.testgp2label.Location = new System.Drawing.Point(136, 120);
			this.testgp2label.Name = "testgp2label";
			this.testgp2label.Size = new System.Drawing.Size(120, 20);
			this.testgp2label.TabIndex = 5;
			this.testgp2label.Text = "";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(136, 56);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 16);
			this.label5.TabIndex = 11;
			this.label5.Text = "Testing Group 1:";
			// 
			// testgp1label
			// 
			this.testgp1label.Location = new System.Drawing.Point(136, 72);
			this.testgp1label.Name = "testgp1label";
			this.testgp1label.Size = new System.Drawing.Size(120, 20);
			this.testgp1label.TabIndex = 4;
			this.testgp1label.Text = "";
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(136, 8);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(80, 16);
			this.label6.TabIndex = 10;
			this.label6.Text = "Testing Label:";
			// 
			// testlabel
			// 
			this.testlabel.Location = new System.Drawing.Point(136, 24);
			this.testlabel.Name = "testlabel";
			this.testlabel.Size = new System.Drawing.Size(120, 20);
			this.testlabel.TabIndex = 3;
			this.testlabel.Text = "";
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(192, 184);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(64, 24);
			this.buttonOK.TabIndex = 8;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// textBoxYaxisScale
			// 
			this.textBoxYaxisScale.Location = new System.Drawing.Point(88, 152);
			this.textBoxYaxisScale.Name = "textBoxYaxisScale";
			this.textBoxYaxisScale.Size = new System.Drawing.Size(72, 20);
			this.textBoxYaxisScale.TabIndex = 6;
			this.textBoxYaxisScale.Text = "";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 152);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(72, 24);
			this.label7.TabIndex = 14;
			this.label7.Text = "Y-Axis Step:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxXaxisScale
			// 
			this.textBoxXaxisScale.Location = new System.Drawing.Point(88, 184);
			this.textBoxXaxisScale.Name = "textBoxXaxisScale";
			this.textBoxXaxisScale.Size = new System.Drawing.Size(72, 20);
			this.textBoxXaxisScale.TabIndex = 7;
			this.textBoxXaxisScale.Text = "";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 184);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(72, 24);
			this.label8.TabIndex = 16;
			this.label8.Text = "X-Axis Step:";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// SummaryLabelEditor
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(266, 214);
			this.ControlBox = false;
			this.Controls.Add(this.label8);
			this.Controls.Add(this.textBoxXaxisScale);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.textBoxYaxisScale);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.testlabel);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.testgp1label);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.testgp2label);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.traingp1label);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.traingp2label);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.trainLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SummaryLabelEditor";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Labels...";
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// Names are stored before either step is parsed, so when a step is rejected below, the
			// labels already hold the new text even though the dialog stays open.
			sumpct.trainName = trainLabel.Text;
			sumpct.gp1TrainName = traingp1label.Text;
			sumpct.gp2TrainName = traingp2label.Text;
			if(sumpct.TestPcts != null)
			{
				sumpct.testName = testlabel.Text;
				sumpct.gp1TestName = testgp1label.Text;
				sumpct.gp2TestName = testgp2label.Text;
			}
			// If ViewToEdit was never set, only the labels are saved and both step boxes are
			// ignored.
			if(viewToEdit != null)
			{
				float Yscale;
				try
				{
					Yscale  = float.Parse(textBoxYaxisScale.Text);
				}
				catch
				{
					MessageBox.Show("Enter a decimal value between 0 and 1\nfor Y-axis scale","Error");
					return;
				}
				// A parsed value outside (0, 1] is replaced rather than rejected. For example, 0
				// or 2 stores 0.1, while 0.25 is kept.
				if(Yscale <= 0 || Yscale > 1)
				{
					Yscale = 0.1F;
				}
				viewToEdit.YAxisIncrement = Yscale; 
				if(viewToEdit is SummaryPanel)
				{
					int Xscale;
					try
					{
						Xscale = int.Parse(textBoxXaxisScale.Text);
					}
					catch
					{
						MessageBox.Show("Enter a whole number integer value for\nX-axis scale","Error");
						return;
					}
					// Non-positive X steps fall back to 10. For example, entering 0 or -3 stores
					// 10, but non-numeric text shows the error above.
					if(Xscale <= 0)
					{
						Xscale = 10;
					}
					((SummaryPanel)viewToEdit).Xscale = Xscale; 
				}
			}			
			// OK is the result only once both steps are valid; a bad step above returns with the
			// dialog still open. The form is hidden instead of closed, so the same instance can be
			// shown again.
			this.DialogResult = DialogResult.OK;
			this.Visible = false;
		}
	}
}
