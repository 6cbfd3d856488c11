/*
 * Draws a line chart of per-run percentages held in a SummaryPercentages object, and lets the user
 * hover over and click runs. Training series are drawn in blue and optional testing series in red,
 * each as an overall line plus two group lines. Assigning SumPct rebuilds the chart points through
 * finalizeChartDimensions and repaints, and OnPaint then draws the lines, legends, title, x labels
 * and hover arrow. Mouse movement maps the cursor to the nearest run in currentRun, invalidates
 * the old arrow's strips and paints the new arrow straight onto the control. A click toggles that
 * run in SavedRuns and raises OnRunAdded, while suspendArrow keeps the arrow out of that repaint
 * and out of saved images.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Zalbetia {
	public class SummaryPanel : ChartPanel {

      /// <summary>
      /// The runId argument is positive when a run was added to SavedRuns and negated when it was
      /// removed, so two clicks on run 7 report 7 and then -7.
      /// </summary>
      public delegate void OnRunAddedEventHandler(object sender, EventArgs e, int runId);
      public event OnRunAddedEventHandler OnRunAdded;

		private PointF[] TrainPts, TrainGp1Pts, TrainGp2Pts, TestPts, TestGp1Pts, TestGp2Pts;
      private SummaryPercentages smpct = null;
      /// <summary>
      /// Index of the hovered run; 0 means no run is hovered.
      /// </summary>
      private int currentRun = 0;
      private string flname;
      private ArrayList flaggedRuns = new ArrayList();
      private bool suspendArrow = false;
      private int xscale = 10; 

      public void LoadSummaryPanel(SummaryPercentages smp)
      {
         // Resetting to 0 before the setter repaints keeps an index left from an earlier, longer
         // data set from reaching drawArrowAt, which reads TrainPcts at that index.
         currentRun = 0;
         SumPct = smp;
         BringToFront();
      }

		public SummaryPercentages SumPct {
         set {
            if (value == null) { return; }
            smpct = value;
            finalizeChartDimensions();
            this.Refresh();
         }
         get {
            return smpct;
         }
		}

      public int Xscale
      {
         get { return xscale; }
         set { xscale = value; }
      }

      public string FlName {
         get { return flname; }
         set { flname = value; }
      }

      public int CurrentRun
      {
         get {return currentRun; }
         set { currentRun = value; }
      }

      public bool SuspendArrow {
         get { return suspendArrow; }
         set { suspendArrow = value; }
      }

		public SummaryPanel() : this(null) { }
		public SummaryPanel (SummaryPercentages sumpct) {
         smpct = sumpct;
         flname = @"C:\temp\exportpng.gif";

		   this.MouseMove += new MouseEventHandler(evtMouseMove);

         // Entering or leaving the panel sets no run hovered and clears the plot and header areas,
         // so a stale arrow and its text get repainted away.
         this.MouseEnter += new EventHandler(evtMouseLeave);
         this.MouseLeave += new EventHandler(evtMouseLeave);
         // With no data this returns at once; the points are first built when SumPct is assigned.
         finalizeChartDimensions();

		}

      private void evtMouseLeave(Object sender, EventArgs e)
      {
         currentRun = 0;
         // refresh the area where you display the info text
         Invalidate(new Rectangle((int)(Width * leftOffset) - 4, (int)(Height * topOffset), (int)((1-leftOffset - rightOffset)*Width) + 10, (int)((1-topOffset - bottomOffset)*Height)));
         // The second strip is the 15 pixel header band above the plot where the arrow label sits,
         // widened by 44 pixels to clear long labels.
         Invalidate(new Rectangle((int) (Width * leftOffset) - 4, (int) (Height * topOffset - 15), (int)((1-leftOffset - rightOffset) * Width) + 44,15));
      }

		protected override void OnClick(EventArgs e)
		{
         // Run 0 means nothing is hovered, so such clicks do nothing.
         if (currentRun == 0) { return; }
         // SavedRuns acts as a set: clicking a saved run removes it, and clicking any other run
         // adds it.
         if (smpct.SavedRuns.Contains(currentRun))
         {
            smpct.SavedRuns.Remove(currentRun);
            if (OnRunAdded != null)
               OnRunAdded(this, new EventArgs(), -1 * CurrentRun);
         }
         else
         {
            smpct.SavedRuns.Add(currentRun);
            if (OnRunAdded != null)
               OnRunAdded(this, new EventArgs(), CurrentRun);
         }

         smpct.SavedRuns.Sort();

         // The flag is raised only for this synchronous Refresh, so the arrow is left off until
         // the mouse moves to a different run.
         suspendArrow = true;
         this.Refresh();
         suspendArrow = false;

		}


      private void evtMouseMove(object sender, MouseEventArgs e) {
         if (smpct == null) { return; }
         // The position comes from Cursor.Position converted to client coordinates, not from the
         // event arguments.
         Point loc = this.PointToClient(Cursor.Position);
         int tmpCurrentRun = currentRun;

         if (loc.X < leftOffset * width) 
         {
            currentRun = 0;
            return;
         }

         // add on some shift to allow for clicks in middle of line:
         loc.X = loc.X + (int) (0.5 * xunit);
         // Adding half an x unit before truncating picks the nearest run: with the plot's left
         // edge at 50 and xunit 10, x 64 gives (69-50)/10 = 1.9, so run 1, and x 66 gives 2.1, so
         // run 2.
         currentRun = (int) ((loc.X - width * leftOffset) / xunit);

         // Past the last point the index clamps to the last run and returns without redrawing.
         if (currentRun > smpct.TrainPcts.Count - 1)
         {
            currentRun = smpct.TrainPcts.Count - 1;
            return;
         }

         if (tmpCurrentRun == currentRun) { return; }

         // The three rectangles cover the old arrow head, its vertical line and its label, so the
         // scheduled repaint restores the chart there.
         Invalidate(new Rectangle((int)(tmpCurrentRun * xunit + width * leftOffset - 6), (int)(height * topOffset) - 2, 20, 10)); // delete the arrow and its text
         Invalidate(new Rectangle((int)(tmpCurrentRun*xunit + width*leftOffset - 1), (int)(topOffset*height - 1), 3, (int) (height * (1-bottomOffset-topOffset) + 3))); // remove the line       
         Invalidate(new Rectangle((int)(tmpCurrentRun*xunit + width*leftOffset) - 6, (int)(height * topOffset - 15), 130, 15));
         if (!suspendArrow)
         {
            // The new arrow is painted at once on a fresh Graphics instead of waiting for the
            // invalidated paint.
            drawArrowAt(this.CreateGraphics(), currentRun, Brushes.Chocolate, true);
         }

		}

      private void drawArrowAt(Graphics g, int run, Brush brushcolor) {
         drawArrowAt(g, run, brushcolor, true);
      }

      /// <summary>
      /// Draws a vertical marker across the plot at the run's x position, with a filled triangle
      /// head at the top and a label in the header band. With drawInfo the label shows the run, its
      /// training percent and, when testing data exist, its testing percent; run 3 with fractions
      /// 0.5 and 0.25 reads "3:50%, 25%".
      /// </summary>
      private void drawArrowAt(Graphics g, int run, Brush brushColor, bool drawInfo) {
         if (smpct == null) { return; }

         Pen pencolor = new Pen(brushColor);

         g.DrawLine(pencolor, run*xunit + width*leftOffset, height - bottomOffset*height,
            run*xunit + width*leftOffset, height*topOffset);
         PointF[] triUp = new PointF[4];

         triUp[0] = new PointF(run*xunit + width*leftOffset, height*topOffset - 2);

         triUp[1] = new PointF(run*xunit + width*leftOffset - 5, height*topOffset + 3);

         triUp[2] = new PointF(run*xunit + width*leftOffset + 5, height*topOffset + 3);
         triUp[3] = new PointF(run*xunit + width*leftOffset, height*topOffset - 2);
         g.FillPolygon(brushColor, triUp);

         Font font = new Font("Arial",8);
         string msg2 = "";

         if (drawInfo)
         {
            if (smpct.TestPcts != null && smpct.TestPcts.Count != 0)
            {
               float num = float.Parse(smpct.TestPcts[run].ToString()) * 100;
               msg2 = ", " + num.ToString() + "%";

            }

            g.DrawString(run + ":" + (float.Parse(smpct.TrainPcts[run].ToString()) * 100) + "%" + msg2, 
               font, brushColor, (int) (run*xunit + Width * leftOffset) - 6, Height*topOffset - 15);
         }
         else
         {
           g.DrawString(run + "", font, brushColor, (int)(run * xunit + width * leftOffset) - 6, height * topOffset - 15);
         }
      }

		/// <summary>
		/// Renders the chart at a fixed 1024 by 768 pixels into a bitmap with the arrow suspended,
		/// saves it as PNG under imgName, then restores the panel's own size and repaints.
		/// </summary>
		public override void saveImage(String imgName) {
         suspendArrow = true;
         width = 1024; height = 768; finalizeChartDimensions();

         Bitmap pic = new Bitmap(width, height);
         Graphics gx = Graphics.FromImage(pic);
         // The white fill gives the image a background before OnPaint draws over it.
         gx.FillRectangle(Brushes.White, 0, 0, width, height);
         OnPaint(new PaintEventArgs(gx, new Rectangle(0,0,width,height)));

			pic.Save(imgName, System.Drawing.Imaging.ImageFormat.Png);

         suspendArrow = false;

         // width and height are reset from the control's Width and Height so that mouse mapping
         // and painting use the on-screen size again.
         width = Width; height = Height; finalizeChartDimensions();
         Refresh();
		}

      /// <summary>
      /// One x unit per run (run 0 is unused) and 100 y units for the percentages; each series
      /// becomes its chart points.
      /// </summary>
      protected override void finalizeChartDimensions() {
         // The test point arrays are rebuilt only when testing percentages exist.
         if (smpct == null) { return; }
         setTotalXvalues(smpct.TrainPcts.Count - 1);
         setTotalYvalues(100);
         TrainPts = chartPoints(smpct.TrainPcts);
         TrainGp1Pts = chartPoints(smpct.Grp1PctsTrain);
         TrainGp2Pts = chartPoints(smpct.Grp2PctsTrain);
         if (smpct.TestPcts != null && smpct.TestPcts.Count != 0)
         {
            TestPts = chartPoints(smpct.TestPcts);
            TestGp1Pts = chartPoints(smpct.Grp1PctsTest);
            TestGp2Pts = chartPoints(smpct.Grp2PctsTest);
         }
      }

      /// <summary>
      /// The stored values are fractions; run i is drawn at x = i and y = value * 100.
      /// </summary>
      private PointF[] chartPoints(ArrayList values) {
         PointF[] pts = new PointF[values.Count];
         for (int run = 0; run < values.Count; run++)
         {
            // Convert.ToSingle accepts any numeric type stored in the list; a value of 0.42 at
            // index 5 becomes the point for (5, 42).
            pts[run] = chartPoint(run, Convert.ToSingle(values[run]) * 100);
         }
         return pts;
      }

		protected override void OnPaint(PaintEventArgs e) {
         base.OnPaint(e);

         if (smpct == null) { return; }

			Graphics dc = e.Graphics;

         float chart_width = (1.0f - rightOffset - leftOffset) * width;
			float chart_height = (1.0f - topOffset - bottomOffset) * height;

			Pen c0Pen = new Pen(Color.Blue);
			c0Pen.Width = 2;
			Pen c1Pen = new Pen(Color.Blue);
			c1Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
			Pen c2Pen = new Pen(Color.Blue);
			c2Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

         Pen c0PenTest = null, c1PenTest = null, c2PenTest = null;
			

			if (antialias)
				dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			dc.DrawLines(c0Pen, TrainPts);
			dc.DrawLines(c1Pen, TrainGp1Pts);
			dc.DrawLines(c2Pen, TrainGp2Pts);

         if (flaggedRuns.Count > 0)
         {
            SolidBrush flagPen = new SolidBrush(Color.FromArgb(128, Color.Gray));
            for(int i = 0; i<flaggedRuns.Count; i++)
            {
               dc.FillRectangle(flagPen, i*xunit + leftOffset*width, height - (bottomOffset*height) - 100*yunit, xunit, chart_height);
            }
         }
			
         Font f = new Font("Arial", 8);

			// Draw series descriptions
			SizeF sz1 = dc.MeasureString(smpct.trainName, f, new SizeF(chart_width / 3f, 10000));
			SizeF sz2 = dc.MeasureString(smpct.gp1TrainName, f, new SizeF(chart_width / 4f, 10000));
			float shift = 6;
			// The training legend sits 0.6 of the bottom margin above the bottom edge and the
			// testing legend 0.3, both below the x labels. Each entry is a 20 pixel sample line
			// with its name 25 pixels to the right, and the next entry starts after that name's
			// measured width plus 25 and shift.
			PointF c0Prompt = new PointF(width * leftOffset, height - 0.6f * height * bottomOffset);
			PointF gp1CPrompt = new PointF(c0Prompt.X + sz1.Width+25 + shift, height - (0.6f * height * bottomOffset));
			PointF gp2CPrompt = new PointF(gp1CPrompt.X + sz2.Width+25 + shift, height - (0.6f * height * bottomOffset));
			
			dc.DrawLine(c0Pen, c0Prompt.X, c0Prompt.Y, 
				c0Prompt.X + 20, c0Prompt.Y); 
			dc.DrawLine(c1Pen, gp1CPrompt.X, gp1CPrompt.Y, 
				gp1CPrompt.X + 20, gp1CPrompt.Y); 
			dc.DrawLine(c2Pen, gp2CPrompt.X, gp2CPrompt.Y, 
				gp2CPrompt.X + 20, gp2CPrompt.Y);

			if (antialias)
				dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
			dc.DrawString(smpct.trainName, f, Brushes.Black, c0Prompt.X + 25, c0Prompt.Y - 8);
         dc.DrawString(smpct.gp1TrainName, f, Brushes.Black, gp1CPrompt.X + 25, gp1CPrompt.Y - 8);
         dc.DrawString(smpct.gp2TrainName, f, Brushes.Black, gp2CPrompt.X + 25, gp2CPrompt.Y - 8);


			// Draw the "Testing" series if they exist
         if (smpct.TestPcts != null && smpct.TestPcts.Count != 0)
         {
            c0PenTest = new Pen(Color.Red);
            c0PenTest.Width = 2;
            c1PenTest = new Pen(Color.Red);
            c1PenTest.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            c2PenTest = new Pen(Color.Red);
            c2PenTest.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

            if (antialias)
               dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            dc.DrawLines(c0PenTest,TestPts);
            dc.DrawLines(c1PenTest,TestGp1Pts);
            dc.DrawLines(c2PenTest,TestGp2Pts);

			
				// Draw series descriptions
            SizeF szTr1 = dc.MeasureString(smpct.testName, f, new SizeF(chart_width / 3f, 10000));
            SizeF szTr2 = dc.MeasureString(smpct.gp1TestName, f, new SizeF(chart_width / 4f, 10000));
				PointF tr0Prompt = new PointF(width*leftOffset, height - 0.3f*height*bottomOffset);
            PointF tr1Prompt = new PointF(tr0Prompt.X + szTr1.Width + 25 + shift, height - (0.3f * height * bottomOffset));
            PointF tr2Prompt = new PointF(tr1Prompt.X + szTr2.Width + 25 + shift, height - (0.3f * height * bottomOffset));
			
            dc.DrawLine(c0PenTest, tr0Prompt.X, tr0Prompt.Y, tr0Prompt.X + 20, tr0Prompt.Y);
            dc.DrawLine(c1PenTest, tr1Prompt.X, tr1Prompt.Y, tr1Prompt.X + 20, tr1Prompt.Y);
            dc.DrawLine(c2PenTest, tr2Prompt.X, tr2Prompt.Y, tr2Prompt.X + 20, tr2Prompt.Y);

				if (antialias)
					dc.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

            dc.DrawString(smpct.testName, f, Brushes.Black, tr0Prompt.X + 25, tr0Prompt.Y - 8);
            dc.DrawString(smpct.gp1TestName, f, Brushes.Black, tr1Prompt.X + 25, tr1Prompt.Y - 8);
            dc.DrawString(smpct.gp2TestName, f, Brushes.Black, tr2Prompt.X + 25, tr2Prompt.Y - 8);

			}

			Font h = new Font("Tahoma", 12);
			// The title cell spans the middle half of the plot width in the upper part of the top
			// margin, with the text centred.
			RectangleF titleCell = new RectangleF(leftOffset*width + 0.25f*(chart_width), 0.15f*(height*topOffset), 0.5f*(chart_width), 0.55f*(height*topOffset));
			StringFormat fmt = new StringFormat();
			fmt.Alignment = StringAlignment.Center;

			dc.DrawString(smpct.Title, h, Brushes.Black, titleCell, fmt);

         // A label goes at every Xscale runs from Xscale up to Count - Xscale, so with Xscale 10
         // and 45 entries runs 10, 20 and 30 are labelled. Each label is moved left 3, 6 or 9
         // pixels for one, two or three digits so that it sits roughly centred under its point.
         for (int i = Xscale; i <= smpct.TrainPcts.Count - Xscale; i += Xscale)
         {
            PointF runPoint = new PointF(this.chartPoint(i, 0).X - ((i < 10) ? 3 : ((i < 100) ? 6  : 9)), height - bottomOffset*height + 3);
            dc.DrawString(i.ToString(), new Font("Arial",9), Brushes.Black, runPoint);
         }

         // The arrow is left out during OnClick's refresh and during saveImage.
         if (!suspendArrow)
         {
            drawArrowAt(dc, currentRun, Brushes.Chocolate, true);
         }

		}

	}
}
