using System;
using System.Collections;

namespace Zalbetia
{
	/// <summary>
	/// Summary description for GroupTTestScore.
	/// </summary>
	public class ScoreTTest : Score
	{
		/// <summary>
		/// pNumber and famWise are only set here, so the family-wise branch below never runs.
		/// </summary>
		private int pNumber = 0;
		private bool famWise = false;
		public ScoreTTest() : base()
		{
			this.name = "TTest";
		}

		public ScoreTTest(ScoreTTest cloneMe) : base (cloneMe)
		{
			this.name = "TTest";
		}

		public ScoreTTest(string fileName) : base (fileName)
		{
			this.name = "TTest";
		}

		public ScoreTTest Copy()
		{
			return (new ScoreTTest(this));
		}

		//--------------------------------------------------------
		// Generates T-Test score values for each row in a dataset.
		// This is used for group dataset.
		//--------------------------------------------------------
		// This is used to generate t-test scores that are non-family
		// wise.  That is, we don't need to adjust the p-value of
		// a row based on the number of columns.
		public override void GenerateScores(IDataSet dataset, DataGrouping grouping)
		{
			// kFold of 1 means no family-wise adjustment.
			this.GenerateScores(dataset, grouping, 1);
		}

		//---------
		// Generates T-Test score values for each row in a dataset.
		// This is used for group dataset.
		//---------
		public override void GenerateScores(IDataSet dataset, DataGrouping grouping, int kFold)
		{
			int tmpRowNumber = 0;

			try
			{
				this.Clear();
				this.name = "TTest";

				ArrayList groups = grouping.GetUniqueGroups();
				// Group labels must include both 1 and 2; columns with any other label are skipped
				// for every row.
				if(!groups.Contains(1) || !groups.Contains(2))
				{
					throw new Exception("\n  There must be two groups present to generate scores!");
				}

				this.AddColumn("tvalue");
				this.AddColumn("prob_t");

				ArrayList grp1 = new ArrayList();

				if(this.famWise)
				{
					double[] TValueByRow = new double[dataset.NumRows];
					double[,] permutation = new double[dataset.NumRows,this.pNumber];
				}
				ArrayList dist_grp = new ArrayList();
				for (int row = 0; row < dataset.NumRows; row++)
				{
					tmpRowNumber = row;
					this.AddRow(dataset.GetRowId(row));

					// Now loop over the columns, adding the line below for all columns in a given row
					ArrayList TValues = new ArrayList();
					double n1 = 0.0;
					double n2 = 0.0;
					double sumn1 = 0.0;
					double sumn2 = 0.0;
					double sumsqn1 = 0.0;
					double sumsqn2 = 0.0;
					for (int col = 0; col < dataset.NumCols; col++)
					{
						// col is also the column number in the dataset
						double profileVal = (double)dataset.GetDataPoint(row, col);
						if(!Double.IsNaN(profileVal))
						{
							int whichGroup = grouping.GetGroup(dataset.GetColumnName(col));

							{
								if(whichGroup == 1)
								{
									n1 = n1 + 1;
									sumn1 = sumn1 + profileVal;
									sumsqn1 = sumsqn1 + profileVal * profileVal;
									TValues.Add(profileVal);
								}
								else if(whichGroup == 2)
								{
                                    n2 = n2 + 1;
									sumn2 = sumn2 + profileVal;
									sumsqn2 = sumsqn2 + profileVal * profileVal;
                                    TValues.Add(profileVal);
								}
							}
						}
					}
					// Pooled-variance two-sample t statistic. Example: group 1 {1,3}, group 2
					// {5,7}: a = b = 2, df = 2, c = 2, d = sqrt(2), t = -4/1.414, about -2.83.
					double df = n1 + n2 - 2;
					double xbar1 = sumn1 / n1;
					double xbar2 = sumn2 / n2;
					// Sum of squared deviations computed as sum of squares minus sum squared over
					// n.
					double a = sumsqn1 - (sumn1 * sumn1 / n1);
					double b = sumsqn2 - (sumn2 * sumn2 / n2);
					// With fewer than three non-NaN values in total, df is zero or negative, and
					// with an empty group the means divide by zero; either way NaN or infinity
					// gets stored rather than an exception being raised.
					double c = (a + b) / df;
					double d = System.Math.Sqrt((c / n1) + (c / n2));
					double ratio = (xbar1 - xbar2) / d;
					this.SetDataPoint(row, 0, ratio);
					// Two-sided p-value: upper tail of |t| doubled.
					double pvalue = 2 * Rfunctions.pt(System.Math.Abs(ratio), df, false, false);
					this.SetDataPoint(row, 1, pvalue);
				}
			}
			catch(Exception ex)
			{
				this.Clear();
				// The message also carries the stack trace and the index of the row being
				// processed when the failure happened.
				throw new Exception(ex.Message + "\n  TTest Score generation failed with DataSet `" + dataset.Name + "'!" + "\n" + ex.StackTrace + "\n" + tmpRowNumber.ToString());
			}
		}
		/// <summary>
		/// Same formula as GenerateScores but works on lists of values; it is not called within
		/// this class.
		/// </summary>
		private double TValue(ArrayList grpValue1, ArrayList grpValue2)
		{
            double n1 = 0.0;
			double n2 = 0.0;
			double sumn1 = 0.0;
			double sumn2 = 0.0;
			double sumsqn1 = 0.0;
			double sumsqn2 = 0.0;
			n1 = grpValue1.Count;
			n2 = grpValue2.Count;
			foreach (double t in grpValue1)
			{
				sumn1 = sumn1 + t;
				sumsqn1 = sumsqn1 + t * t;
			}
			foreach (double t in grpValue2)
			{
				sumn2 = sumn2 + t;
				sumsqn2 = sumsqn2 + t * t;
			}
			double df = n1 + n2 - 2;
			double xbar1 = sumn1 / n1;
			double xbar2 = sumn2 / n2;
			double a = sumsqn1 - (sumn1 * sumn1 / n1);
			double b = sumsqn2 - (sumn2 * sumn2 / n2);
			double c = (a + b) / df;
			double d = System.Math.Sqrt((c / n1) + (c / n2));
			double ratio = (xbar1 - xbar2) / d;
			return ratio;
		}
	}
}
