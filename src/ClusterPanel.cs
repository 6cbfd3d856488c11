/*
 * Lays out a heat-map image next to two tree views, and can save them together as one PNG. The
 * tree-and-image constructor, or setData, hands the summary to the image and the two tree roots to
 * the ClusterView controls. It then sets each track bar's range from its view's MaxDepth, and
 * moving a bar changes how deep that view draws. The image-only constructor hides both trees and
 * both bars. The Save button draws the views and the image into one bitmap through their
 * DrawGraphicsOnly methods. For that draw, the label and color flags are switched to the dialog's
 * choices and put back afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zalbetia
{
	/// <summary>
	/// Panel showing a cluster image with its row and column trees.
	/// </summary>
	public class ClusterPanel : System.Windows.Forms.UserControl
	{
		private ClusterSummary ClusterSummary;
		private ClusterNode nodeRows;
		private ClusterNode nodeCols;
		private Size pSize;
		private ClusterImage Clusterimage;
		private ClusterView columns;
		private ClusterView rows;
		private System.Windows.Forms.TrackBar trackBarCols;
		private System.Windows.Forms.TrackBar trackBarRows;
		private System.Windows.Forms.Button button1;
		/// <summary>
		/// Both flags read from and write to the rows view only. In the image-only layout, where
		/// that view is hidden, setting them does nothing.
		/// </summary>
		public bool ShowColors{get{return rows.ShowColors;} set {if (hasRowCol) {rows.ShowColors = value;}}}
		public bool ShowLabel {get {return rows.ShowLabels;} set {if (hasRowCol) {rows.ShowLabels = value;}}}
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The file name offered by the save dialog until setData replaces it with the summary's
		/// Name.
		/// </summary>
		private string fileName = "chart";
		/// <summary>
		/// False only in the image-only layout. It gates the flag setters and disables the tree
		/// options in the save dialog.
		/// </summary>
		private bool hasRowCol = true;	

		public ClusterPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Image-only layout with no trees. ClusterSummary holds only the data set, for Save; the
		/// tree roots and pSize stay unset here.
		/// </summary>
		public ClusterPanel(DataSet dSet,DataGrouping dGrp, Size pSize)
		{
			hasRowCol = false;
			Clusterimage = new ClusterImage(dSet, dGrp);
			Clusterimage.DrawLines = true;
			// InitializeComponent overwrites the Clusterimage field with a new empty image, so the
			// data set's image is kept in this local until it is swapped back in below.
			ClusterImage image = Clusterimage;
			ClusterSummary = new ClusterSummary();
			ClusterSummary.Dset = dSet;
			
			InitializeComponent();
			// InitializeComponent puts an empty image in place; the data set's image takes its
			// place.
			this.Controls.Remove(Clusterimage);
			Clusterimage = image;
			this.Controls.Add(Clusterimage);
			rows.Visible = false;
			this.columns.Visible = false;
			this.trackBarCols.Visible = false;
			this.trackBarRows.Visible = false;

			// The image sits at (80, 80) with an 80-pixel margin on the left and top; a 300x200
			// image gives a 380x280 panel.
			Clusterimage.Size = pSize;
			this.Size = new System.Drawing.Size(pSize.Width + 80, pSize.Height + 80);
			
			Clusterimage.Location= new System.Drawing.Point(80,80);
		}

		public ClusterPanel(ClusterSummary eSum, ClusterNode row, ClusterNode cols, Size pSize)
		{
			this.pSize = pSize;
			this.ClusterSummary = eSum;
			nodeRows = row;
			nodeCols = cols;

			int sizeX = this.pSize.Width;
			int sizeY = this.pSize.Height;
			
			InitializeComponent();
			Clusterimage.setRowsCols(eSum);
			// The rows view draws the tree passed as cols and sits left of the image. The columns
			// view draws the tree passed as row and sits above it.
			rows.IsColumns = false;
			rows.RootNode = nodeCols;

			this.columns.IsColumns = true;
			this.columns.RootNode = nodeRows;

			// Each bar spans 1 to its view's MaxDepth. The column bar starts at Minimum and the
			// row bar at Maximum, and the scroll handlers map both of those ends to the same
			// depth.
			this.trackBarCols.Maximum = columns.MaxDepth;
			this.trackBarCols.Minimum = 1;
			this.trackBarCols.TickFrequency = 1;
			this.trackBarCols.Value = this.trackBarCols.Minimum;
			
			this.trackBarRows.Maximum = rows.MaxDepth;
			this.trackBarRows.Minimum = 1;
			this.trackBarRows.TickFrequency = 1;
			this.trackBarRows.Value = this.trackBarRows.Maximum;

			this.Clusterimage.Size = pSize;
			// The trees take half the image size on each axis. Example: pSize 400x300 gives a
			// 630x510 panel, the image at (220,170), a 400x150 column view at (220,20), a 200x300
			// row view at (20,170), and the column bar at (170,20).
			this.Size = new System.Drawing.Size((int)((sizeX * 1.5) + 30), (int)((sizeY * 1.5) + 60));
			this.columns.Size = new System.Drawing.Size(sizeX,sizeY/2);
			this.rows.Size =  new System.Drawing.Size(sizeX/2,sizeY);
			
			Clusterimage.Location= new System.Drawing.Point((int)(20 + (.5 * sizeX)),(int) (20 + (.5 * sizeY)));
			this.columns.Location = new System.Drawing.Point( (int)(20 + (.5 * sizeX)),20);
			this.rows.Location = new System.Drawing.Point(20, (int)(20 + (.5 * sizeY)));
			this.trackBarCols.Location = new System.Drawing.Point(this.columns.Location.X - 50, this.columns.Location.Y);
			this.trackBarRows.Location = new System.Drawing.Point(this.rows.Location.X, this.rows.Location.Y - 50);

			this.Refresh();
		}

		/// <summary>
		/// Repeats the tree wiring of the four-argument constructor for a panel built with the
		/// parameterless one. It leaves sizes and positions as InitializeComponent set them, and
		/// takes the save file name from eSum.Name.
		/// </summary>
		public void setData(ClusterSummary eSum, ClusterNode row, ClusterNode cols)
		{
			this.ClusterSummary = eSum;
			nodeRows = row;
			nodeCols = cols;
			fileName = eSum.Name;
			Clusterimage.setRowsCols(eSum);
			rows.IsColumns = false;
			rows.RootNode = nodeCols;

			this.columns.IsColumns = true;
			this.columns.RootNode = nodeRows;

			this.trackBarCols.Maximum = columns.MaxDepth;
			this.trackBarCols.Minimum = 1;
			this.trackBarCols.TickFrequency = 1;
			this.trackBarCols.Value = this.trackBarCols.Minimum;
			
			this.trackBarRows.Maximum = rows.MaxDepth;
			this.trackBarRows.Minimum = 1;
			this.trackBarRows.TickFrequency = 1;
			this.trackBarRows.Value = this.trackBarRows.Maximum;
			this.Refresh();
		}

		/// <summary>
		/// Gives the column tree's strip to the image: the image grows by the hidden view's height,
		/// the row tree is stretched to match, and both move up to y = 50. The row bar goes 50
		/// pixels right of the row view, at y = 0.
		/// </summary>
		public void HideGeneTree()
		{
			this.trackBarCols.Visible = false;
			this.columns.Visible = false;
			this.Clusterimage.Height = this.Clusterimage.Height + this.columns.Height;
			this.rows.Height = this.Clusterimage.Height;

			this.Clusterimage.Location= new System.Drawing.Point((int)(20 + (.5 * this.Clusterimage.Width)), 50);
			this.rows.Location = new System.Drawing.Point(20,50);
			this.trackBarRows.Location = new System.Drawing.Point(this.rows.Location.X + 50, this.rows.Location.Y - 50);
			this.Refresh();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
					components.Dispose();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ClusterPanel));
			this.button1 = new System.Windows.Forms.Button();
			this.columns = new Zalbetia.ClusterView();
			this.rows = new Zalbetia.ClusterView();
			this.Clusterimage = new Zalbetia.ClusterImage();
			this.trackBarCols = new System.Windows.Forms.TrackBar();
			this.trackBarRows = new System.Windows.Forms.TrackBar();
			((System.ComponentModel.ISupportInitialize)(this.trackBarCols)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarRows)).BeginInit();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(8, 8);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(56, 24);
			this.button1.TabIndex = 1;
			this.button1.Text = "Save";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// columns
			// 
			this.columns.IsColumns = true;
			this.columns.Location = new System.Drawing.Point(200, 8);
			this.columns.MaxDrawingDepth = 1;
			this.columns.Name = "columns";
			this.columns.ShowColors = false;
			this.columns.ShowLabels = false;
			this.columns.Size = new System.Drawing.Size(200, 192);
			this.columns.TabIndex = 2;
			// 
			// rows
			// 
			this.rows.IsColumns = false;
			this.rows.Location = new System.Drawing.Point(8, 200);
			this.rows.MaxDrawingDepth = 1;
			this.rows.Name = "rows";
			this.rows.ShowColors = true;
			this.rows.ShowLabels = false;
			this.rows.Size = new System.Drawing.Size(192, 280);
			this.rows.TabIndex = 3;
			// 
			// Clusterimage
			// 
			this.Clusterimage.DrawLines = false;
			this.Clusterimage.Location = new System.Drawing.Point(200, 200);
			this.Clusterimage.Name = "Clusterimage";
			this.Clusterimage.Size = new System.Drawing.Size(200, 280);
			this.Clusterimage.TabIndex = 0;
			// 
			// trackBarCols
			//
			this.trackBarCols.Location = new System.Drawing.Point(152, 8);
			this.trackBarCols.Name = "trackBarCols";
			this.trackBarCols.Orientation = System.Windows.Forms.Orientation.Vertical;
			this.trackBarCols.Size = new System.Drawing.Size(45, 144);
			this.trackBarCols.TabIndex = 4;
			this.trackBarCols.Scroll += new System.EventHandler(this.trackBarCols_Scroll);
			// 
			// trackBarRows
			// 
			this.trackBarRows.Location = new System.Drawing.Point(8, 152);
			this.trackBarRows.Name = "trackBarRows";
			this.trackBarRows.Size = new System.Drawing.Size(136, 45);
			this.trackBarRows.TabIndex = 5;
			this.trackBarRows.Scroll += new System.EventHandler(this.trackBarRows_Scroll);
			// 
			// ClusterPanel
			// 
			this.Controls.Add(this.Clusterimage);
			this.Controls.Add(this.rows);
			this.Controls.Add(this.columns);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.trackBarCols);
			this.Controls.Add(this.trackBarRows);
			this.Name = "ClusterPanel";
			this.Size = new System.Drawing.Size(728, 576);
			((System.ComponentModel.ISupportInitialize)(this.trackBarCols)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarRows)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void button1_Click(object sender, System.EventArgs e)
		{
			SaveClusterDialog saveClusterDialog = new SaveClusterDialog();
				
			// Tree options are disabled when the panel has no trees. The default size is 14 pixels
			// per data row and per data column.
			if (!hasRowCol) {saveClusterDialog.Disable();}
			saveClusterDialog.setDefault(ClusterSummary.Dset.NumRows * 14, ClusterSummary.Dset.NumCols * 14);
			saveClusterDialog.NumCols = ClusterSummary.Dset.NumCols;
			saveClusterDialog.NumRows = ClusterSummary.Dset.NumRows;
			if (saveClusterDialog.ShowDialog() == DialogResult.OK)
			{
				SaveFileDialog saveImageDialog = new SaveFileDialog();
				saveImageDialog.Title = "Save Cluster Image...";
				saveImageDialog.Filter = "Portable Network Graphics (*.png)|*.png";	
				saveImageDialog.AddExtension = true;
				saveImageDialog.FileName = fileName;
				saveImageDialog.DefaultExt = "png";

				saveImageDialog.OverwritePrompt = true;
					
				if (saveImageDialog.ShowDialog() == DialogResult.OK)
				{
					// The image is NumRows cells wide and NumCols cells tall. Example: 10 rows, 5
					// columns, both scales 14, columns.MaxDepth 6, no row labels and column trees
					// off give 140 by 70, a rowHeight of 84, and a 140x154 bitmap.
					int clusterWidth = (ClusterSummary.Dset.NumRows) * saveClusterDialog.XScale;
					int clusterHeight = (ClusterSummary.Dset.NumCols) * saveClusterDialog.YScale;
					int columnHeight = 0;
					int columnWidth = 0;
					int rowWidth = 0;
					int rowHeight = 0;
					int imageWidth = 0;
					int imageHeight = 0;

					if (saveClusterDialog.IncludesRows)
					{
						if (saveClusterDialog.IncludesRowLabels)
						{
							// Labels add a fixed 144 pixels to the depth of the strip; both tree
							// strips use YScale for depth, even the one on the left.
							rowHeight = columns.MaxDepth * saveClusterDialog.YScale + 144;
						}
						else
						{
							rowHeight = columns.MaxDepth * saveClusterDialog.YScale;
						}
						rowWidth = clusterWidth;
					}
					if (saveClusterDialog.IncludesColumns)
					{
						if (saveClusterDialog.IncludesColumnLabels)
						{
							columnWidth = rows.MaxDepth * saveClusterDialog.YScale + 144;
						}
						else
						{
							columnWidth = rows.MaxDepth * saveClusterDialog.YScale;
						}
						columnHeight = clusterHeight;
					}
					imageWidth = clusterWidth + columnWidth;
					imageHeight = clusterHeight + rowHeight;


					System.Drawing.Bitmap myBitmap = new Bitmap(imageWidth, imageHeight);
					Graphics g = Graphics.FromImage(myBitmap);

					// The current on-screen flags. They are restored after drawing so that saving
					// does not change what the panel shows.
					bool showLabelInColumns = this.columns.ShowLabels;
					bool showLabelInRows = this.rows.ShowLabels;
					bool showColorInRows = this.rows.ShowColors;

					//Set labels and colours from the dialog so that sizes are calculated properly
					this.columns.ShowLabels = saveClusterDialog.IncludesRowLabels;
					this.rows.ShowLabels = saveClusterDialog.IncludesColumnLabels;
					this.rows.ShowColors = saveClusterDialog.IncludesColoration;
					
					// The columns view fills the strip above the image, shifted right by the left
					// strip's width. The rows view fills the strip to the left, shifted down by
					// the top strip's height. The image takes the remaining bottom-right area.
					if (saveClusterDialog.IncludesRows)
					{
						this.columns.DrawGraphicsOnly(g,columnWidth,0,rowWidth,rowHeight);
					}
					if (saveClusterDialog.IncludesColumns)
					{
						this.rows.DrawGraphicsOnly(g,0,rowHeight,columnWidth,columnHeight);
					}
					this.Clusterimage.DrawGraphicsOnly(g,columnWidth,rowHeight,clusterWidth,clusterHeight);
					this.columns.ShowLabels = showLabelInColumns;
					this.rows.ShowLabels = showLabelInRows;
					this.rows.ShowColors = showColorInRows;
					
					myBitmap.Save(saveImageDialog.FileName , System.Drawing.Imaging.ImageFormat.Png);
				}
			}
		}

		private void trackBarCols_Scroll(object sender, System.EventArgs e)
		{
			// The column bar's value is inverted: with Maximum 5, value 2 gives depth 4. Either
			// end gives Maximum + 1, one level past the deepest.
			if (trackBarCols.Value == trackBarCols.Maximum  || trackBarCols.Value == trackBarCols.Minimum)
			{
				columns.MaxDrawingDepth = trackBarCols.Maximum + 1;
			}
			else
			{
				columns.MaxDrawingDepth = trackBarCols.Maximum + 1- trackBarCols.Value;
			}
			columns.Refresh();
		}

		private void trackBarRows_Scroll(object sender, System.EventArgs e)
		{
			// The row bar uses its value directly, so value 3 gives depth 3. As for columns,
			// either end gives Maximum + 1.
			if (trackBarRows.Value == trackBarRows.Maximum || trackBarRows.Value == trackBarRows.Minimum)
			{
				rows.MaxDrawingDepth = trackBarRows.Maximum + 1;
			}
			else
			{
				rows.MaxDrawingDepth = trackBarRows.Value;
			}
			rows.Refresh();
		}
	}

}
