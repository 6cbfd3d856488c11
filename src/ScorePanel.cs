/*
 * A user control that shows one Score: a label naming the data path and score, two buttons, and a
 * ScoreView that stretches with the control. LoadScore refills the view and brings the panel to
 * the front. The buttons are internal, so other code in the assembly can attach their click
 * handlers.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zalbetia
{
	/// <summary>
	/// Summary description for ScorePanel.
	/// </summary>
	public class ScorePanel : System.Windows.Forms.UserControl
	{
		internal System.Windows.Forms.Button buttonAddScore;
		internal System.Windows.Forms.Button buttonSaveScores;
		private ScoreView listScoreView;
		private System.Windows.Forms.Label dataPath;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ScorePanel()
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
				if(components != null)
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
			this.dataPath = new System.Windows.Forms.Label();
			this.buttonAddScore = new System.Windows.Forms.Button();
			this.buttonSaveScores = new System.Windows.Forms.Button();
			this.listScoreView = new ScoreView();
			this.SuspendLayout();
			// 
			// dataPath
			// 
			this.dataPath.Dock = System.Windows.Forms.DockStyle.Top;
			this.dataPath.Location = new System.Drawing.Point(0, 0);
			this.dataPath.Name = "dataPath";
			this.dataPath.Size = new System.Drawing.Size(216, 16);
			this.dataPath.TabIndex = 3;
			this.dataPath.Text = "DataSetPath";
			// 
			// buttonAddScore
			// 
			this.buttonAddScore.Location = new System.Drawing.Point(112, 24);
			this.buttonAddScore.Name = "buttonAddScore";
			this.buttonAddScore.Size = new System.Drawing.Size(96, 24);
			this.buttonAddScore.TabIndex = 4;
			this.buttonAddScore.Text = "Add Score File";
			// 
			// buttonSaveScores
			// 
			this.buttonSaveScores.Location = new System.Drawing.Point(8, 24);
			this.buttonSaveScores.Name = "buttonSaveScores";
			this.buttonSaveScores.Size = new System.Drawing.Size(96, 24);
			this.buttonSaveScores.TabIndex = 1;
			this.buttonSaveScores.Text = "Save Scores";
			// 
			// listScoreView
			// 
			this.listScoreView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listScoreView.FullRowSelect = true;
			this.listScoreView.GridLines = true;
			this.listScoreView.Location = new System.Drawing.Point(8, 56);
			this.listScoreView.Name = "listScoreView";
			this.listScoreView.Size = new System.Drawing.Size(200, 64);
			this.listScoreView.TabIndex = 2;
			this.listScoreView.View = System.Windows.Forms.View.Details;
			// 
			// ScorePanel
			// 
			this.Controls.Add(this.dataPath);
			this.Controls.Add(this.buttonAddScore);
			this.Controls.Add(this.buttonSaveScores);
			this.Controls.Add(this.listScoreView);
			this.Name = "ScorePanel";
			this.Size = new System.Drawing.Size(216, 128);
			this.ResumeLayout(false);

		}
		#endregion

		public void LoadScore(Score toLoad, DataSet dataRows, string path)
		{
			// For example, path "data.txt" and a score named TTest show "data.txt --Group: TTest".
			this.dataPath.Text = path + " --Group: " + toLoad.Name;
			// SetScore does nothing if either argument is null, so the previous rows stay visible.
			this.listScoreView.SetScore(toLoad, dataRows);

			this.TabStop = true;
			this.BringToFront();
		}
	}
}
