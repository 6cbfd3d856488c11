using System;
using System.Drawing;

namespace Zalbetia
{
	public partial class BallGraphPanel
	{
		/// <summary>
		/// The width in pixels that DrawString takes for the text in this font.
		/// </summary>
		private float CalculateTextWidth(Graphics g, string text, Font font)
		{
			return g.MeasureString(text, font).Width;
		}
	}
}
