using System;
using System.Collections;

namespace Zalbetia
{
	/// <summary>
	/// Summary classes are defined for use in the Summary chart.
	/// </summary>
	public class Summary
	{
		#region constructor
		private Summary()
		{
			//only static functions, no constructor
		}
		#endregion

		/// <summary>
		/// Generates the InformationSet table of scores, for use in the hypothesis summary chart.
		/// </summary>
		/// <param name="scrs">List of scores for class predictions - one for each classifier.</param>
		/// <returns>Summary table.</returns>
		public static InformationSet ScoreSummary(params Score[] scrs)
		{
			return ScoreSummary(new ArrayList(scrs));
		}

		/// <summary>
		/// Generates the InformationSet table of scores, for use in the hypothesis summary chart.
		/// </summary>
		/// <param name="scrs">List of scores for class predictions - one for each classifier.</param>
		/// <returns>Summary table.</returns>
		public static InformationSet ScoreSummary(ArrayList scrs)
		{
			ArrayList vnames = new ArrayList(new string[] {
																 "info", "prob_t", "prob_f", "prob_c", "prob_d",
																 "wga", "asam", "huwright"});

			InformationSet sumTable = new InformationSet();
			sumTable.AddColumn("");
			foreach(Score s in scrs)
			{
				sumTable.AddColumn(s.Name);
			}
			int sumRow = 0;
			int rw;
			foreach(string vname in vnames)
			{
				ArrayList vnums = new ArrayList();//location of relevant data columns in each score

				ArrayList vcuts = new ArrayList();//list of probability thresholds
				ArrayList vmms = new ArrayList();//list of minmax scores
				bool isDescend = false;//if score ranking is descending
				// This flag turns false as soon as any score has the column, so the block below
				// runs only when at least one score carries it.
				bool nameAbsent = true;//stays true if absent from all scores
				foreach(Score s in scrs)
				{
					int tmp = 0;
					try
					{
						tmp = s.GetColIndexFromName(vname);
						nameAbsent = false;
					}

					catch //if not in this score
					{
						tmp = -1;
					}

					vnums.Add(tmp);
				}

				if(!nameAbsent)
				{
					if(vname=="prob_t" || vname=="prob_c" || vname=="prob_f" || vname=="prob_d" || vname=="prob_pt")
					{//probabilities
						isDescend = true;
						for(int i=0;i<scrs.Count;i++)
						{
							double mn = double.NaN;
							if((int)vnums[i] != -1)
							{
								mn = ((Score)scrs[i]).GetDataPoint(0,(int)vnums[i]);
								for(int j=0;j<((Score)scrs[i]).NumRows;j++)
								{
									double tmp = ((Score)scrs[i]).GetDataPoint(j,(int)vnums[i]);
									if(tmp<mn || double.IsNaN(mn)) {mn = tmp;}
								}
							}
							vmms.Add(mn);
						}
						// The probability cutoffs must stay ascending, because the counting loop
						// stops at the first cutoff above the value.
						vcuts = new ArrayList(new double[] {0,1e-13,5e-13,1e-12,5e-12,1e-11,5e-11,1e-10,5e-10,1e-9,5e-9,1e-8,5e-8,1e-7,5e-7,1e-6,5e-6,1e-5,5e-5,1e-4,5e-4,1e-3,5e-3,1e-2,5e-2});
					}
					else if(vname=="asam" || vname=="wga" || vname=="huwright")
					{//minmax scores
						isDescend = false;//want min scores that are greater than cutoff
						vcuts = new ArrayList(new double[] {double.MaxValue });
						for(int i=0;i<scrs.Count;i++)
						{
							double mn = double.NaN;
							double mx = double.NaN;
							if((int)vnums[i] != -1)
							{//find all data in this column
								ArrayList vnums2 = new ArrayList();
								for(int j=0;j<((Score)scrs[i]).NumRows;j++)
								{
									vnums2.Add(((Score)scrs[i]).GetDataPoint(j,(int)vnums[i]));
								}
								// After the descending sort, index 0 holds the largest value and
								// index 300, or the last index on short columns, marks the low end
								// of the cutoff range.
								vnums2.Sort(new Rfunctions.DescNaN());
								mn = (double)vnums2[0];
								int ratio = 300;
								if(vnums2.Count <= ratio)
								{
									ratio = vnums2.Count - 1;
								}
								mx = (double)vnums2[ratio];
								if(double.IsNaN(mx))
								{
									mx = 0;
								}
								// These steps round both ends to one significant digit. For
								// example, 347 becomes 300 and 12 becomes 10, so the cutoffs run
								// from 300 down to 10.
								double range = Math.Pow(10,Math.Floor(Math.Log10(mn)));
								double rangemax = Math.Pow(10,Math.Floor(Math.Log10(mx)));
								if(rangemax == 0 || double.IsNaN(rangemax))
								{
									rangemax = 1;
								}
								double rfMn = Math.Round(mn/range,0)*range;
								double rfMx = Math.Round(mx/rangemax,0)*rangemax;
								double rsDivide = rfMn - rfMx;
								double rsDivideRange = Math.Pow(10,Math.Floor(Math.Log10(rsDivide)));
								// The span is split into about 7 steps, and scoreSummaryCutoff
								// then snaps the step to 1, 2, 2.5, 5 or 10 times a power of ten.
								// For example, (300-10)/7 ≈ 41.4 becomes 50.
								double rsDivideLength = Math.Round(rsDivide/7/rsDivideRange,2)*rsDivideRange;
								double rsTrimRange = scoreSummaryCutoff(rsDivideLength);//for trimming cutoffs
								// If the step is zero or NaN, for example when both ends round to
								// the same value, this loop never advances and never ends.
								for(int j=0;(rfMn-j*rsTrimRange)>=rfMx;j++)//each 'cutoff'
								{
									double rsTrim = rfMn - j*rsTrimRange;
									if(!vcuts.Contains(rsTrim))
									{
										vcuts.Add(rsTrim);
									}
								}
							}
							vmms.Add(mn);
						}
						// The minmax cutoffs are sorted descending so the counting loop can walk
						// from MaxValue downward.
						vcuts.Sort();
						vcuts.Reverse();
					}
					else if(vname=="info")
					{
						rw = sumTable.AddRow(sumRow++,false);
						sumTable.SetDataPoint(rw,0,vname);
						rw = sumTable.AddRow(sumRow++,false);
						// The info section reports only how many values equal 0 in each score,
						// with no cutoff rows and no min.
						sumTable.SetDataPoint(rw,0,"'=0");
						for(int i=0;i<scrs.Count;i++)
						{
							int count = 0;
							if((int)vnums[i] != -1)
							{
								for(int j=0;j<((Score)scrs[i]).NumRows;j++)
								{
									if(((Score)scrs[i]).GetDataPoint(j,(int)vnums[i]) == 0)
									{
										count++;
									}
								}
							}
							sumTable.SetDataPoint(rw,i+1,count.ToString());
						}
						continue;//no need to count and sum
					}

					ArrayList vip = new ArrayList();//list of list of counts for each unique prob

					ArrayList incList = new ArrayList();
					for(int i=0;i<vcuts.Count;i++)//if dupcolumns
					{
						incList.Add(true);
					}
					for(int ss=0;ss<scrs.Count;ss++)
					{
						ArrayList vi = new ArrayList();
						for(int i=0;i<vcuts.Count;i++)
						{
							vi.Add(0);
						}
						if((int)vnums[ss] != -1)
						{
							for(int i=0;i<((Score)scrs[ss]).NumRows;i++)
							{
								double tmp = ((Score)scrs[ss]).GetDataPoint(i,(int)vnums[ss]);
								int j = -1;
								if(isDescend)
								{
									// The probability cutoffs ascend from 0, so j lands on the
									// first cutoff above the value. A NaN value runs past the end
									// and is not counted.
									while(++j < vcuts.Count && (tmp >= (double)vcuts[j] || double.IsNaN(tmp))){}
								}
								else
								{
									// The minmax cutoffs are sorted descending with MaxValue
									// first, so j lands on the first cutoff below the value, and
									// NaN is not counted.
									while(++j < vcuts.Count && (tmp <= (double)vcuts[j] || double.IsNaN(tmp))){}
								}
								if(j < vcuts.Count)
								{
									vi[j] = (int)vi[j]+1;
								}
							}
							bool zeroFlag = true;
							// This running sum turns the bucket counts into cumulative counts per
							// cutoff. For example, bucket counts 2,0,3 become 2,2,5.
							for(int i=1;i<vi.Count;i++)
							{
								vi[i]=(int)vi[i]+(int)vi[i-1];
								// A cutoff row stays hidden only while, in every score so far, its
								// count is zero, at least 250, or equal to the row before it. When
								// i is 1, vi[i-2] reads index -1, so any score that reaches that
								// term throws.
								incList[i-1] = (bool)incList[i-1] && (((int)vi[i-1] == 0) ||( (int)vi[i-1]>=250) || ((int)vi[i-1] == (int)vi[i-2]));
								zeroFlag &= !((bool)incList[i-1]);
							}
							// The last cutoff row is hidden only if every earlier row is shown.
							// This uses the flags as they stand after the current score.
							incList[vi.Count - 1] = zeroFlag;
						}
						vip.Add(vi);
					}


					// A blank row separates this section from the one above, except when it is the
					// first section.
					if(sumRow > 0)
					{
						rw = sumTable.AddRow(sumRow++,false);
					}
					rw = sumTable.AddRow(sumRow++,false);
					sumTable.SetDataPoint(rw,0,vname);
					for(int i=0;i<vcuts.Count;i++)
					{
						if(!((bool)incList[i]))
						{
							double vcutPrnd = (double)vcuts[i];
							rw = sumTable.AddRow(sumRow++,false);
							sumTable.SetDataPoint(rw,0,((isDescend)?"<":">")+vcutPrnd.ToString("f16").TrimEnd('0'));
							for(int j=0;j<vip.Count;j++)
							{
								sumTable.SetDataPoint(rw,j+1,((int)((ArrayList)vip[j])[i]).ToString());
							}
						}
					}
					rw = sumTable.AddRow(sumRow++,false);
					sumTable.SetDataPoint(rw,0,((isDescend)?"min":"max"));
					for(int j=0;j<vip.Count;j++)
					{
						if(double.IsNaN((double)vmms[j]))
						{
							sumTable.SetDataPoint(rw,j+1,"NA");
						}
						else
						{
							sumTable.SetDataPoint(rw,j+1,vmms[j].ToString());
						}
					}
				}
			}

			return sumTable;
		}

		private static double scoreSummaryCutoff(double cutoff)
		{
			// The first three characters of the "e3" form are the leading digit and two decimals.
			// For example, 4.14e+001 gives 4.1 and 10.
			double prefix = double.Parse(cutoff.ToString("e3").Substring(0,3));
			double suffix = Math.Pow(10,Math.Floor(Math.Log10(cutoff)));
			if(prefix<1.5){cutoff=1;}
			else if(prefix<2.25){cutoff=2;}
			else if(prefix<3.75){cutoff=2.5;}
			else if(prefix<7.5){cutoff=5;}
			else {cutoff=10;}
			return cutoff * suffix;
		}
	}
}
