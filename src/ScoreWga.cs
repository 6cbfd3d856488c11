using System;
using System.Collections;

namespace Zalbetia
{
	/// <summary>
	/// Summary description for ScoreWga.
	/// </summary>
	public class ScoreWga : Score
	{
		public ScoreWga() : base ()
		{
			this.name = "WGA";
		}

		public ScoreWga(ScoreWga cloneMe) : base (cloneMe)
		{
			this.name = "WGA";
		}

		public ScoreWga(string fileName) : base (fileName)
		{
			this.name = "WGA";
		}

		public ScoreWga Copy()
		{
			return (new ScoreWga(this));
		}

		// This is used to generate WGA scores.
		public override void GenerateScores(IDataSet dataset, DataGrouping grouping)
		{
			this.GenerateScores(dataset, grouping, 1);
		}

		// This method calculates WGA Score for each row in a dataset
		public override void GenerateScores(IDataSet dataset, DataGrouping grouping, int kFold)
		{
			try
			{
				this.Clear ();
				this.name = "WGA";

				// The following thing is to check if the data group is valid
				ArrayList groups = grouping.GetUniqueGroups();
				// Columns whose group is neither 1 nor 2 are ignored.
				if(!groups.Contains(1) || !groups.Contains(2))
				{
					throw new Exception("\n  There must be two groups present to generate scores!");
				}

				this.AddColumn("wga");
				ArrayList grp1_value = new ArrayList (dataset.NumCols);
				ArrayList grp2_value = new ArrayList (dataset.NumCols);
				double grp1_sum, grp2_sum;
				double grp1_avg, grp2_avg;
				double sum_var_grp1, sum_var_grp2;
				double tot_sum_var_grp1;
				double tot_sum_var_grp2;
				double weight1,weight2;
				double wga_score;
				int size1,size2;

				for (int row=0; row < dataset.NumRows; row++)
				{
					// The following thing is for re-initialize all the local variables for next row
					grp1_value.Clear();
					grp2_value.Clear();
					grp1_sum = grp2_sum = 0.0d;
					grp1_avg = grp2_avg = 0.0d;
					sum_var_grp1 = sum_var_grp2 = 0.0d;
					tot_sum_var_grp1 = tot_sum_var_grp2 = 0.0d;
					weight1 = weight2 = 0.0d;
					wga_score = 0.0d;
					size1 = size2 = 0;

					this.AddRow (dataset.GetRowId(row));
					for (int col=0; col < dataset.NumCols; col++)
					{
						int whichGroup = grouping.GetGroup(dataset.GetColumnName(col));
						double profileVal = dataset.GetDataPoint(row,col);
						if(!Double.IsNaN(profileVal))
						{
							if (whichGroup == 1)
							{
								grp1_value.Add(profileVal);
								grp1_sum = grp1_sum + profileVal;
							}
							else if (whichGroup == 2)
							{
								grp2_value.Add(profileVal);
								grp2_sum = grp2_sum + profileVal;
							}
						}
					}
					size1 = grp1_value.Count;
					size2 = grp2_value.Count;

					// If one of the group has less than 2 values for some gene, don't calculate WGA score.
					if( size1 < 2 || size2 < 2 )
					{
						this.SetDataPoint(row,0, Double.NaN);
						continue;
					}

					grp1_avg = grp1_sum / size1;
					grp2_avg = grp2_sum / size2;

					for(int i = 0; i < size1 - 1; i++)
					{
						for (int j = i+1; j < size1; j++)
						{
							// Sum of squared differences over every pair i<j in the group.
							// Example: {1,3,5} gives 4+16+4 = 24.
							sum_var_grp1 += (Math.Pow(((double)grp1_value[i] - (double)grp1_value[j]),2));
						}
					}

					for(int i = 0; i < size2 - 1; i++)
					{
						for (int j = i+1; j < size2; j++)
						{
							sum_var_grp2 += (Math.Pow(((double)grp2_value[i] - (double)grp2_value[j]),2));
						}
					}

					// Number of pairs n(n-1)/2, computed in integer arithmetic, which is exact
					// because n(n-1) is always even. Example: n = 3 gives 3.
					tot_sum_var_grp1 = (double)(size1 * (size1-1) / 2);
					tot_sum_var_grp2 = (double)(size2 * (size2-1) / 2);

					// The weights used to proportionally weight group 1 and group 2 variances in calculating the WGA statistic
					weight1 = tot_sum_var_grp1 / (tot_sum_var_grp1 + tot_sum_var_grp2);
					weight2 = tot_sum_var_grp2 / (tot_sum_var_grp1 + tot_sum_var_grp2);

					// The absolute difference of the means for the two groups
					double diff_of_avg = System.Math.Abs(grp1_avg - grp2_avg);


					// The 0.01 added to the denominator keeps it above zero when both groups have
					// identical values, so the score stays finite.
					wga_score = diff_of_avg / (weight1 * Math.Sqrt(sum_var_grp1) + weight2 * Math.Sqrt(sum_var_grp2) + 0.01);
					this.SetDataPoint(row, 0, wga_score);
				}
			}
			catch(Exception ex)
			{
				this.Clear();
				throw new Exception(ex.Message + "\n  WGA Score generation failed with DataSet `" + dataset.Name + "'!");
			}
		}
	}
}
