using System;
using System.Collections;

namespace Zalbetia {
/// <summary>
/// This class contains methods and properties for manipulation of Rocc objects.
/// 
/// Contains the Rocc class.  An Rocc object contains the results of an ROC
/// analysis.  This includes the Sensitivity and Specificity for classifying diseased and
/// non-diseased people correctly.  They are equal to the probability that someone
/// who does have the disease is correctly called diseased (Sensitivity) and the probability
/// that someone with no disease is correctly called disease-free (Specificity).  The
/// area under the curve or C (continuous approximation of the probability that a
/// randomly chosen diseased person will have a higher variable value than a randomly
/// chosen diesease-free person can also be calculated with the AreaUnderCurve method.
/// </summary>
	[Serializable()] public class Rocc
	{
		//Object variables as private
		private string markerLabel;
		private string caseLabel;
		private ArrayList sens = new ArrayList();
		private ArrayList spec = new ArrayList();
		private double area;

		//Property instance variables
		//unique to the Rocc object
		public double Area
		{
			get
			{ 
				return area;
			}
		}

		public ArrayList Sensitivity
		{
			get
			{
				return sens;
			}
		}

		public ArrayList Specificity
		{
			get
			{
				return spec;
			}
		}

		public string MarkerLabel
		{
			get
			{
				return markerLabel;
			}
			set
			{
				markerLabel = value;
			}
		}
		
		public string CaseLabel
		{
			get
			{
				return caseLabel;
			}
			set
			{
				caseLabel = value;
			}
		}
		//Constructors

		///<summary>
		/// constructor without arguments.
		///</summary>
		public Rocc()
		{
		}

		/// <summary>
		/// constructor for making a Rocc copy of another object
		/// </summary>
		/// <param name="cloneMe"> this is the Rocc to be copied</param>
		
		public Rocc(Rocc cloneMe)
		{
			markerLabel = cloneMe.MarkerLabel;
			caseLabel = cloneMe.CaseLabel;
			area = cloneMe.Area;
			// The lists are shared with cloneMe, not copied, so later changes through either
			// object show in both.
			sens = cloneMe.Sensitivity;
			spec = cloneMe.Specificity;
		}

		/// <summary>
		/// constructor creates Rocc object that contains sens and spec for a given score and group
		/// the first line of the file decides the delimiter (tab or ',')
		/// each following line holds the score in the second column and the group in the fourth
		/// reading stops at the first empty line or at the end of the file
		/// normal is passed to the diagnosis rule: true means a score above the cut point is positive
		/// </summary>
		public Rocc(string fileName, bool normal)
		{
			ArrayList thisScore = new ArrayList();
			ArrayList thisGroup = new ArrayList();

			// Closed in the finally below, on failure as well.
			System.IO.FileStream fScore = null;
			//open the file and decide on what type of delimiter is used
			try
			{
				char chkChar;
				string line;
				string[] words;
				int pos;
				
				try
				{
					fScore = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
				}
				catch(Exception e)
				{
					throw new Exception(e.Message + "\n  Unable to open a stream to the file `" + fileName + "'!");
				}
				System.IO.StreamReader sdrScore;
				try
				{
					sdrScore = new System.IO.StreamReader(fScore); 
				} 
				catch(Exception e)
				{
					fScore.Close();
					throw new Exception(e.Message + "\n  Unable to open the file `" + fileName + "' for reading!");
				}

				line = sdrScore.ReadLine();
				
				//do a sep check
				chkChar = '0';
				pos = 0;
				// Scans the header line until a tab or comma is found; a header with neither runs
				// past its end and the out-of-range exception is rewrapped below.
				while(chkChar == '0')
				{
					if(line[pos] == '\t')
					{
						chkChar = '\t';
					}
					if(line[pos] == ',')
					{
						chkChar = ',';
					}
					pos++;
				}
				char[] seps = {chkChar};

				double score=0.0;
				int group =0;

				// Reading stops at the first empty line, so rows after a blank line are never
				// loaded.
				while((line=sdrScore.ReadLine())!=null && line!="")
				{
					words=line.Split(seps);
					try
					{
						// Columns are zero-based: the score is the second field and the group the
						// fourth; fewer than four fields raises an index error reported as a
						// format error.
						score = double.Parse(words[1]);
						group = int.Parse(words[3]);
					}
					catch(Exception e2)
					{
						sdrScore.Close();
						fScore.Close();
						throw new Exception(e2.Message  
							+ "\n  Format of the file `" + fileName + "' is not correct!\n");
					}
				
					thisScore.Add(score);
					thisGroup.Add(group);
				}	
				

				//close the files
				sdrScore.Close();
				fScore.Close(); 
			}
			catch(Exception e)
			{
				throw new Exception(e.Message + "\n  Failed to load Score and Group from the file `"
					+ fileName + "'!");
			}
			finally
			{
				if (fScore != null)
				{
					fScore.Close();
				}
			}
				
			//now do the hard part... comes from RocDemo(truth(thisGroup),data(thisScore)
 
			ArrayList cutpts = new ArrayList();		
			ArrayList specificity = new ArrayList();
			ArrayList sensitivity = new ArrayList();
			RocDemo(thisGroup,thisScore, normal, cutpts, specificity, sensitivity);
			
			//point Rocc spec and sens to local sensitivity and specificity
			spec = specificity;
			sens = sensitivity;
			markerLabel = "unnamed marker";
			caseLabel = "unnamed diagnosis";
		}	//end Rocc constructor

		// This function computes the sensitivity and specificity values 
		// based on the data values and the true group of each subject.
		// This function also requires a list of cut-point values from the ROC
		// analysis; if the list is empty it is filled here.
		//Data should be of equal length arrays that have a 
		// 1 or 2 in truth and a score value in data.
		// This code is almost directly translated from R code.
		private void RocDemo(ArrayList truth, ArrayList data, bool normal, ArrayList cutpts, 
			ArrayList spec, ArrayList sens)
		{
			if(truth.Count != data.Count)
			{
				throw new Exception("Rocc(): 'truth' variable and 'data' " +
					"variable should have the same size.");
			}

			// Group 1 counts as diseased and 2 as disease-free in the tabulation below.
			foreach(int tt in truth)
			{
				if(tt != 1 && tt != 2)
				{
					throw new Exception("Rocc(): 'truth' variable must take" +
						" values 1 or 2.");
				}	
			}

			if(cutpts.Count == 0)
			{
				// The default value for the cut-points
				//remove repeated values from the data
				ArrayList data2 = new ArrayList();
				foreach(double d in data)
				{
					if(!data2.Contains(d)) 
					{
						data2.Add(d);
					}
				}
				//sort the distinct data values
				data2.Sort();
				//compute differences between the distinct values
				ArrayList diffdata = new ArrayList();
				// With one distinct value diffdata stays empty, so the minimum taken from it
				// depends on how Rfunctions.Min handles an empty list.
				for(int i = 0; i < data2.Count -1; i++)
				{
					diffdata.Add( (double)(data2[i+1])-(double)(data2[i]));
				}

				//take half the min of the differences
				double diffmin = (Rfunctions.Min(diffdata))/2.0;

				//subtract that from each value of the distinct data to get cut pts
				//put this in the cut pt list 
				foreach(double d in data2)
				{
					// Each cut point sits halfway below a distinct value, e.g. values 1, 2, 4 give
					// a half gap of 0.5 and cut points 0.5, 1.5, 3.5, then 4.5 above the maximum.
					cutpts.Add(d-diffmin);
				}
				//add one more above the max for rest used by the algorithm
				cutpts.Add((double)(data2[data2.Count-1])+diffmin);		
			}

			// Here I do the actual tabulation of the data.
			int cutLength = cutpts.Count;
			// One sensitivity and one specificity are added per cut point, so both lists end with
			// cutpts.Count entries in ascending cut order.
			for(int i=0;i<cutLength;i++)
			{
				//'diseasedTest' is the result of the diagnostic test for every subject
				ArrayList diseasedTest = DxRule(data, (double)cutpts[i], normal);
				ArrayList diseasedOnly = new ArrayList();
				ArrayList notDisease =  new ArrayList();

				for(int ii=0;ii<diseasedTest.Count;ii++)
				{
					if((int)truth[ii] == 1)
					{
						diseasedOnly.Add(diseasedTest[ii]);
					}
					else 
					{
						// For disease-free subjects a negative test counts as correct, so the
						// outcome is flipped before averaging into specificity.
						notDisease.Add(1-(double)diseasedTest[ii]);
					}
				}
				//diseasedOnly is now an array of 1's and 0's that correspond
				//to positive and negative test results.  Here we are just taking
				//the average.
				sens.Add(Rfunctions.Average(diseasedOnly));
				spec.Add(Rfunctions.Average(notDisease));
			}
		} //end RocDemo

		private ArrayList DxRule(ArrayList x, double thresh, bool normal)
			//same as a function in R 
			//basically returns the list of test outcomes (1,0)
			//for a given threshold
		{
			ArrayList output = new ArrayList();
			// When normal is true a score strictly above the threshold is positive; otherwise a
			// score at or below it is positive.
			if(normal == true)
			{
				foreach(double d in x)
				{
					if(d>thresh)
					{
						output.Add(1.0);
					}
					else
					{
						output.Add(0.0);
					}
				}
			}
			else
			{
				foreach(double d in x)
				{
					if(d>thresh)
					{
						output.Add(0.0);
					}
					else
					{
						output.Add(1.0);
					}
				} 
			}	
			return output;
		}

		///<summary>
		///Parameter cloneMe is a Rocc that will be copied into the current Rocc.
		///</summary>
		public void Copy(Rocc cloneMe)
		{
			try
			{
				if(cloneMe == this)
				{
					throw new Exception("\n  Cannot copy itself over itself!");
				}
			
				sens = new ArrayList();
				spec = new ArrayList();
				markerLabel = "Blank";
				caseLabel = "Blank";
				area = 0.0;

				markerLabel = cloneMe.MarkerLabel;
				caseLabel = cloneMe.CaseLabel;
				area = cloneMe.Area;
				// As in the copy constructor, the lists are shared with cloneMe. The lists held
				// before are dropped above, not cleared, since they may be cloneMe's own.
				sens = cloneMe.Sensitivity;
				spec = cloneMe.Specificity;
			}
			catch(Exception e)
			{
				throw new Exception(e.Message + "\n  Faiure when trying to copy ROCC object!");
			}
		}


		/// <summary>
		/// Integrates the roc curve using the trapezoid rule and
		/// stores the value in area.
		/// </summary>
		public void AreaUnderCurve()
		{
			ArrayList invSpec = new ArrayList();
			ArrayList tempSen = new ArrayList();

			//For the trap we need sens vs. 1-spec
			foreach(double d in spec)
			{
				invSpec.Add(1-d);
			}
			
			foreach(double d in sens)
			{
				tempSen.Add(d);
			}

			// The trapezoid sum needs x in ascending order; with normal true, raising the cut point
			// lowers 1 - spec, so the lists arrive descending and are reversed together.
			if((double)invSpec[0]>(double)invSpec[invSpec.Count-1])
			{
				//they are backward - fix that
				invSpec.Reverse();
				tempSen.Reverse();
			}
			area = Trapezint(invSpec,tempSen,0.0,1.0);
		}

		/// <summary>
		/// This function takes x and y arrays as the 1-Specificity and Sensitivity and calculates
		/// the area under the curve by the trapezoid rule.  A and B are limits of integration.
		/// It uses Approx, which is a clone of R's approx method but allows an additional 
		/// "max" option.
		/// </summary>
		private double Trapezint(ArrayList x, ArrayList y, double a, double b)
		{
			//extrapolate to get endpoints at a and b with Approx

			if(x.Count != y.Count)
			{
				throw new Exception("Trapezint(): length x must equal length y.");
			}
			
			for(int i=0;i<x.Count;i++)
			{
				if(double.IsNaN((double)x[i]) || double.IsNaN((double)y[i]) ||
					(double)x[i]<a || (double)x[i]>b)
				{
					// After RemoveAt the next element shifts into index i, so i is tested again.
					x.RemoveAt(i);
					y.RemoveAt(i);
					i--;
				}
			}
			
			int j = 1;
			// Finds the first x that differs from x[0]; if all x are equal the area is undefined
			// and NaN is returned.
			for(;j<x.Count;j++)
			{
				if((double)x[j] != (double)x[0])
				{
					break;
				}
			}
			if(j == x.Count)
			{
				return double.NaN;
			}

			ArrayList leftX = new ArrayList();
			ArrayList rightX = new ArrayList();
			leftX.Add(a);
			rightX.Add(b);
			// The curve is extended to x = a and x = b using the value at the nearest end, with
			// the largest y kept where x values repeat.
			ArrayList leftY = Approx(x,y,leftX,2,"max");
			ArrayList rightY = Approx(x,y,rightX,2,"max");
			y.Insert(0,leftY[0]);
			y.Add(rightY[0]);
			x.Insert(0,a);
			x.Add(b);

			int n = x.Count;
			ArrayList dx = new ArrayList();

			for(int i = 0;i<n-1;i++)
			{
				dx.Add((double)x[i+1]-(double)x[i]);
			}

			double temp=0.0; //this is just for the loop
			for(int i = 0;i<n-1;i++)
			{
				// Each term is the width times the sum of both heights; halving the total gives
				// the trapezoid area, e.g. points (0,0),(1,1) give 1*(0+1)/2 = 0.5.
				temp += (double)dx[i]*((double)y[i]+(double)y[i+1]);
			}

			return (temp/2.0);
		} //end Trapezint

		//------------ Approx and R_approx code --------------

		private ArrayList Approx(ArrayList x, ArrayList y, ArrayList xout, int rule, string ties)
		{
			// Always linear interpolation; -1 for yleft and yright means they are taken from the
			// end values (rule 2) or set to NaN (rule 1).
			return Approx(x,y,xout,"linear",50,-1,-1,rule,0.0,ties);
		}

		/* This is a translation of the R code "approx."
		 */ 
		private ArrayList Approx(ArrayList x, ArrayList y, ArrayList xout, string method, int n,
			double yleft, double yright, int rule, double f, string ties)
		{
			int nx = x.Count;
			//Sanity checks on function arguments.
			int meth;
			if(method == "linear")
			{
				meth = 1;
			}
			else if(method == "constant")
			{
				meth = 2;
			}
			else
			{
				throw new Exception("Approx(): invalid interpolation method.");
			}

			ArrayList x1 = new ArrayList();
			ArrayList y1 = new ArrayList();

			// Any ties value other than "ordered" sorts the points by x and collapses repeated x
			// values.
			if(ties != "ordered")
			{
				ArrayList ux = new ArrayList();
				foreach(double d in x)
				{
					if(!ux.Contains(d))
					{
						ux.Add(d);
					}
				}
				
				ArrayList xy1 = new ArrayList();
				for(int i = 0; i<nx; i++)
				{
					xy1.Add( new xyPoint((double)x[i],(double)y[i]));
				}
			
				//arraylist requires a special implementation of icomparable  to use
				//built in sort method.  error was throw when passed
				//an arraylist of points (instead of an arraylist of doubles).
				xy1.Sort();
				
				if(ux.Count < nx)
				{
					//duplicated x's
					if(ties == null)
					{
						throw new Exception("Approx(): collapsing to " +
							"unique 'x' values.");
					}
					else
					{
						ux.Sort();
						int j = 0;
						double xsum=0.0;
						for(int i = 0; i<ux.Count;i++)
						{
							x1.Add(ux[i]);
							//keep the largest y for each unique x
							xsum = ((xyPoint)xy1[j]).y;
							while(j<nx && ((xyPoint)xy1[j]).x ==(double)ux[i])
							{
								if(((xyPoint)xy1[j]).y>xsum)
								{
									xsum = ((xyPoint)xy1[j]).y;
								}
								j++;
							}
							y1.Add(xsum);
						}
						nx = ux.Count;
					}
				}
				else
				{
					for(int i=0; i<nx;i++)
					{
						x1.Add(((xyPoint)xy1[i]).x);
						y1.Add(((xyPoint)xy1[i]).y);
					}
				}
			}
			else
			{
				x1 = x;
				y1 = y;
			}

			if(nx <= 1)
			{
				if(meth == 1)
				{
					throw new Exception("Approx(): need at least two non-NA values to interpolate.");
				}
				if(nx == 0)
				{
					throw new Exception("Approx(): zero non-NA points.");
				}
			}
			// A yleft or yright of exactly -1 cannot be passed as a real boundary value, since it
			// is read as "use the default".
			if(yleft == -1)
			{
				if(rule == 1)
				{
					yleft = double.NaN;
				}
				else
				{
					yleft = (double)(y1[0]);
				}
			}
			if(yright == -1)
			{
				if(rule == 1)
				{
					yright = double.NaN;
				}
				else
				{
					yright = (double)(y1[y1.Count-1]);
				}
			}
			if(xout == null && n <= 0)
			{
				throw new Exception("Approx(): requires n >= 1.");
			}
			ArrayList yout = R_approx(x1, y1, nx, xout, meth, yleft, yright, f);
			
			return yout;	
		} //end Approx

		private ArrayList R_approx(ArrayList x, ArrayList y, int nxy, ArrayList xout,
			int method, double yleft, double yright, double f)
		{
			appr_meth Meth = new appr_meth();
			switch (method) { // == 1 : linear; == 2 : constant
			case 2:       /* constant */
				if(f<0 || f>1)
				{
					throw new Exception("R_approx(): invalid f value.");
				}

				Meth.f2 = f;
				Meth.f1 = 1-f;
				// Constant interpolation weights the left and right neighbours by 1 - f and f,
				// then shares the linear path's checks and lookup.
				goto case 1;
			case 1:       /* linear */
				// This is a rearrangement of the nested case statements in the 
				// actual R code, to reduce code redundancy.  It does not change the
				// way the program runs.
				for(int i=0;i<nxy;i++)
				{
					if(double.IsNaN((double)x[i]) || double.IsNaN((double)y[i]))
					{
						throw new Exception("R_approx(): attempted to " +
							"interpolate NaN values.");
					}
				}
				
				Meth.kind = method;
				Meth.ylow = yleft;
				Meth.yhigh = yright;
				ArrayList xout2 = new ArrayList();
				foreach(double d in xout)
				{
					//R's approx ignores NaN xouts
					if(!double.IsNaN(d))
					{
						xout2.Add(d);
					}
				}
				
				for(int i=0; i<xout2.Count; i++)
				{
					xout2[i] = approx1((double)xout2[i],x,y,nxy,Meth);
				}
				return xout2;
			default:
				//this goes with the switch statement
				throw new Exception("R_approx(): invalid interpolation method.");
			}
		} //end R_approx

		private double approx1(double v, ArrayList x, ArrayList y, int n,
			appr_meth Meth)
		{
			if (n == 0) {
				return(double.NaN);
			}
			
			/* Handle lower edge. */
			int i = 0; //1 on R side
			int j = n - 1;
			// Values outside the x range return the boundary values instead of extrapolating.
			if (v < (double)x[i]) {
				return (Meth.ylow);
			}
			/* Find the correct interval by bisection and handle upper edge. */
			if (v > (double)x[j]) {
				return (Meth.yhigh);
			}


			// Bisection keeps x[i] <= v <= x[j] until the two indices are adjacent; x must be
			// sorted ascending.
			while(i<j-1) {// /* x[i] <= v <= x[j] */
				int ij = (i + j)/2; /* i+1 <= ij <= j-1 */
				if (v < (double)x[ij]) {
					j = ij;
				}
				else {
					i = ij; /* still i < j */
				}
			}
			// interpolate
			if (v == (double)x[j]) {
				return (double)y[j];
			}
			if (v == (double)x[i]) {
				return (double)y[i];
			}
			if (Meth.kind == 1) {
				// Linear interpolation, e.g. x 0 to 1 with y 0.2 to 0.6 at v = 0.25 gives 0.2 +
				// 0.4 * 0.25 = 0.3.
				return (double)y[i] + 
					((double)y[j] - (double)y[i])* ((v - (double)x[i])/((double)x[j] - (double)x[i]));
			}
			else {/* Meth.kind == 2 */
				return ((double)y[i]*Meth.f1 + (double)y[j]*Meth.f2);
			}
		}//end approx1
		

		//structure holding the interpolation settings
		public struct appr_meth
		{
			//C# defaults numeric structure fields to 0
			public double ylow;
			public double yhigh;
			public double f1;
			public double f2;
			public int kind;
		}//end appr_meth

		// this creates a struct that implements IComparable for sorting arrays of point structures
		// without it sorting causes an argument exception error
		protected struct xyPoint : IComparable
		{
			public xyPoint(double xVal, double yVal)
			{
				x = xVal;
				y = yVal;
			}
			
			//method required by IComparable interface
			public int CompareTo(Object b)
			{
				if(! (b is xyPoint)) 
				{
					throw new InvalidCastException("This object is " +
						"not of type xyPoint.");
				}
				xyPoint c = (xyPoint)b;
				// Orders points by x only, so points with equal x compare as equal regardless of
				// y.
				return (x.CompareTo(c.x));
			}

			//fields of a point structure
			public double x;
			public double y;
		}//end xyPoint

	}//end Rocc class
}//end namespace
