using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Zalbetia
{
	/// <summary>
	/// Master Class for all types of charts. 
	/// </summary>
	public class ChartPanel : Panel
	{
		/// <summary>
		/// Variables that enable qualitative(bool) and quantitative(int, float) adjustments
		/// to the rendered chart.
		/// </summary>
		protected float xunit;
		protected float yunit;
		protected bool antialias = true;
		protected bool showScaleValues = true;
		protected string title = null;
		protected float yaxisIncrements = 0.1f;
		/// <summary>
		/// These are cached from the control size on construction and on every resize. All layout
		/// uses these fields.
		/// </summary>
		protected int height, width;
		/// <summary>
		/// The offsets are fractions of height or width, not pixels.
		/// </summary>
		protected float topOffset = 0.14f;
		protected float bottomOffset = 0.10f;
		protected float leftOffset = 0.03f;
		protected float rightOffset = 0.24f;

		[DllImport("gdi32.dll")]
		private static extern bool BitBlt(IntPtr hdcDest,
			int nXDest, 
			int nYDest, 
			int nWidth, 
			int nHeight, 
			IntPtr hdcSrc,
			int nXSrc, 
			int nYSrc, 
			int dwRop);

		const int SRCCOPY=0x00CC0020; // BitBlt dwRop parameter

		public bool AntiAlias
		{
			set {antialias = value;}
		}

		public string Title
		{
			get {return title;}
			set {title = value;}
		}

		public bool ShowScaleValues
		{
			get {return showScaleValues;}
			set {showScaleValues = value;}
		}

		/// <summary>
		/// Rounds halves up for non-negative input. For example, 2.5 becomes 3 and 2.4 becomes 2.
		/// </summary>
		public int round(float f)
		{
			int i = (int)f;
			if(f < ((float)i)+0.5f ) return i;
			else
				return i+1;
		}

		public float YAxisIncrement
		{
			set {yaxisIncrements = value;}
			get {return yaxisIncrements;}
		}

		public ChartPanel()
		{
			BackColor = Color.White;
			height = base.Height;
			width = base.Width;
			this.Resize+=new EventHandler(pResize);
		}

		/* Overrriding the resize function here because the dimensioning of the canvas may change in future. */
		protected void pResize(object sender,EventArgs e)
		{
			height = base.Height;
			width = base.Width;
			// The sizes must be stored before finalizeChartDimensions runs, because derived layout
			// reads height and width.
			finalizeChartDimensions();
			Refresh();
		}

		/* Using bitblt to save the object on to a image. */
		public virtual void saveImage(String imgName)
		{
			// Copies the pixels currently shown on screen, so the image matches what is visible in
			// the client area.
			Graphics clientArea = this.CreateGraphics();
			Image memoryImage = new Bitmap(this.ClientRectangle.Width,this.ClientRectangle.Height,clientArea);
			Graphics memoryArea = Graphics.FromImage(memoryImage);
			IntPtr clientDC=clientArea.GetHdc();
			IntPtr memoryDC=memoryArea.GetHdc();
			BitBlt(memoryDC, 0,0,this.ClientRectangle.Width, this.ClientRectangle.Height,clientDC, 0,0, SRCCOPY);
			clientArea.ReleaseHdc(clientDC);
			memoryArea.ReleaseHdc(memoryDC); 
			memoryImage.Save(imgName,System.Drawing.Imaging.ImageFormat.Png);
			memoryArea.Dispose();
			memoryImage.Dispose();
			clientArea.Dispose();
		}

		/* Chart is NOT rendered here. */
		public void setDimensions(float top,float bottom,float left, float right)
		{
			// NaN means the matching offset is left unchanged.
			if(!float.IsNaN(top))
				topOffset = top;
			if(!float.IsNaN(bottom))
				bottomOffset = bottom;
			if(!float.IsNaN(left))
				leftOffset = left;
			if(!float.IsNaN(right))
				rightOffset = right;
		}
		/* Set the unit along the x-axis. To be called by derivative classes */
		protected void setTotalXvalues(int xvalues)
		{
			// A count of zero is treated as one, which avoids dividing by zero.
			if(xvalues == 0)
				xvalues = 1;
			// xunit is the drawable width divided by the count. For example, a width of 1000 with
			// offsets 0.03 and 0.24 gives 730 / 10 = 73 pixels per x value.
			xunit = (width - (leftOffset+ rightOffset)*width)/xvalues;

		}
		/* Set the unit along the y-axis. To be called by derivative classes */
		protected void setTotalYvalues(int yvalues)
		{
			if(yvalues == 0)
				yvalues = 1;
			// yunit is the drawable height divided by the count, in pixels per y unit.
			yunit = (height - ((bottomOffset + topOffset) * height ) )/yvalues;
		}

		/* Given the x and y value in logical units this function return a point of type PointF
		 * This function will return a proper point required for drawing a line in the chart internally
		 */
		protected PointF chartPoint(float x,float y)
		{
			// Screen y grows downward, so the logical y is measured upward from the bottom offset
			// line.
			return new PointF(x*xunit + leftOffset*width,height - bottomOffset*height - (y * yunit));
		}

		protected virtual void finalizeChartDimensions()
		{
		}

		/* Overriding the standard Paint handler. */
		protected override void OnPaint ( PaintEventArgs  e)
		{
			Graphics g = e.Graphics;
			float realWidth = ( 1 - rightOffset - leftOffset) * width;
			float realHeight = (1 - topOffset - bottomOffset) * height;


			/* Drawing the background lines */
			PointF x0 = new PointF(leftOffset*width, height - bottomOffset*height);
			PointF x1 = new PointF(width-rightOffset * width,height - bottomOffset*height );
			PointF y0 = new PointF(leftOffset*width,height *topOffset);
			PointF y1 = new PointF(width-rightOffset * width, height *topOffset);
			// j is measured from the top as a fraction of realHeight, so each grid line is
			// labelled (1-j)*100 percent. The 0% and 100% labels are drawn separately after the
			// loop.
			float j = yaxisIncrements;

			Font font1 = new Font("Arial",8);
			while( j < 1)
			{
				PointF a0 = new PointF(leftOffset*width,height*topOffset+(j*realHeight)); 
				PointF b0 = new PointF(width-rightOffset * width,height*topOffset+ (j*realHeight));
				g.DrawLine(Pens.LightGray,a0,b0);
				if(showScaleValues)
					g.DrawString(System.Convert.ToString(round((1 - j)*100))+"%",font1,Brushes.Black,a0.X-25,b0.Y-5);
				j += yaxisIncrements;
			}
			g.DrawLine(Pens.LightGray,y0,y1);
			if(showScaleValues)
			{
				g.DrawString("0%",font1,Brushes.Black,x0.X-20, x0.Y-5);
				g.DrawString("100%",font1,Brushes.Black,y0.X- 30, y0.Y-5);
			}
			g.DrawLine(Pens.Black,x0,x1);
			g.DrawLine(Pens.Black,x0,y0);
			font1.Dispose();

			if(title != null && title != "")
			{
				Font font = new Font("Tahoma",12);
				// The title box is centred over the middle half of the plot width, inside the top
				// offset band.
				RectangleF r = new RectangleF(leftOffset*width + (0.25f * realWidth), 0.15f*(height * topOffset), 0.5f*realWidth, 0.55f*(height * topOffset));
				StringFormat format = new StringFormat();
				format.Alignment = StringAlignment.Center;
				g.DrawString(title,font,Brushes.Black,r,format);
				font.Dispose();
				format.Dispose();
			}

		}

		/* Redraws the axis of the chart. Uses the dimensions of the canvas for this. */
		protected void RedrawAxes ( PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			PointF x0 = new PointF(leftOffset*width, height - bottomOffset*height);
			PointF x1 = new PointF(width-rightOffset * width,height - bottomOffset*height );
			PointF y0 = new PointF(leftOffset*width,height *topOffset);
			g.DrawLine(Pens.Black,x0,x1);
			g.DrawLine(Pens.Black,x0,y0);
		}

	}
}
