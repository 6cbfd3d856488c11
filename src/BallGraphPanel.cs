/*
 * Draws a chart in which each entry of lineStructs becomes one horizontal row: two textured
 * circles centred on the two means, each with the pixel length of its standard deviation as
 * radius, with their overlap filled purple, labels above them, small balls for the individual
 * points and a ticked axis along the row. Every paint first calls recalculateDimensions, which
 * sets graphMin, graphMax and the margins that realToAbs then uses to turn values into x pixels.
 * drawingWidth and drawingHeight come from the panel's Resize event; saveImage swaps them for the
 * bitmap size while it reuses the same paint handler, then puts them back.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Reflection;

namespace Zalbetia
{
	public partial class BallGraphPanel : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// tickMin and tickMax widen the value range to take them in, but only when the two differ;
        /// at the default 0 and 0 they are ignored.
        /// </summary>
        public int tickMax = 0;
        public int tickMin = 0;
        /// <summary>
        /// Spacing of the axis ticks and the multiple the range is rounded out to. It is expected
        /// to be positive: the tick loop adds it until it passes graphMax, and with drawXAxis a
        /// zero value makes the % in recalculateDimensions throw DivideByZeroException.
        /// </summary>
        public int tickStep = 10;
        public int tickFontSize = 14;
        public int tickLineWidth = 1;
        public bool drawOuterCircle = false;
        /// <summary>
        /// The side margins are marginPct of the drawing width, capped at marginMax pixels.
        /// </summary>
        public int marginMax = 50;
        public float marginPct = 0.1f;
        public bool drawXAxis = true;
        public int labelFontSize = 16;
        public int imageWidth = 1024;
        public int imageHeight = 768;
        public bool autoAdjustImageHeight = true;

        /// <summary>
        /// Pixel x positions that graphMin and graphMax map to, set by recalculateDimensions.
        /// </summary>
        private float leftMargin;
        private float rightMargin;
        /// <summary>
        /// Size used for layout: the panel size after a resize, or the bitmap size while saveImage
        /// runs.
        /// </summary>
        private int  drawingHeight;
        private int  drawingWidth;
        /// <summary>
        /// Start at the opposite extremes so the first row's bounds replace them;
        /// recalculateDimensions resets them to these values each time.
        /// </summary>
        private float graphMin = float.MaxValue;
        private float graphMax = float.MinValue;

        /// <summary>
        /// Rows to draw, as lineStruct objects, placed top to bottom in list order; changes show
        /// after ReDraw or the next paint.
        /// </summary>
        public ArrayList lineStructs;

        /// <summary>
        /// One row: two groups, each with a mean, a standard deviation and an optional label, plus
        /// individual points.
        /// </summary>
        public class lineStruct
        {
            public float gp1Mean;
            public float gp2Mean;
            public float gp1Stdev;
            public float gp2Stdev;
            public string gp1Label = "";
            public string gp2Label = "";

            /// <summary>
            /// Keys are the point values, which must be boxed floats because the foreach loops cast
            /// them. Values are boxed ints that choose the ball colour in the paint handler: 1
            /// blue, 2 red, anything else green.
            /// </summary>
            public SortedList pts = new SortedList();
            public SortedList ptsCount = new SortedList();

            public lineStruct()
            {

            }
            
            /// <summary>
            /// Smallest value the row needs on the axis: the lower of the two mean-minus-deviation
            /// edges, lowered further by any smaller point. For gp1 10±2, gp2 5±1 and a point at 3,
            /// the start is 4 and the result is 3.
            /// </summary>
            public float lowestValue()
            {              
                float lowest = (gp1Mean - gp1Stdev < gp2Mean - gp2Stdev ? gp1Mean - gp1Stdev : gp2Mean - gp2Stdev);

                foreach (float key in pts.GetKeyList())
                {
                    if (key < lowest)
                    {
                        lowest = key;
                    }
                }

                return lowest;
            }

            /// <summary>
            /// Mirror of lowestValue: the higher of the two mean-plus-deviation edges, raised by
            /// any larger point key.
            /// </summary>
            public float greatestValue()
            {
                float greatest = (gp1Mean + gp1Stdev > gp2Mean + gp2Stdev ? gp1Mean + gp1Stdev : gp2Mean + gp2Stdev);

                foreach (float key in pts.GetKeyList())
                {
                    if (key > greatest)
                    {
                        greatest = key;
                    }
                }

                return greatest;
            }
        }

        private Panel drawingPanel;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public BallGraphPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            lineStructs = new ArrayList();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.drawingPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // drawingPanel
            // 
            this.drawingPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.drawingPanel.Location = new System.Drawing.Point(0, 0);
            this.drawingPanel.Name = "drawingPanel";
            this.drawingPanel.Size = new System.Drawing.Size(544, 544);
            this.drawingPanel.TabIndex = 0;
            this.drawingPanel.Resize += new System.EventHandler(this.drawingPanel_Resize);
            this.drawingPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.drawingPanel_Paint);
            // 
            // BallGraphPanel
            // 
            this.Controls.Add(this.drawingPanel);
            this.Name = "BallGraphPanel";
            this.Size = new System.Drawing.Size(544, 544);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Maps a data value linearly onto the horizontal pixel span. graphMin lands on leftMargin
        /// and graphMax on rightMargin.
        /// </summary>
        public float realToAbs(float x)
        {
            // Example: graphMin 0, graphMax 30, margins 50 and 974: x = 15 gives 15 * 924 / 30 +
            // 50 = 512, the midpoint. recalculateDimensions keeps graphMax apart from graphMin so
            // the division has a nonzero divisor.
            return (x-graphMin)*(rightMargin-leftMargin)/(graphMax-graphMin)+leftMargin;            
        }

        /// <summary>
        /// Derives the value range and margins that realToAbs depends on from all rows, the tick
        /// bounds and the drawing width; the paint handler calls it first on each paint.
        /// </summary>
        public void recalculateDimensions()
        {
            graphMin = float.MaxValue;
            graphMax = float.MinValue;

            foreach (lineStruct ls in lineStructs)
            {
                float lineMin = ls.lowestValue();
                float lineMax = ls.greatestValue();

                if (lineMin < graphMin) { graphMin = lineMin; }
                if (lineMax > graphMax) { graphMax = lineMax; }
            }

            if (tickMax != tickMin)
            {
                if (tickMin < graphMin) { graphMin = tickMin; }
                if (tickMax > graphMax) { graphMax = tickMax; }
            }

            if (drawXAxis)
            {
                // Rounds graphMax up to the next multiple of tickStep. With tickStep 10, 23.4
                // ceils to 24, 24 % 10 = 4 and (10 - 4) % 10 = 6, so the result is 30; an exact 30
                // adds (10 - 0) % 10 = 0.
                graphMax = (int)Math.Ceiling(graphMax) + Math.Abs((tickStep - ((int)Math.Ceiling(graphMax) % tickStep)) % tickStep);
                // Rounds graphMin down to a multiple of tickStep, also for negatives, where C# %
                // keeps the sign. 3.6 floors to 3 and (10 + 3) % 10 = 3, giving 0; -3.6 floors to
                // -4 and (10 - 4) % 10 = 6, giving -10.
                graphMin = (int)Math.Floor(graphMin) - Math.Abs((tickStep+((int)Math.Floor(graphMin) % tickStep)) % tickStep);
            }
            // An empty range, as for rows with no spread, gets one tick step of width.
            if (graphMax == graphMin) { graphMax += tickStep; }

            // Example: width 1024 at 0.1 gives 102.4, over the cap of 50, so the margins are 50
            // and 974; width 400 gives 40 and 360.
            if (drawingWidth * marginPct > marginMax)
            {
                leftMargin = marginMax;
                rightMargin = drawingWidth - leftMargin;
            }
            else
            {
                leftMargin = (drawingWidth * marginPct);
                rightMargin = drawingWidth - leftMargin;
            }
        }


        private void drawingPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            recalculateDimensions();
            float ptSize = 3;

            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;  // improve quality

            // drawingHeight and the row count are ints, so the division truncates before the float
            // conversion. Rows sit at c, 2c and so on, leaving a gap of c above the first and
            // below the last; height 768 with two rows gives c = 256 and rows at 256 and 512.
            float c = drawingHeight / (lineStructs.Count + 1);      // scaling factor

            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

            // The three ball images are read from embedded resources on every paint and used as
            // texture brushes.
            Image blueBall = Image.FromStream(asm.GetManifestResourceStream("Zalbetia.Images.blueball2.gif"));
            Image greenBall = Image.FromStream(asm.GetManifestResourceStream("Zalbetia.Images.greenball2.gif"));
            Image redBall = Image.FromStream(asm.GetManifestResourceStream("Zalbetia.Images.redball2.gif"));

            
            TextureBrush blueBrush = new TextureBrush(blueBall);
            TextureBrush redBrush = new TextureBrush(redBall);
            TextureBrush greenBrush = new TextureBrush(greenBall);

            SolidBrush wb = new SolidBrush(System.Drawing.Color.White);

            // Clearing to white also gives saveImage's new bitmap an opaque background instead of
            // a transparent one.
            g.FillRectangle(wb, 0, 0, drawingWidth, drawingHeight);

            foreach (lineStruct ls in lineStructs)
            {
                // IndexOf compares references, so if the same lineStruct is added twice, both
                // copies are drawn on the row of the first.
                int rowNumber = lineStructs.IndexOf(ls) + 1;
                // rowY is truncated to an int and used for the axis and labels, while circles and
                // points use the unrounded rowNumber * c.
                int rowY = (int)(rowNumber * c);
                                               
                // x1 is the left edge of the group's circle and d1 its radius in pixels, the pixel
                // length of one deviation, so the circle is centred on the mean on the same scale
                // as the axis.
                float x1 = realToAbs(ls.gp1Mean - ls.gp1Stdev);
                float d1 = realToAbs(ls.gp1Mean) - x1;
                float x2 = realToAbs(ls.gp2Mean - ls.gp2Stdev);
                float d2 = realToAbs(ls.gp2Mean) - x2;

                // Maps one copy of the texture onto the circle's bounding box. The transforms add
                // to the brush's current matrix, so the ResetTransform calls below are needed
                // before the brush is reused. A circle whose radius is under a pixel is not filled.
                if (d1 >= 1)
                {
                    blueBrush.TranslateTransform(x1, rowNumber * c - d1);
                    blueBrush.ScaleTransform(2 * d1 / blueBrush.Image.Width, 2 * d1 / blueBrush.Image.Height);
                    g.FillEllipse(blueBrush, x1, rowNumber * c - d1, 2 * d1, 2 * d1);
                }
                if (d2 >= 1)
                {
                    redBrush.TranslateTransform(x2, rowNumber * c - d2);
                    redBrush.ScaleTransform(2 * d2 / redBrush.Image.Width, 2 * d2 / redBrush.Image.Height);                
                    g.FillEllipse(redBrush, x2, rowNumber * c - d2, 2 * d2, 2 * d2);                
                }

                blueBrush.ResetTransform();
                redBrush.ResetTransform();

                // The overlap is built as the intersection of the two circles' regions and filled
                // purple on top of both balls; it is skipped when either circle was too small to
                // draw.
                if (d1 >= 1 && d2 >= 1)
                {
                    GraphicsPath gpath = new GraphicsPath();
                    gpath.AddEllipse(x1, rowNumber * c - d1, 2 * d1, 2 * d1);
                    System.Drawing.Region g1 = new System.Drawing.Region(gpath);
                    gpath.Reset();

                    gpath.AddEllipse(x2, rowNumber * c - d2, 2 * d2, 2 * d2);
                    System.Drawing.Region g2 = new System.Drawing.Region(gpath);
                    gpath.ClearMarkers();

                    g1.Intersect(g2);

                    g.FillRegion(Brushes.Purple, g1);
                    gpath.Dispose();
                    g1.Dispose();
                    g2.Dispose();
                }

                Font font = new Font("Times New Roman", labelFontSize);

                // Each label is centred on its mean and raised above the row line by the circle's
                // radius plus 1.7 times the font size: radius 40 and size 16 put its top 67.2
                // pixels above rowY.
                if (ls.gp1Label.CompareTo("") != 0)
                {                    
                    float l1 = CalculateTextWidth(g, ls.gp1Label, font);
                    float rm = realToAbs(ls.gp1Mean) - realToAbs(ls.gp1Mean - ls.gp1Stdev);
                    g.DrawString(ls.gp1Label, font, Brushes.Black, realToAbs(ls.gp1Mean) - (l1 / 2), rowY - rm - labelFontSize * 1.7f);
                }

                if (ls.gp2Label.CompareTo("") != 0)
                {
                    float l2 = CalculateTextWidth(g, ls.gp2Label, font);
                    float rs = (realToAbs(ls.gp2Mean) - realToAbs(ls.gp2Mean - ls.gp2Stdev));
                    g.DrawString(ls.gp2Label, font, Brushes.Black, realToAbs(ls.gp2Mean) - (l2 / 2), rowY - rs - labelFontSize * 1.7f);
                }
                
                // Outlines use the same boxes as the fills but are drawn even for circles under
                // one pixel.
                if (drawOuterCircle)
                {
                    g.DrawEllipse(Pens.Black, realToAbs(ls.gp1Mean - ls.gp1Stdev), rowNumber * c - (realToAbs(ls.gp1Mean) - realToAbs(ls.gp1Mean - ls.gp1Stdev)), 2 * (realToAbs(ls.gp1Mean) - realToAbs(ls.gp1Mean - ls.gp1Stdev)), 2 * (realToAbs(ls.gp1Mean) - realToAbs(ls.gp1Mean - ls.gp1Stdev)));
                    g.DrawEllipse(Pens.Black, realToAbs(ls.gp2Mean - ls.gp2Stdev), rowNumber * c - (realToAbs(ls.gp2Mean) - realToAbs(ls.gp2Mean - ls.gp2Stdev)), 2 * (realToAbs(ls.gp2Mean) - realToAbs(ls.gp2Mean - ls.gp2Stdev)), 2 * (realToAbs(ls.gp2Mean) - realToAbs(ls.gp2Mean - ls.gp2Stdev)));
                }

                // Each point becomes a ball of radius ptSize centred on its value on the row line
                // and coloured by its stored group code. Transforms are reset after every point so
                // the next one starts from the identity matrix.
                foreach (float pt1 in ls.pts.GetKeyList())
                {   
                    switch ((int)ls.pts[pt1])
                    {
                        case 1:
                            blueBrush.TranslateTransform(realToAbs(pt1) - ptSize, rowNumber * c - ptSize);
                            blueBrush.ScaleTransform(2 * ptSize / blueBrush.Image.Width, 2 * ptSize / blueBrush.Image.Height);
                            g.FillEllipse(blueBrush, realToAbs(pt1) - ptSize, rowNumber * c - ptSize, 2 * ptSize, 2 * ptSize);
                            break;

                        case 2:
                            redBrush.TranslateTransform(realToAbs(pt1) - ptSize, rowNumber * c - ptSize);
                            redBrush.ScaleTransform(2 * ptSize / redBrush.Image.Width, 2 * ptSize / redBrush.Image.Height);
                            g.FillEllipse(redBrush, realToAbs(pt1) - ptSize, rowNumber * c - ptSize, 2 * ptSize, 2 * ptSize);
                            break;

                        default:
                            greenBrush.TranslateTransform(realToAbs(pt1) - ptSize, rowNumber * c - ptSize);
                            greenBrush.ScaleTransform(2 * ptSize / greenBrush.Image.Width, 2 * ptSize / greenBrush.Image.Height);
                            g.FillEllipse(greenBrush, realToAbs(pt1) - ptSize, rowNumber * c - ptSize, 2 * ptSize, 2 * ptSize);
                            break;


                    }

                    if (drawOuterCircle) g.DrawEllipse(Pens.Black, realToAbs(pt1) - ptSize, rowNumber * c - ptSize, 2 * ptSize, 2 * ptSize);

                    blueBrush.ResetTransform();
                    redBrush.ResetTransform();
                    greenBrush.ResetTransform();

                }

                // The axis runs between the margins on every row, with ticks every tickStep from
                // (int)graphMin to graphMax; with drawXAxis the range is already a multiple of
                // tickStep, so 0 to 30 by 10 gives ticks 0, 10, 20 and 30.
                g.DrawLine(Pens.Black, leftMargin, rowY, rightMargin, rowY);

                for (int i = (int)graphMin; i <= graphMax; i += tickStep)
                {
                    // tickFontSize / 2 is integer division (14 gives 7) and sets both the tick's
                    // length downward and the top of its label.
                    g.DrawLine(Pens.Black, realToAbs(i), rowY + (tickFontSize / 2), realToAbs(i), rowY);

                    Font ftn = new Font("Times New Roman", tickFontSize);

                    string s = "" + i;

                    float tw = CalculateTextWidth(g, s, ftn);

                    g.DrawString(s, ftn, Brushes.Black, realToAbs(i) - tw / 2, rowY + (tickFontSize / 2));
                    ftn.Dispose();
                }
                font.Dispose();
            }   

            // The images and brushes are made anew on each paint, and released here.
            blueBrush.Dispose();
            redBrush.Dispose();
            greenBrush.Dispose();
            blueBall.Dispose();
            greenBall.Dispose();
            redBall.Dispose();
            wb.Dispose();

        }

        /// <summary>
        /// Keeps the layout size in step with the panel and requests a repaint.
        /// </summary>
        private void drawingPanel_Resize(object sender, System.EventArgs e)
        {
            drawingWidth = drawingPanel.Width;
            drawingHeight = drawingPanel.Height;

            drawingPanel.Invalidate();            
        }

        /// <summary>
        /// Renders the same chart into a width by height bitmap and saves it as PNG at path. The
        /// layout size is switched to the bitmap's for the paint, so margins and rows scale to it,
        /// then set back to the panel's so screen painting is unaffected.
        /// </summary>
        public void saveImage(string path, int width, int height)
        {
            drawingWidth = width;
            drawingHeight = height;

            Bitmap bmp = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(bmp);

            // now we give this graphics object to our own function that determines where to put stuff        
            drawingPanel_Paint(this, new System.Windows.Forms.PaintEventArgs(g, new Rectangle(0, 0, width, height)) );                      

            bmp.Save(path, ImageFormat.Png);
            g.Dispose();
            bmp.Dispose();

            drawingWidth = drawingPanel.Width;
            drawingHeight = drawingPanel.Height;
        }

        /// <summary>
        /// Removes all rows; the panel shows the change only after ReDraw or another repaint.
        /// </summary>
        public void resetData()
        {
            lineStructs.Clear();
        }

        public void ReDraw()
        {
            drawingPanel.Invalidate();
        }
    }
}
