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
		/// pNumber permutations of the group labels give prob_pt; famWise adds prob_pt_fdr.
		/// </summary>
		private int pNumber = 0;
		private bool famWise = false;
		public ScoreTTest() : base()
		{
			this.name = "TTest";
		}

		public ScoreTTest(int pNumber, bool famWise) : this()
		{
			this.pNumber = pNumber;
			this.famWise = famWise;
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
						double profileVal = dataset.GetDataPoint(row, col);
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
				if(this.pNumber > 0)
				{
					Permute(dataset, grouping);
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
		/// Permutes the group 1 and 2 labels pNumber times. prob_pt is the share of permutations
		/// whose |t| is at least the row's observed |t|. With famWise, prob_pt_fdr is the mean
		/// count over permutations of rows with permuted |t| at least the row's |t|, divided by
		/// the count of rows with observed |t| at least as large, at most 1.
		/// </summary>
		private void Permute(IDataSet dataset, DataGrouping grouping)
		{
			ArrayList cols = new ArrayList();
			ArrayList labels = new ArrayList();
			for (int col = 0; col < dataset.NumCols; col++)
			{
				int g = grouping.GetGroup(dataset.GetColumnName(col));
				if (g == 1 || g == 2)
				{
					cols.Add(col);
					labels.Add(g);
				}
			}
			this.AddColumn("prob_pt");
			if (this.famWise)
			{
				this.AddColumn("prob_pt_fdr");
			}
			double[] TValueByRow = new double[dataset.NumRows];
			for (int row = 0; row < dataset.NumRows; row++)
			{
				TValueByRow[row] = Math.Abs(this.GetDataPoint(row, 0));
			}
			// The grouped values are read once; every permutation only relabels them.
			double[,] values = new double[dataset.NumRows, cols.Count];
			for (int row = 0; row < dataset.NumRows; row++)
			{
				for (int i = 0; i < cols.Count; i++)
				{
					values[row, i] = dataset.GetDataPoint(row, (int)cols[i]);
				}
			}
			double[,] permutation = new double[dataset.NumRows, this.famWise ? this.pNumber : 0];
			int[] exceed = new int[dataset.NumRows];
			Random random = new Random();
			for (int p = 0; p < this.pNumber; p++)
			{
				// Fisher-Yates shuffle of the labels over the grouped columns.
				for (int i = labels.Count - 1; i > 0; i--)
				{
					int j = random.Next(i + 1);
					object swap = labels[i];
					labels[i] = labels[j];
					labels[j] = swap;
				}
				for (int row = 0; row < dataset.NumRows; row++)
				{
					ArrayList values1 = new ArrayList();
					ArrayList values2 = new ArrayList();
					for (int i = 0; i < cols.Count; i++)
					{
						if (!Double.IsNaN(values[row, i]))
						{
							((int)labels[i] == 1 ? values1 : values2).Add(values[row, i]);
						}
					}
					double t = Math.Abs(TValue(values1, values2));
					if (t >= TValueByRow[row])
					{
						exceed[row]++;
					}
					if (this.famWise)
					{
						permutation[row, p] = t;
					}
				}
			}
			for (int row = 0; row < dataset.NumRows; row++)
			{
				this.SetDataPoint(row, 2, Double.IsNaN(TValueByRow[row]) ? Double.NaN : (double)exceed[row] / this.pNumber);
			}
			if (this.famWise)
			{
				double[] observed = (double[])TValueByRow.Clone();
				double[] permuted = new double[permutation.Length];
				Buffer.BlockCopy(permutation, 0, permuted, 0, permutation.Length * sizeof(double));
				Array.Sort(observed);
				Array.Sort(permuted);
				for (int row = 0; row < dataset.NumRows; row++)
				{
					double t = TValueByRow[row];
					double fdr = Double.NaN;
					if (!Double.IsNaN(t))
					{
						double meanCount = (double)CountAtLeast(permuted, t) / this.pNumber;
						fdr = Math.Min(1.0, meanCount / CountAtLeast(observed, t));
					}
					this.SetDataPoint(row, 3, fdr);
				}
			}
		}

		/// <summary>
		/// The number of values of the ascending array, NaN sorted first, that are at least t.
		/// </summary>
		private static int CountAtLeast(double[] sorted, double t)
		{
			int low = 0;
			int high = sorted.Length;
			while (low < high)
			{
				int mid = (low + high) / 2;
				if (Double.IsNaN(sorted[mid]) || sorted[mid] < t)
				{
					low = mid + 1;
				}
				else
				{
					high = mid;
				}
			}
			return sorted.Length - low;
		}

		/// <summary>
		/// Same formula as GenerateScores but works on lists of values; Permute calls it.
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
