/*
 * Tool window that shows one row of an InformationSet as property/value pairs. The caller puts the
 * set in Tag, sets SelectedObservation to the row id and optionally SelectedObsText, then calls
 * ProcessTag to fill the list. The close button only hides the window, so the same instance can be
 * filled again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Zalbetia
{
	public class InformationPane : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListView listView1;
		private string selectedObservation;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ColumnHeader ch1;
		private System.Windows.Forms.ColumnHeader ch2;

		/// <summary>
		/// Suffix appended to the observation id in the heading label; it is empty by default.
		/// </summary>
		public string SelectedObsText
		{
			get
			{
				return( selectedObsText );
			}

			set
			{
				selectedObsText = value;
			}
		}

		public string SelectedObservation
		{
			get
			{
				return selectedObservation;
			}

			set
			{
				selectedObservation = value;
			}
		}
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private string selectedObsText = "";

		public InformationPane()
		{
			InitializeComponent();
			// The Property and Value columns are built here, after InitializeComponent.
			listView1.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			ch1 = new ColumnHeader();
			ch2 = new ColumnHeader();
			ch1.Text = "Property";
			ch2.Text = "Value";
			listView1.Columns.AddRange( new ColumnHeader[] {ch1, ch2});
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

		public void ProcessTag()
		{
			// Leaves the window unchanged when there is no data or no id.
			if( Tag == null || selectedObservation == null || selectedObservation == "" )
			{
				return;
			}
			else
			{
				this.Text = selectedObservation;
				label1.Text = selectedObservation + selectedObsText;
				listView1.Items.Clear();
				// Tag must hold an InformationSet; a value of any other type makes this cast
				// throw.
				InformationSet arrayData = (InformationSet)Tag;
				int row = arrayData.GetRowIndexFromId( selectedObservation );

				// Reads every column of the looked-up row, and a column whose read throws counts
				// as empty. Values are trimmed, and blanks or "." are skipped. For example, the
				// values " 42 " and "." under Age and Sex show only Age / 42.
				for( int n = 0; n < arrayData.NumCols; n++ )
				{
					string value;
					try
					{
						 value = arrayData.GetDataPoint( row, n );
					}
					catch
					{
						value = "";
					}
					value = value.Trim();

					if( value != "" && value != "." )
					{
						listView1.Items.Add( new ListViewItem(new string[] { arrayData.GetColumnName( n ), value } ));
					}
				}
			}

		}
	
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(8, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(392, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.GridLines = true;
            this.listView1.Location = new System.Drawing.Point(8, 56);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(144, 168);
            this.listView1.TabIndex = 1;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(24, 8);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(72, 16);
            this.button1.TabIndex = 2;
            this.button1.Text = "close";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // InformationPane
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(166, 254);
            this.ControlBox = false;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(168, 256);
            this.Name = "InformationPane";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "InformationPane";
            this.ResumeLayout(false);

		}
		#endregion

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Hides rather than closes, which keeps the form and its contents for later ProcessTag
			// calls.
			Visible = false;
		}
	}
}
