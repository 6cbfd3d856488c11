using System;
using System.Windows.Forms;

namespace Zalbetia
{
	/// <summary>
	/// Summary description for LikelihoodRatio.
	/// </summary>
	public class ScoreLikelihoodRatio : Score
	{
		public ScoreLikelihoodRatio() : base()
		{
			this.name = "LikelihoodRatio";
		}

		public ScoreLikelihoodRatio(ScoreLikelihoodRatio cloneMe) : base (cloneMe)
		{
			this.name = "LikelihoodRatio";
		}

		public ScoreLikelihoodRatio(string fileName) : base (fileName)
		{
			this.name = "LikelihoodRatio";
		}

		public ScoreLikelihoodRatio Copy()
		{
			return (new ScoreLikelihoodRatio(this));
		}

		/// <summary>
		/// Generates LikelihoodRatio score values for each row in a dataset.
		/// This is used for survival analysis datasets.
		/// LikeRatio = 2 * {(A+B)log((A+B+C+D)/(A+B)) - A*log(A/A+C) - B*log(B/B+D)}
		///    
		///    G1     G2(censored)     NC
		///    --------------------------------
		///    |  A   |    C     |  A + C     |
		///    |------|----------|------------|
		///    |  B   |    D     |  B + D     |
		///    |------|----------|------------|
		///    |           |           |        A + B + C + D |
		///    -------------------------------
		/// </summary>
		/// <param name="dataset">The dataset to get the scores for.</param>
		/// <param name="infoSet">The InformationSet with time data.</param>
		public void GenerateScores(DataSet dataset, InformationSet infoSet)
		{
			// Any failure clears the partial table and rethrows with the dataset name added, so
			// the caller never sees half-filled scores.
			try
			{
				this.Clear();
				this.name = "LikelihoodRatio";
				double[] tDiffArr = new double[infoSet.NumRows];
				int[] flags = new int[infoSet.NumRows];
				// Only columns named exactly "timediff" and "flag" are read; if either is absent
				// its array stays all zero for every sample.
				for(int c = 0; c < infoSet.NumCols; c++)
				{
					if(infoSet.GetColumnName(c).Equals("timediff"))
					{
						for(int r = 0; r < infoSet.NumRows; r++)
						{
							// Row r of the information set is matched to column r of the dataset,
							// so both must list samples in the same order.
							tDiffArr[r] = Double.Parse(infoSet.GetDataPoint(r, c));
							if(Double.IsNaN(tDiffArr[r]))
							{
								throw new Exception("\n  TimeDiff is required!");
							}
						}
					}
					else if(infoSet.GetColumnName(c).Equals("flag"))
					{
						for(int r = 0; r < infoSet.NumRows; r++)
						{
							flags[r] = Int32.Parse(infoSet.GetDataPoint(r, c));
							if(flags[r] != 0 && flags[r] != 1)
							{
								throw new Exception("\n  Flag should be 0 or 1!");
							}
						}
					}
				}

				this.AddColumn("LRatio");
				this.AddColumn("prob_LRatio");
				for(int r = 0; r < dataset.NumRows; r++)
				{
					this.AddRow(dataset.GetRowId(r));
					double aPlus = 0.0;
					double bPlus = 0.0;
					double cPlus = 0.0;
					double dPlus = 0.0;
					for(int c = 0; c < dataset.NumCols; c++)
					{
						double profileVal = dataset.GetDataPoint(r, c);
						if(!Double.IsNaN(profileVal))
						{
							// Samples whose value is exactly zero go to the A/C cells; any other
							// non-NaN value goes to B/D.
							if(profileVal == 0)
							{
								// zero is the first column
								cPlus += tDiffArr[c];
								if(flags[c] == 1)
								{
									aPlus++;
								}
							}
							else
							{
								dPlus += tDiffArr[c];
								if(flags[c] == 1)
								{
									bPlus++;
								}
							}
						}
					}
					// A term whose count is zero is 0, its limit, where 0 * log(x/0) would give NaN.
					double scoreValue = 2 * (aPlus + bPlus == 0 ? 0 : (aPlus + bPlus) * Math.Log((cPlus + dPlus)/(aPlus + bPlus))) -
						2 * ((aPlus == 0 ? 0 : aPlus * Math.Log(cPlus/aPlus)) + (bPlus == 0 ? 0 : bPlus * Math.Log(dPlus/bPlus)));
					this.SetDataPoint(r, 0, scoreValue);
					// Upper-tail chi-square probability with one degree of freedom.
					this.SetDataPoint(r, 1, Rfunctions.pchisq(scoreValue, 1, false, false));
				}
			}
			catch(Exception ex)
			{
				this.Clear();
				throw new Exception(ex.Message + "\n  LikeliRatio Score generation failed with DataSet `" + dataset.Name + "'!");
			}	
		}
	}
}
