/*
 * A white Windows Forms panel that draws point series as coloured lines, with a title, axis
 * labels, axes through the data origin and optional ticks. AddPoints copies each series and its
 * colour into a list and widens a running bounding box, and Clear resets both. Painting on screen
 * and saving to an image share paintGraphics, which reads the width and height fields. OnPaint
 * sets those fields from the control size, while SaveImage sets them to the bitmap size and then
 * restores them. Every data coordinate passes through realToGraph, which scales the bounding box
 * into the area left inside the offset margins.
 */
namespace Zalbetia
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Collections;
	using System.Windows.Forms;

	public class PlotChart : System.Windows.Forms.Panel
	{
		/// <summary>
		/// Pixel size that paintGraphics and realToGraph lay out against; during SaveImage it holds
		/// the bitmap size, not the control size.
		/// </summary>
		private int width;
		private int height;

		private string title = null;
		private string xLabel = null;
		private string yLabel = null;
    
		/// <summary>
		/// Tick settings all default to 0, which turns ticks off; tickLineWidth is passed to
		/// realToGraph as a coordinate, so it is measured in data units, not pixels.
		/// </summary>
		private float tickMin = 0.0f;
		private float tickMax = 0.0f;
		private float tickStep = 0.0f;
		private float tickLineWidth = 0.0f;
		private float tickFontSize = 0.0f;

		/// <summary>
		/// Margins as fractions of width and height, applied on both sides: 0.1 on a 500-pixel
		/// width leaves 50 pixels left and right.
		/// </summary>
		private float horizOffset = 0.1f;
		private float vertOffset = 0.1f;

		/// <summary>
		/// The box starts inverted so the first point added sets both the minimum and the maximum;
		/// Clear restores these values.
		/// </summary>
		private float minX = float.MaxValue;
		private float maxX = float.MinValue;
		private float minY = float.MaxValue;
		private float maxY = float.MinValue;
    
		/// <summary>
		/// Holds one PointsColor per AddPoints call, drawn in the order added.
		/// </summary>
		private ArrayList points = new ArrayList();

		public PlotChart() 
		{
			this.BackColor = Color.White;
		}
   
		public float VerticalOffset 
		{
			get 
			{ 
				return vertOffset; 
			}
			set
			{
				vertOffset = value;
			}
		}
    
		public float HorizontalOffset 
		{
			get 
			{ 
				return horizOffset; 
			}
			set 
			{
				horizOffset = value;
			}
		}

		public string Title 
		{
			get 
			{
				return title;
			}
			set 
			{
				title = value;
			}
		}
    
		public string XLabel 
		{
			get
			{
				return xLabel;
			}
			set
			{
				xLabel = value;
			}
		}
    
		public string YLabel 
		{
			get
			{
				return yLabel;
			}
			set
			{
				yLabel = value;
			}
		}
    
		public float TickMin 
		{
			get 
			{ 
				return tickMin; 
			}
			set 
			{
				tickMin = value;
			}
		}
    
		public float TickMax 
		{
			get 
			{ 
				return tickMax; 
			}
			set 
			{
				tickMax = value;
			}
		}
    
		public float TickStep 
		{
			get 
			{ 
				return tickStep; 
			}
			set 
			{
				tickStep = value;
			}
		}
    
		public float TickFontSize 
		{
			get 
			{ 
				return tickFontSize; 
			}
			set 
			{
				tickFontSize = value;
			}
		}
    
		public float TickLineWidth 
		{
			get 
			{ 
				return tickLineWidth; 
			}
			set 
			{
				tickLineWidth = value;
			}
		}

		public void SaveImage(string path, int wd, int ht) 
		{
			SaveImage(path, wd, ht, ImageFormat.Png);
		}

		/// <summary>
		/// The fields are pointed at the bitmap size so the layout fits the image, then reset from
		/// the control size; OnPaint resets them again on the next paint in any case.
		/// </summary>
		public void SaveImage(string path, int wd, int ht, ImageFormat format) 
		{
			width = wd;
			height = ht;

			Bitmap image = new Bitmap(width, height);
			Graphics e = Graphics.FromImage(image);

			// A new Bitmap starts transparent and BackColor only affects the control, so the image
			// needs its own white fill.
			e.FillRectangle(Brushes.White, 0, 0, width, height);

			paintGraphics(new PaintEventArgs(e, new Rectangle(0, 0, width, height)));

			image.Save(path, format);
			width = this.Width;
			height = this.Height;
			this.Refresh();
		}

		/// <summary>
		/// Each element is cast to PointF, so any other type throws InvalidCastException after the
		/// bounds have already taken the earlier points. Adding (0,0) and (10,5) to an empty chart
		/// gives minX 0, maxX 10, minY 0, maxY 5; an empty list adds a series with no points and
		/// leaves the bounds as they were.
		/// </summary>
		public void AddPoints(ArrayList points, Color color) 
		{
			PointsColor pc = new PointsColor(points.Count, color);
			for (int i = 0; i < pc.points.Length; i++) 
			{
				PointF p = (PointF)points[i];
				if (p.X < minX) 
				{
					minX = p.X;
				}
				if (p.X > maxX) 
				{
					maxX = p.X;
				}
				if (p.Y < minY) 
				{
					minY = p.Y;
				}

				if (p.Y > maxY) 
				{
					maxY = p.Y;
				}
				pc.points[i] = p;
			}
			// Bounds only ever grow; Clear is the only way to shrink them.
			this.points.Add(pc);
			this.Refresh();
		}

		public void Clear() 
		{
			minX = float.MaxValue;
			maxX = float.MinValue;
			minY = float.MaxValue;
			maxY = float.MinValue;
			points.Clear();
			this.Refresh();
		}

		protected override void OnPaint(PaintEventArgs e) 
		{
			// Taking the size on every paint keeps the layout in step with resizes and undoes the
			// bitmap size set by SaveImage.
			width = this.Width;
			height = this.Height;
			paintGraphics(e);
		}

		protected void paintGraphics(PaintEventArgs e) 
		{
			Graphics g = e.Graphics;
			Font axisFont = new Font("Tahoma", 12);
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;

			// Draw title.
			if (title != null) 
			{
				float x = width/2f;
				// A quarter of the top margin: with height 400 and vertOffset 0.1, y is 10.
				float y = height*vertOffset/4;
				g.DrawString(title, axisFont, Brushes.Black, x, y, format);
			}
    
			// Draw X axis label.
			if (xLabel != null) 
			{
				float x = width/2f;
				// Half the bottom margin up from the bottom edge: height 400 and vertOffset 0.1
				// give y = 380.
				float y = height - height*vertOffset/2;
				g.DrawString(xLabel, axisFont, Brushes.Black, x, y, format);
			}
    
			// Draw Y axis label.
			if (yLabel != null) 
			{
				// An eighth of the left margin: width 500 and horizOffset 0.1 give x = 6.25.
				float x = width*horizOffset/8;
				float y = height/2f;
				PointF p = new PointF(x, y);
				// Graphics.Transform returns a copy, so the rotated matrix must be assigned back;
				// turning -90 degrees about p makes the text read bottom to top, and the later +90
				// about the same point restores the old transform.
				Matrix original = g.Transform;
				original.RotateAt(-90, p);
      
				g.Transform = original;
				g.DrawString(yLabel, axisFont, Brushes.Black, p, format);
      
				original.RotateAt(90, p);
				g.Transform = original;
			}

			// Draw axes lines.
			if (points.Count > 0) 
			{
				// The axes are drawn at data x = 0 and y = 0; if 0 lies outside the data range,
				// for example minY 2 and maxY 6, that axis falls outside the plot area.
				g.DrawLine(Pens.Black, realToGraph(maxX, 0), realToGraph(minX, 0));
				g.DrawLine(Pens.Black, realToGraph(0, maxY), realToGraph(0, minY));
			} 
			else 
			{
				// With no series, a "+" marks the centre instead of axes.
				g.DrawString("+", axisFont, Brushes.Black, width/2f, height/2f, format);
			}

      
			// Draw the points.
			g.SmoothingMode = SmoothingMode.HighQuality;
			// Points are mapped again on every paint, so earlier series rescale when a later
			// AddPoints widens the bounds.
			foreach (PointsColor pc in points) 
			{
				PointF[] pts = new PointF[pc.points.Length];
				for (int i = 0; i < pts.Length; i++) 
				{
					pts[i] = realToGraph(pc.points[i].X, pc.points[i].Y);
				}
				// DrawLines needs at least two points, so a series with fewer has no line.
				if (pts.Length > 1)
				{
					using (Pen pen = new Pen(pc.color))
					{
						g.DrawLines(pen, pts);
					}
				}
			}

			// Ticks need a step and a font size; a default chart, with both 0, has none.
			if (tickStep <= 0 || tickFontSize <= 0)
			{
				axisFont.Dispose();
				format.Dispose();
				return;
			}

			// Draw ticks on axes.
			Font tickFont = new Font("Tahoma", tickFontSize);
			// tickMin gets only a label on the x axis and no tick lines. With tickMin 0, tickStep
			// 2 and tickMax 10, lines are drawn at 2, 4, 6, 8 and 10 on both axes.
			String label = tickMin + "";
			g.DrawString(label, tickFont, Brushes.Black, realToGraph(tickMin, -tickLineWidth), format);
			float i2 = tickMin + tickStep;
			// The same values serve as ticks on both axes.
			while (i2 <= tickMax) 
			{
				g.DrawLine(Pens.Black, realToGraph(i2, 0), realToGraph(i2, -tickLineWidth));
				g.DrawLine(Pens.Black, realToGraph(0, i2), realToGraph(-tickLineWidth, i2)); // Tick on y axis.
      
				label = i2 + "";
				format.Alignment = StringAlignment.Center;
				g.DrawString(label, tickFont, Brushes.Black, 
					realToGraph(i2, -tickLineWidth), format);
				// Far alignment makes y labels end at the tick, and the +2*tickLineWidth shift
				// raises them in data units.
				format.Alignment = StringAlignment.Far;
				g.DrawString(label, tickFont, Brushes.Black, 
					realToGraph(-tickLineWidth, i2+tickLineWidth*2), format); // Tick on y axis.
				i2 = i2 + tickStep;
			}
			tickFont.Dispose();
			axisFont.Dispose();
			format.Dispose();
		}

		private PointF realToGraph(float x, float y) 
		{
			// Maps data coordinates to pixels, keeping a margin of width*horizOffset on each side.
			// With width 500, horizOffset 0.1, minX 0 and maxX 10, x = 5 gives 5*400/10 + 50 =
			// 250.
			// When all points share one X or one Y, that range counts as 1 wide.
			float transX = ((x - minX)*(width - 2f*width*horizOffset)/
				(maxX > minX ? maxX - minX : 1f)) + (width*horizOffset);
			// Y is flipped because screen y grows downward, so minY lands at height*(1-vertOffset)
			// and maxY at height*vertOffset.
			float transY = height - ((y - minY)*(height - 2f*height*vertOffset)/
				(maxY > minY ? maxY - minY : 1f)) - height*vertOffset;
			return new PointF(transX, transY);
		}

		/// <summary>
		/// One series: a fixed-size copy of the caller's points plus its colour; the parameterless
		/// constructor leaves points null.
		/// </summary>
		private class PointsColor 
		{
			public PointF[] points;
			public Color color;

			public PointsColor() 
			{}
      
			public PointsColor(int pointSize, Color colorIn) 
			{
				points = new PointF[pointSize];
				color = colorIn;
			}
		}
	}
}
