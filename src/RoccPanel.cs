using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Zalbetia
{
	/// <summary>
	/// This class contains methods and properties for the roc panel.
	/// </summary>
 

	//this panel inherits from PlotChart
	//it does have the series for points and lines
	public class RoccPanel : PlotChart
	{
		public RoccPanel()
		{
				
		}

		public void LoadRoccPanel(Rocc eRoc)
		{
			ArrayList invSpec = new ArrayList();
			ArrayList tempSen = new ArrayList();

			//For the plot we need sens vs. 1-spec
			foreach(double d in eRoc.Specificity)
			{
				invSpec.Add(1-d);
			}
			
			foreach(double d in eRoc.Sensitivity)
			{
				tempSen.Add(d);
			}

			// With normal true the curve arrives with 1 - spec descending; reversing both lists
			// keeps each point paired and draws it from left to right.
			if((double)invSpec[0]>(double)invSpec[invSpec.Count-1])
			{
				//they are backward - fix that
				invSpec.Reverse();
				tempSen.Reverse();
			}

			ArrayList coordList = new ArrayList();
			for(int ii=0; ii<invSpec.Count;ii++)
			{
				float x = (float)(double)invSpec[ii];
				float y = (float)(double)tempSen[ii];
				PointF xyPoint = new PointF(x,y);
				coordList.Add(xyPoint);
			}
			
			// Only this curve is shown, not those of ROC nodes selected before.
			Clear();
			AddPoints(coordList,System.Drawing.Color.Red);
			// Shows the stored Area, which stays 0 until AreaUnderCurve has been called on this
			// Rocc.
			Title = "Area Under Curve : " + eRoc.Area.ToString("f4");
			XLabel = "1 - spec";
			YLabel = "sens";
			this.BringToFront();
		}//end LoadRocPanel
	}//end RocPanel class
}//end namespace
