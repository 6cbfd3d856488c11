using System;
using System.Collections;

namespace Zalbetia
{
	/// <summary>
	/// Summary description for ScoreWilcoxon.
	/// </summary>
	public class ScoreWilcoxon : Score
	{
		public ScoreWilcoxon() : base()
		{
			this.name="Wilcoxon";
		}

		public ScoreWilcoxon(ScoreWilcoxon cloneMe) : base (cloneMe)
		{
			this.name = "Wilcoxon";
		}

		public ScoreWilcoxon(string fileName) : base (fileName)
		{
			this.name = "Wilcoxon";
		}

		public ScoreWilcoxon Copy()
		{
			return (new ScoreWilcoxon(this));
		}

		//---------------------------
		// Perform Wilcoxon test.
 		//---------------------------
		public override void GenerateScores(IDataSet dataset, DataGrouping grouping)
		{
			this.GenerateScores(dataset, grouping, 1);
		}

		//---------------------------
		// Perform Wilcoxon test.
		//---------------------------
		public override void GenerateScores(IDataSet dataset, DataGrouping grouping, int kFold)
		{
			try
			{
				this.Clear();
				this.name = "Wilcoxon";

				//Checks whether data has 2 groups
				ArrayList groups = grouping.GetUniqueGroups();

				if(!groups.Contains(1) || !groups.Contains(2))
				{
					throw new Exception("\n  There must be two groups present to generate scores!");
				}

				//Generates 2 columns of data for wilcoxon score container
				this.AddColumn("cvalue");
				this.AddColumn("prob_c");

				//Generates wilcox scores for each row in data
				
				for (int i = 0; i < dataset.NumRows; i++)
				{
                    this.AddRow(dataset.GetRowId(i));
                
					//Data container that represents 2 columns of expression values for a specific row.
					//The two columns of data revolve around the 2 different categories denoted in the
					//metadata. 
					ArrayList DataAndGroup = new ArrayList(dataset.NumCols);
					
					//The below initializations are needed to perform tie adjustment on the
					//final wilcoxon score
					ArrayList numTies = new ArrayList(); //Counts ties. Size of array is # of ties per row.
					ArrayList tiedValues = new ArrayList(); //Every value passed on is a number that was tied.
					                            //The ties partake in the wilcoxon sum but need adjusting in the end.
												//tiedValues and numTies are correlated at each position s.t.
												//tiedValues[4] indicates that 4 numbers were tied and numTies[4]
												// indicates how many times those 4 tied numbers reoccurred.
												// If population has no ties both arrays will be empty/zero.

					//Putting both data and metadata in one container
					for ( int j=0; j < dataset.NumCols; j++)
					{
						// Values are ranked as they are, negative ones below positive ones.
						double d = dataset.GetDataPoint(i,j);
                        int g = grouping.GetGroup(dataset.GetColumnName(j));
						if(!Double.IsNaN(d))
						{
							if(g == 1 || g == 2)
							{
								// Only non-NaN values from groups 1 and 2 enter the ranking.
								DataAndGroup.Add(new Score.Point(d,g));
							}
						}
					}
               
					//Sorting by ascending value. ArrayList Sort() method uses the IComparable interface.
					//IComparable has a CompareTo method.
					DataAndGroup.Sort();
               
					//Now we adjust ties by assigning ranks.
					ArrayList ranked = new ArrayList(DataAndGroup.Count);
					// Counts how many more entries of the current tie run still need the averaged
					// rank.
					int multIndicator = 0;//ranks partly(for identical values) assigned to score (using this)
					int rank = 0;//used to calculate avg. rank for tied scores

					for (int k=0, limit =DataAndGroup.Count; k < limit; k++) //each value rank is assigned
					{
						Score.Point temp = (Score.Point)DataAndGroup[k];

						// A later member of a tie run gets the run's rank sum divided by the run
						// length, taken from the last entry in numTies.
						if(multIndicator > 0)
						{						
							temp.rank = (double)rank / (double)(int)numTies[numTies.Count-1];//numTies is stored avg rank for identical scores
							multIndicator--;
							ranked.Add(temp);
						}
						else if(k == limit -1)//last val in list
						{
							temp.rank = (k+1);
							ranked.Add(temp);
						}
						else//not handling last value in the list
						{
							Score.Point tempNext = (Score.Point)DataAndGroup[k+1];
							if(temp.val == tempNext.val)//finding a tie
							{
								// A run starting at index k sums the 1-based ranks k+1, k+2, and
								// so on. Example: three equal values at indexes 2, 3, 4 get
								// (3+4+5)/3 = 4 each.
								rank = (k+1) + (k+2);
								multIndicator = 1;
								for(int m = k+1; m < DataAndGroup.Count-1; m++)
								{
									if(((Score.Point)DataAndGroup[m]).val == ((Score.Point)DataAndGroup[m+1]).val)
									{									
										rank = rank + (m+2);
										multIndicator++;
									}
									else
									{
										break;
									}
								}
								
								// Run length is recorded once per run, for the tie correction in
								// the variance.
								numTies.Add(multIndicator+1);//num ties 
								tiedValues.Add(temp.val);//values that are tied
								temp.rank = ((double)rank / (double)(multIndicator + 1));
								ranked.Add(temp);
							}
							else
							{
								temp.rank = (k+1);//value is NOT tied so rank is just an integer
								ranked.Add(temp);
							}
						}
					}
					//Now that each value (per row) has a rank assigned (ties included)
					double s1 = 0.0;
					double s2 = 0.0;
					int n1 = 0;
					int n2 = 0;
                
					for(int count = 0; count < ranked.Count; count++)
					{
						Score.Point p = (Score.Point)ranked[count];
						if(p.grp == 1)
						{
							s1 += p.rank;
							n1++;
						}
						else if(p.grp == 2)
						{
							s2 += p.rank;
							n2++;
						}
					}
					//SMALLER sum is reported (larger pvalue)
					//BUT in this implementation we choose the sum of the smaller # group
					int len = n1 + n2;
					// The statistic is the rank sum of the smaller group; with equal group sizes
					// the smaller of the two sums is used.
					double resultScore = n1 < n2 ? s1 : s2; //just a temp assigned value
					if(n1 == n2) //since they have the same number of values, choose the smaller sum
					{
						resultScore = s1 < s2 ? s1 : s2;
					}              
					this.SetDataPoint(i, 0, resultScore);
                    
					//Perform normal approximation after ties are corrected:
					//based on:
					//http://www.stata.com/support/faqs/stat/rtest.html
					double tiedSum = 0.0;
					for(int y = 0; y < numTies.Count; y++)
					{
						double tempNumTies = (double)((int)numTies[y]);
						tiedSum = tiedSum + (Math.Pow(tempNumTies,3) - tempNumTies);
					}
					double tf = (len + 1);
					// Tie-corrected variance factor: (N^3 - N - sum(t^3 - t)) / (N^2 - N), where t
					// is each tie run's length. With no ties it equals N+1.
					double var = (Math.Pow(len,3) - len - (tiedSum))/(Math.Pow(len,2) - len); //variance w/tie adjustment
					// Continuity-corrected z: the distance of the rank sum from its expected value
					// min(n1,n2)(N+1)/2, minus 0.5, divided by sqrt(n1*n2*var/12).
					double resultTemp = ((Math.Abs(resultScore - ((n1 < n2 ? n1 : n2)*(len + 1.0))/2.0)) - 0.5) / (Math.Sqrt((double)n1 * (double)n2 * var/12));
					// When the continuity correction pushes the value below zero it is clamped to
					// 0, which yields a p-value of 1.
					if(resultTemp < 0)
					{
						resultTemp = 0;
					}
					// The p-value uses a two-sided t distribution with N-1 degrees of freedom
					// rather than the normal distribution.
					double iPval = 2 * Rfunctions.pt( Math.Abs(resultTemp), len - 1, false, false);
					this.SetDataPoint(i, 1, iPval);
				}
			}
			catch(Exception ex)
			{
				this.Clear();
				throw new Exception(ex.Message + "\n  Wilcoxon Score generation failed with DataSet `" + dataset.Name + "'!");
			}		
		}
	}
}
