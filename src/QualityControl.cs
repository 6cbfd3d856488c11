/*
 * Computes pairwise reproducibility statistics between DataSet columns and writes them as
 * tab-separated text files whose names start with a path prefix. Two entry points dispatch on a
 * method string. "noGp" pairs every column with every other. "inGp" pairs only columns sharing a
 * DataGrouping descriptor. "crossGp" pairs each column with the columns of every other descriptor.
 * Agreement reduces each value to zero or nonzero and reports raw agreement and Cohen's kappa.
 * Correlation reports Pearson and Spearman coefficients over all rows and over rows where both
 * values are nonzero, ranking through GetRank, Sort and the Dec comparer; each routine writes
 * per-pair rows, then averages via Rfunctions, reporting progress and honouring a break flag
 * through DoubleProgress.
 */
using System;
using System.Collections;
using System.IO;

namespace Zalbetia
{
	/// <summary>
	/// A class for group operations
	/// targeted at quality control
	/// </summary>
	public class QualityControl
	{
		/// <summary>
		/// Generate Agreement/Kappa
		/// </summary>
		/// <param name="dp"></param>
		/// <param name="agreeMethod">three possible methods (noGp,inGp,crossGp)</param>
		public static void GenerateAgreement(DoubleProgress dp, DataSet ds, DataGrouping gp, string agreeMethod, string pathName)
		{
			// The three tests are separate ifs, but the strings differ, so at most one branch
			// runs. Any other value, null included, writes nothing and returns normally. gp is not
			// used for "noGp", and agreeMethod is passed on only to name the output files and the
			// progress message.
			if(agreeMethod == "noGp")
			{
				GenerateAgreement_NoGp(dp,ds,agreeMethod,pathName);
			}

			if(agreeMethod == "inGp")
			{
				GenerateAgreement_InGp(dp,ds,gp,agreeMethod,pathName);
			}

			if(agreeMethod == "crossGp")
			{
				GenerateAgreement_CrossGp(dp,ds,gp,agreeMethod,pathName);
			}
		}

		/// <summary>
		/// Generate Correlation
		/// </summary>
		/// <param name="dp"></param>
		/// <param name="corrMethod">three possible methods (noGp,inGp,crossGp)</param>
		public static void GenerateCorrelation(DoubleProgress dp, DataSet ds, DataGrouping gp, string corrMethod, string pathName)
		{
			// Dispatches exactly as GenerateAgreement does: only "noGp", "inGp" and "crossGp" do
			// any work, and corrMethod serves only to name the output files and the progress
			// message.
			if(corrMethod == "noGp")
			{
				GenerateCorrelation_NoGp(dp,ds,corrMethod,pathName);
			}

			if(corrMethod == "inGp")
			{
				GenerateCorrelation_InGp(dp,ds,gp,corrMethod,pathName);
			}

			if(corrMethod == "crossGp")
			{
				GenerateCorrelation_CrossGp(dp,ds,gp,corrMethod,pathName);
			}
		}

		/// <summary>
		/// Agreement and Kappa calculation without use of
		/// DataGrouping object.
		/// </summary>
		private static void GenerateAgreement_NoGp(DoubleProgress dp, DataSet ds, string agreeMethod, string pathName)
		{
			// Any exception from reading the data or writing the files is caught below and
			// rethrown as a plain Exception whose message adds the DataSet name, so callers always
			// receive the same exception type.
			try
			{
				double val1=0.0, val2=0.0;
				ArrayList agree = new ArrayList();
				ArrayList kappa = new ArrayList();
				// numPeaks is the denominator of every proportion below. With zero rows each
				// proportion is 0/0, so the written agreement and kappa are NaN.
				int numPeaks = ds.NumRows;
				// pathName is concatenated as is, so it must end with a directory separator or be
				// meant as a file-name prefix. FileMode.Create replaces any earlier output of the
				// same name.
				FileStream fs = new FileStream(pathName + "agree_" + agreeMethod + ".txt",FileMode.Create);
				StreamWriter sw = new StreamWriter(fs);
				sw.WriteLine("V1\tV2\tAgreement\tKappaValue");
				int progIndex = 0;

				
				// The inner progress total is one tick per outer column r, not per pair, which
				// matches the single setInner call made after each r.
				dp.Invoke(dp.setInnerTotal, new object[]{ds.NumCols - 1});
				dp.Invoke(dp.setMessage, new object[]{"agreement " + agreeMethod});
				// Only pairs with r < s are visited, so each unordered column pair is scored once
				// and no column is compared with itself. C columns give C(C-1)/2 rows; for
				// example, 4 columns give 6.
				for(int r = 0; r < ds.NumCols - 1; r++)
				{
					for(int s = r+1; s < ds.NumCols; s++)
					{
						// v1 to v4 form a 2x2 presence table: v1 counts rows where both values are
						// nonzero, v2 rows where both are zero, v3 rows where only the first is
						// nonzero, and v4 rows where only the second is nonzero.
						int v1=0, v2=0, v3=0, v4=0;
						double sumAgree=0.0, e=0.0;
						for(int row = 0; row < numPeaks; row++)
						{
							val1 = ds.GetDataPoint(row,r);
							val2 = ds.GetDataPoint(row,s);
							// The chain covers all four combinations, so each row lands in exactly
							// one counter and v1+v2+v3+v4 equals numPeaks. Any value other than
							// exactly 0.0, NaN included, counts as present.
							if(val1 != 0.0 && val2 != 0.0)		{v1++;}
							else if(val1 == 0.0 && val2 == 0.0)	{v2++;}
							else if(val1 == 0.0 && val2 != 0.0)	{v4++;}
							else if(val1 != 0.0 && val2 == 0.0)	{v3++;}
						}

						// Observed agreement is the fraction of rows where the two columns are
						// both zero or both nonzero.
						sumAgree = ((double)(v1+v2)/(double)numPeaks);
						// Chance agreement is P(first zero)*P(second zero) + P(first
						// nonzero)*P(second nonzero), with marginals (v2+v4), (v2+v3), (v3+v1) and
						// (v4+v1) over numPeaks. Example with 10 rows, v1=5, v2=3, v3=1, v4=1:
						// agreement is 0.8 and e = 0.4*0.4 + 0.6*0.6 = 0.52.
						e = (((double)(v2+v4)/(double)numPeaks)*(((double)(v2+v3)/(double)numPeaks)) + ((double)(v3+v1)/(double)numPeaks)*(((double)(v4+v1)/(double)numPeaks)));
								
						agree.Add(sumAgree);
						// Kappa = (agreement - e)/(1 - e); for the example above that is
						// 0.28/0.48, about 0.583. It is computed again for the output line rather
						// than stored. When e is 1, for instance when both columns are entirely
						// zero or entirely nonzero, the result is 0/0 and NaN is recorded.
						kappa.Add((sumAgree-e)/(1.0-e));


						sw.WriteLine(ds.GetColumnName(r) + "\t" + ds.GetColumnName(s) + "\t" + sumAgree + "\t" + (sumAgree-e)/(1.0-e));
					}
					// Progress advances only after all partners of one r are done. The break flag
					// is checked only here, so a break finishes the current r first, and the
					// summary below is still written from the partial lists.
					dp.Invoke(dp.setInner, new object[]{++progIndex});
					if(dp.breakPressed)		{break;}
				}
				// Closing the writer flushes its buffered text and closes fs as well, so the
				// following Close has no further effect.
				sw.Close();
				fs.Close();


				// The summary file holds one data row: the mean of all pair agreements and the
				// mean of all kappas, as returned by Rfunctions.Average.
				FileStream fs2 = new FileStream(pathName + "agree_" + agreeMethod + "_summary.txt",FileMode.Create);
				StreamWriter sw2 = new StreamWriter(fs2);
				sw2.WriteLine("AgreementAvg\tKappaAvg");
				sw2.WriteLine(Rfunctions.Average(agree) + "\t" + Rfunctions.Average(kappa));
				sw2.Close();
				fs2.Close();
			}
			catch(Exception exc)
			{
				throw new Exception(exc.Message + "\n  no group Agreement/Kappa generation failed with DataSet `" + ds.Name + "'!");
			}
		}

		/// <summary>
		/// Public variant that scores only the columns named in colNames, in list order. Every
		/// entry must be a string naming a column, since each is cast and resolved with
		/// GetColIndexFromName. The counting and formulas match the private overload, but its
		/// summary goes to an "_avg.txt" file with two tabs between the values instead of
		/// "_summary.txt".
		/// </summary>
		public static void GenerateAgreement_NoGp(DoubleProgress dp, DataSet ds, ArrayList colNames, string agreeMethod, string pathName)
		{
			try
			{
				double val1=0.0, val2=0.0;
				int numPeaks = ds.NumRows;
				ArrayList agree = new ArrayList();
				ArrayList kappa = new ArrayList();
				FileStream fs = new FileStream(pathName + "agree_" + agreeMethod + ".txt",FileMode.Create);
				StreamWriter sw = new StreamWriter(fs);
				sw.WriteLine("V1\tV2\tAgreement\tKappaValue");
				int progIndex = 0;

				
				// Progress counts the colNames entries minus one, with one tick per outer name.
				dp.Invoke(dp.setInnerTotal, new object[]{colNames.Count - 1});
				dp.Invoke(dp.setMessage, new object[]{"agreement " + agreeMethod});
				for(int r = 0; r < colNames.Count - 1; r++)
				{
					// The first column's index is resolved once per outer name and reused for all
					// of its partners.
					int colIndex1 = ds.GetColIndexFromName((string)colNames[r]);
					for(int s = r+1; s < colNames.Count; s++)
					{
						int v1=0, v2=0, v3=0, v4=0;
						double sumAgree=0.0, e=0.0;
						int colIndex2 = ds.GetColIndexFromName((string)colNames[s]);
						for(int row = 0; row < numPeaks; row++)
						{
							val1 = ds.GetDataPoint(row,colIndex1);
							val2 = ds.GetDataPoint(row,colIndex2);
							if(val1 != 0.0 && val2 != 0.0)		{v1++;}
							else if(val1 == 0.0 && val2 == 0.0)	{v2++;}
							else if(val1 == 0.0 && val2 != 0.0)	{v4++;}
							else if(val1 != 0.0 && val2 == 0.0)	{v3++;}
						}

						// These are the same observed and chance-agreement proportions as in the
						// all-columns overload, computed from this pair's four counters.
						sumAgree = ((double)(v1+v2)/(double)numPeaks);
						e = (((double)(v2+v4)/(double)numPeaks)*(((double)(v2+v3)/(double)numPeaks)) + ((double)(v3+v1)/(double)numPeaks)*(((double)(v4+v1)/(double)numPeaks)));
								
						agree.Add(sumAgree);
						kappa.Add((sumAgree-e)/(1.0-e));

						// Rows are labelled with the colNames entries as given, not with names
						// read back from the DataSet.
						sw.WriteLine(colNames[r] + "\t" + colNames[s] + "\t" + sumAgree + "\t" + (sumAgree-e)/(1.0-e));
					}
					dp.Invoke(dp.setInner, new object[]{++progIndex});
					if(dp.breakPressed)		{break;}
				}

				sw.Close();
				fs.Close();

				FileStream fs2 = new FileStream(pathName + "agree_" + agreeMethod + "_avg.txt",FileMode.Create);
				StreamWriter sw2 = new StreamWriter(fs2);
				sw2.WriteLine("AgreementAvg\t\tKappaAvg");
				sw2.WriteLine(Rfunctions.Average(agree) + "\t\t" + Rfunctions.Average(kappa));
				sw2.Close();
				fs2.Close();
			}
			catch(Exception exc)
			{
				throw new Exception(exc.Message + "\n  no group Agreement/Kappa generation failed with DataSet `" + ds.Name + "'!");
			}
		}

		/// <summary>
		/// Agreement and Kappa calculation using instances of DataGrouping and
		/// Within_group calculations.
		/// </summary>
		private static void GenerateAgreement_InGp(DoubleProgress dp, DataSet ds, DataGrouping gp, string agreeMethod, string pathName)
		{
			// Within-group scoring: for each descriptor, only the columns returned for that
			// descriptor are paired with one another. Each descriptor gets its own detail file,
			// named after it, and one averaged row in the shared summary file.
			try
			{
				double val1=0.0, val2=0.0;
				int numPeaks = ds.NumRows;
				ArrayList agree;
				ArrayList kappa;
				ArrayList arrDescriptors = gp.GetUniqueDescriptors();

				// The summary writer stays open across all descriptors and is closed once, after
				// the loop ends or breaks.
				FileStream fs2 = new FileStream(pathName + "agree_" + agreeMethod + "_summary.txt",FileMode.Create);
				StreamWriter sw2 = new StreamWriter(fs2);
				sw2.WriteLine("Name\tAgreementAvg\tKappaAvg");

				int progIndex = 0;
				// Progress here is one tick per descriptor, not per column or pair.
				dp.Invoke(dp.setInnerTotal, new object[]{arrDescriptors.Count});	
				dp.Invoke(dp.setMessage, new object[]{"agreement " + agreeMethod});

				foreach(string name in arrDescriptors)			// for each sample source
				{
					// The agree and kappa lists are recreated for each descriptor, so each summary
					// row averages only that descriptor's pairs.
					agree = new ArrayList();
					kappa = new ArrayList();
					// The descriptor text goes straight into the file name, so it must consist of
					// characters allowed in file names.
					FileStream fs = new FileStream(pathName + "agree_" + name + "_" + agreeMethod + ".txt",FileMode.Create);
					StreamWriter sw = new StreamWriter(fs);
					sw.WriteLine("V1\tV2\tAgreement\tKappaValue");
					ArrayList columnNames = gp.GetColumnsForDescriptor(name);	// get all groups of that sample source
					// A descriptor with fewer than two columns yields no pairs, so its lists stay
					// empty and its summary row holds whatever Rfunctions.Average returns for an
					// empty list.
					for(int r = 0; r < columnNames.Count - 1; r++)			// for each sample source group
					{
						for(int s = r+1; s < columnNames.Count; s++)
						{
							int v1=0, v2=0, v3=0, v4=0;
							double sumAgree=0.0, e=0.0;
							for(int row = 0; row < ds.NumRows; row++)
							{
								// The column indices are looked up by name on every row. The
								// counting rules are those of GenerateAgreement_NoGp.
								val1 = ds.GetDataPoint(row,ds.GetColIndexFromName((string)columnNames[r]));
								val2 = ds.GetDataPoint(row,ds.GetColIndexFromName((string)columnNames[s]));
								if(val1 != 0.0 && val2 != 0.0)		{v1++;}
								else if(val1 == 0.0 && val2 == 0.0)	{v2++;}
								else if(val1 == 0.0 && val2 != 0.0)	{v4++;}
								else if(val1 != 0.0 && val2 == 0.0)	{v3++;}
							}

							// Observed agreement and chance agreement come from the same
							// proportions as in GenerateAgreement_NoGp, over all rows of the
							// DataSet.
							sumAgree = ((double)(v1+v2)/(double)numPeaks);
							e = (((double)(v2+v4)/(double)numPeaks)*(((double)(v2+v3)/(double)numPeaks)) + ((double)(v3+v1)/(double)numPeaks)*(((double)(v4+v1)/(double)numPeaks)));
								
							agree.Add(sumAgree);
							kappa.Add((sumAgree-e)/(1.0-e));

							sw.WriteLine(columnNames[r] + "\t" + columnNames[s] + "\t" + sumAgree + "\t" + (sumAgree-e)/(1.0-e));
						}
					}
					// The summary row is written before the detail file is closed and before the
					// break check, so a break still leaves the finished descriptor summarised.
					sw2.WriteLine(name + "\t" + Rfunctions.Average(agree) + "\t" + Rfunctions.Average(kappa));	// write summary stats for each sample source
					sw.Close();
					fs.Close();

					dp.Invoke(dp.setInner, new object[]{++progIndex});
					if(dp.breakPressed)		{break;}
				}
				sw2.Close();
				fs2.Close();

			}
			catch(Exception exc)
			{
				throw new Exception(exc.Message + "\n  within group Agreement/Kappa generation failed with DataSet `" + ds.Name + "'!");
			}
		}
		
		/// <summary>
		/// Agreement/Kappa calculation using instance of DataGrouping and
		/// Cross_group calculations.
		/// </summary>
		private static void GenerateAgreement_CrossGp(DoubleProgress dp, DataSet ds, DataGrouping gp, string agreeMethod, string pathName)
		{
			// Cross-group scoring: each column of one descriptor is compared with every column of
			// every other descriptor, so each cross pair is scored twice, once in each
			// descriptor's file and average. Example: descriptor A with 2 columns and B with 3
			// gives 6 rows in A's file and 6 in B's.
			try
			{
				double val1=0.0, val2=0.0;
				int numPeaks = ds.NumRows;
				ArrayList agree;
				ArrayList kappa;
				ArrayList arrDescriptors = gp.GetUniqueDescriptors();

				FileStream fs2 = new FileStream(pathName + "agree_" + agreeMethod + "_summary.txt",FileMode.Create);
				StreamWriter sw2 = new StreamWriter(fs2);
				sw2.WriteLine("Name\tAgreementAvg\tKappaAvg");

				int progIndex = 0;
				dp.Invoke(dp.setInnerTotal, new object[]{arrDescriptors.Count});	// number of sample sources
				dp.Invoke(dp.setMessage, new object[]{"agreement " + agreeMethod});

				foreach(string name in arrDescriptors)			// for each sample source
				{
					agree = new ArrayList();
					kappa = new ArrayList();
					FileStream fs = new FileStream(pathName + "agree_" + name + "_" + agreeMethod + ".txt",FileMode.Create);
					StreamWriter sw = new StreamWriter(fs);
					// The header of this detail file labels the last column Kappa rather than
					// KappaValue.
					sw.WriteLine("V1\tV2\tAgreement\tKappa");
					ArrayList columnNames = gp.GetColumnsForDescriptor(name);	// get all groups of that sample source
					// Unlike the within-group loop, r runs over every column, because partners
					// come only from other descriptors and never from this one.
					for(int r = 0; r < columnNames.Count; r++)						// for each group of that sample source
					{
						foreach(string nameInner in arrDescriptors)					// for each sample source
						{
							// Skipping the descriptor's own columns is what sets cross-group apart
							// from within-group scoring. String != here is an ordinal,
							// case-sensitive comparison.
							if(name != nameInner)
							{
								// The other descriptor's column list is fetched again for every r.
								ArrayList columnNamesInner = gp.GetColumnsForDescriptor(nameInner);	// get all groups of that sample source
								for(int s = 0; s < columnNamesInner.Count; s++)						// for each group of that sample source
								{
									int v1=0, v2=0, v3=0, v4=0;
									double sumAgree=0.0, e=0.0;
									for(int row = 0; row < ds.NumRows; row++)
									{
										val1 = ds.GetDataPoint(row,ds.GetColIndexFromName((string)columnNames[r]));
										val2 = ds.GetDataPoint(row,ds.GetColIndexFromName((string)columnNamesInner[s]));
										if(val1 != 0.0 && val2 != 0.0)		{v1++;}
										else if(val1 == 0.0 && val2 == 0.0)	{v2++;}
										else if(val1 == 0.0 && val2 != 0.0)	{v4++;}
										else if(val1 != 0.0 && val2 == 0.0)	{v3++;}
									}

									// The agreement and chance-agreement formulas are those of
									// GenerateAgreement_NoGp, with column r of this descriptor as
									// the first variable.
									sumAgree = ((double)(v1+v2)/(double)numPeaks);
									e = (((double)(v2+v4)/(double)numPeaks)*(((double)(v2+v3)/(double)numPeaks)) + ((double)(v3+v1)/(double)numPeaks)*(((double)(v4+v1)/(double)numPeaks)));
										
									agree.Add(sumAgree);
									kappa.Add((sumAgree-e)/(1.0-e));

									sw.WriteLine(columnNames[r] + "\t" + columnNamesInner[s] + "\t" + sumAgree + "\t" + (sumAgree-e)/(1.0-e));
								}
							}
						}
					}
					// Each descriptor's averages cover only the pairs between its own columns and
					// the columns of other descriptors.
					sw2.WriteLine(name + "\t" + Rfunctions.Average(agree) + "\t" + Rfunctions.Average(kappa));	// write summary stats for each sample source
					sw.Close();
					fs.Close();

					dp.Invoke(dp.setInner, new object[]{++progIndex});
					if(dp.breakPressed)		{break;}

				}
				sw2.Close();
				fs2.Close();
			}
			catch(Exception exc)
			{
				throw new Exception(exc.Message + "\n  within group Agreement/Kappa generation failed with DataSet `" + ds.Name + "'!");
			}
		}
		
		/// <summary>
		/// For every column pair r &lt; s, computes Pearson over all rows, Pearson over rows where
		/// both values are nonzero, and the square of that second value. It then computes the same
		/// three for Spearman, which is Pearson applied to ranks from GetRank. Each pair becomes
		/// one detail row, and a summary file lists averages, maximum, minimum, median, standard
		/// deviation and a 95% interval of the squared values.
		/// </summary>
		private static void GenerateCorrelation_NoGp(DoubleProgress dp, DataSet ds, string corrMethod, string pathName)
		{
			try
			{
				int numPeaks = ds.NumRows;
				// numPeaksSubset counts the rows where both values are nonzero, and it doubles as
				// the next write position in the subset arrays.
				int numPeaksSubset=0;
				double val1=0.0, val2=0.0;
				// The unsuffixed sums cover only the both-nonzero subset, while the sums ending in
				// 2 or _B cover every row. They are declared once and reset for each pair below.
				double multiIntens=0.0, intensFirst=0.0, squareIntensFirst1=0.0, intensSecond=0.0, squareIntensSecond1=0.0;
				double multiIntensMinusSubMean=0.0, squareIntensFirst2=0.0, squareIntensSecond2=0.0;
				double multiIntens2=0.0, intensFirst2=0.0, squareIntensFirst1_B=0.0, intensSecond2=0.0, squareIntensSecond1_B=0.0;
				double multiIntensMinusSubMean_B=0.0, squareIntensFirst2_B=0.0, squareIntensSecond2_B=0.0, returnValue1_C=0.0, returnValue1_BA=0.0;
				ArrayList corr = new ArrayList();
				ArrayList corr_A = new ArrayList();
				ArrayList corr_BA = new ArrayList();
				double[] data1_subset;
				double[] data2_subset;
				double[] data1_allPeaks;
				double[] data2_allPeaks;
				double[] data1;
				double[] data2;
				double tot_i=0.0,tot_j=0.0,mean_i=0.0,mean_j=0.0,ssx=0.0,ssy=0.0,ssxy=0.0;
				double[] r0;
				double[] r1;
				double tot_i2=0.0,tot_j2=0.0,mean_i2=0.0,mean_j2=0.0,ssx2=0.0,ssy2=0.0,ssxy2=0.0;
				double rho2;
				ArrayList spearman = new ArrayList();
				ArrayList spearman_A = new ArrayList();
				ArrayList spearman_BA = new ArrayList();

				FileStream fs = new FileStream(pathName + "corr_" + corrMethod + ".txt",FileMode.Create);
				StreamWriter sw = new StreamWriter(fs);
				sw.WriteLine("V1\tV2\tPearson_allPeaks\tPearson_inten\tPearson_R^2\tSpearman_allPeaks\tSpearman_inten\tSpearman_R^2");
				int progIndex = 0;

				dp.Invoke(dp.setInnerTotal, new object[]{ds.NumCols - 1});
				dp.Invoke(dp.setMessage, new object[]{"correlation " + corrMethod});
				for(int r = 0; r < ds.NumCols - 1; r++)
				{
					for(int s = r+1; s < ds.NumCols; s++)
					{
						// Every accumulator must be reset per pair; if one were left out, its sums
						// from the previous pair would leak into this pair's coefficient.
						multiIntens=0.0;
						intensFirst=0.0;
						squareIntensFirst1=0.0;
						intensSecond=0.0;
						squareIntensSecond1=0.0;
						multiIntensMinusSubMean=0.0;
						squareIntensFirst2=0.0;
						squareIntensSecond2=0.0;
						multiIntens2=0.0;
						intensFirst2=0.0;
						squareIntensFirst1_B=0.0;
						intensSecond2=0.0;
						squareIntensSecond1_B=0.0;
						multiIntensMinusSubMean_B=0.0;
						squareIntensFirst2_B=0.0;
						squareIntensSecond2_B=0.0;
						numPeaksSubset=0;
						// The subset arrays are sized for the case where every row qualifies. Only
						// the first numPeaksSubset entries are filled, and only those are ranked
						// later.
						data1_subset = new double[numPeaks];
						data2_subset = new double[numPeaks];
						data1_allPeaks = new double[numPeaks];
						data2_allPeaks = new double[numPeaks];
						for(int row = 0; row < numPeaks; row ++)
						{
							val1 = ds.GetDataPoint(row,r);
							val2 = ds.GetDataPoint(row,s);
							// A row enters the subset only when both values differ from 0.0. Its
							// two values go into the same slot, so the subset positions stay
							// aligned between the columns.
							if(val1 != 0.0 && val2 != 0.0)
							{
								multiIntens = multiIntens + (val1 * val2);
								intensFirst = intensFirst + val1;
								squareIntensFirst1 = squareIntensFirst1 + (val1 * val1);
								intensSecond = intensSecond + val2;
								squareIntensSecond1 = squareIntensSecond1 + (val2 * val2);
								data1_subset[numPeaksSubset] = val1;
								data2_subset[numPeaksSubset] = val2;

								numPeaksSubset++;
							}
							// The all-rows sums include rows containing zeros, so zero values also
							// shape the all-peaks coefficient.
							multiIntens2 = multiIntens2 + (val1 * val2);
							intensFirst2 = intensFirst2 + val1;
							squareIntensFirst1_B = squareIntensFirst1_B + (val1 * val1);
							intensSecond2 = intensSecond2 + val2;
							squareIntensSecond1_B = squareIntensSecond1_B + (val2 * val2);

							data1_allPeaks[row] = val1;
							data2_allPeaks[row] = val2;
						}

						// Pearson uses the one-pass form (Σxy − ΣxΣy/n) / sqrt((Σx² − (Σx)²/n)(Σy²
						// − (Σy)²/n)). Example with x = 1,2,3 and y = 2,4,7: Σxy = 31, ΣxΣy/n =
						// 26, Sxx = 14 − 12 = 2, Syy = 69 − 56.33 = 12.67, r = 5/sqrt(25.33),
						// about 0.993. With no subset rows the divisor is 0 and each term is 0/0,
						// giving NaN; a single subset row also gives 0/0.
						multiIntensMinusSubMean = multiIntens-((intensFirst*intensSecond)/numPeaksSubset);
						squareIntensFirst2 = squareIntensFirst1-(Math.Pow(intensFirst,2.0)/numPeaksSubset);
						squareIntensSecond2 = squareIntensSecond1-(Math.Pow(intensSecond,2.0)/numPeaksSubset);

						multiIntensMinusSubMean_B = multiIntens2-((intensFirst2*intensSecond2)/numPeaks);
						squareIntensFirst2_B = squareIntensFirst1_B-(Math.Pow(intensFirst2,2.0)/numPeaks);
						squareIntensSecond2_B = squareIntensSecond1_B-(Math.Pow(intensSecond2,2.0)/numPeaks);
						// returnValue1_C is the all-rows coefficient and returnValue1_BA the
						// subset coefficient. Only the subset coefficient is squared for the R^2
						// columns.
						returnValue1_C = multiIntensMinusSubMean_B/(Math.Sqrt(squareIntensFirst2_B*squareIntensSecond2_B));
						returnValue1_BA = multiIntensMinusSubMean/(Math.Sqrt(squareIntensFirst2*squareIntensSecond2));
						


						// corr, corr_A and corr_BA hold the all-rows r, the subset r and the
						// subset r² in the same order as the detail rows.
						corr.Add(returnValue1_C);
						corr_A.Add(returnValue1_BA);
						corr_BA.Add(returnValue1_BA*returnValue1_BA);

						// Spearman over all rows ranks each full column with GetRank and then
						// takes the Pearson correlation of the ranks using explicit means. Ties,
						// such as the many rows with zero, share an averaged rank.
						data1 = new double[numPeaks];
						data2 = new double[numPeaks];
						tot_i = 0.0;
						tot_j = 0.0;
						mean_i = 0.0;
						mean_j = 0.0;
						ssx = 0.0;
						ssy = 0.0;
						ssxy = 0.0;

						GetRank(numPeaks,data1_allPeaks,ref data1);
						GetRank(numPeaks,data2_allPeaks,ref data2);

						for(int o = 0; o < numPeaks; o++)
						{
							tot_i = tot_i + data1[o];
							tot_j = tot_j + data2[o];
						}
						// Averaged ties keep the rank total at n(n+1)/2, so both means are always
						// (n+1)/2; for example, 4 rows give 2.5.
						mean_i = tot_i/numPeaks;
						mean_j = tot_j/numPeaks;

						for(int o = 0; o < numPeaks; o++)
						{
							ssxy = ssxy + ((data1[o]-mean_i)*(data2[o]-mean_j));
							ssx = ssx + ((data1[o] - mean_i)*(data1[o] - mean_i));
							ssy = ssy + ((data2[o] - mean_j)*(data2[o] - mean_j));
						}
						// rho2 is overwritten by the subset value below, so the all-rows Spearman
						// survives only in the spearman list and is read back from there when the
						// row is written.
						rho2 = ssxy/Math.Sqrt(ssx*ssy);
						spearman.Add(rho2);

						// Subset Spearman ranks only the first numPeaksSubset entries. With zero
						// subset rows the mean ranks are 0/0, so rho2 becomes NaN.
						r0 = new double[numPeaksSubset];
						r1 = new double[numPeaksSubset];
						tot_i2 = 0.0;
						tot_j2 = 0.0;
						mean_i2 = 0.0;
						mean_j2 = 0.0;
						ssx2 = 0.0;
						ssy2 = 0.0;
						ssxy2 = 0.0;

						GetRank(numPeaksSubset,data1_subset,ref r0);
						GetRank(numPeaksSubset,data2_subset,ref r1);

						for(int o = 0; o < numPeaksSubset; o++)
						{
							tot_i2 = tot_i2 + r0[o];
							tot_j2 = tot_j2 + r1[o];
						}
						mean_i2 = tot_i2/numPeaksSubset;
						mean_j2 = tot_j2/numPeaksSubset;

						for(int o = 0; o < numPeaksSubset; o++)
						{
							ssxy2 = ssxy2 + ((r0[o]-mean_i2)*(r1[o]-mean_j2));
							ssx2 = ssx2 + ((r0[o] - mean_i2)*(r0[o] - mean_i2));
							ssy2 = ssy2 + ((r1[o] - mean_j2)*(r1[o] - mean_j2));
						}
						rho2 = ssxy2/Math.Sqrt(ssx2*ssy2);
						// spearman_A receives the subset rho and spearman_BA its square, mirroring
						// corr_A and corr_BA for Pearson.
						spearman_A.Add(rho2);
						spearman_BA.Add(rho2*rho2);

						// The three Spearman columns are read back as the last entries of their
						// lists, which are the values just added for this pair.
						sw.WriteLine(ds.GetColumnName(r) + "\t" + ds.GetColumnName(s) + "\t" + returnValue1_C + "\t" + returnValue1_BA + "\t" + (returnValue1_BA*returnValue1_BA) + "\t" + (double)spearman[spearman.Count-1] + "\t" + (double)spearman_A[spearman_A.Count-1] + "\t" + ((double)spearman_BA[spearman_BA.Count-1]));
					}
					dp.Invoke(dp.setInner, new object[]{++progIndex});
					if(dp.breakPressed)		{break;}
				}
				sw.Close();
				fs.Close();

				FileStream fs2 = new FileStream(pathName + "corr_" + corrMethod + "_summary.txt",FileMode.Create);
				StreamWriter sw2 = new StreamWriter(fs2);
				// The standard deviations are taken over the squared subset coefficients, the
				// values that the R^2 summary columns describe.
				double stDevPearson = Rfunctions.StDev(corr_BA);
				double stDevSpearman = Rfunctions.StDev(spearman_BA);
				// countSpearmanR2 is the number of non-NaN Spearman R² values. It serves as n in
				// both intervals below, the Pearson interval included.
				double countSpearmanR2 = spearman_BA.Count;
				foreach(double i in spearman_BA)
				{if(double.IsNaN(i) == true)	{countSpearmanR2--;}}
				sw2.WriteLine("Pearson Correlation");
				sw2.WriteLine("allPeaksAvg\tintenAvg\tR^2Avg\tR^2Max\tR^2Min\tR^2Median\tR^2StdDev\tR^2 95%CI\tR^2 95%CI");
				// Each interval bound is mean ± 1.96·sd/sqrt(n). Example: mean 0.80, sd 0.10 and n
				// = 25 give 0.80 ± 0.0392, that is 0.7608 to 0.8392. If every Spearman R² is NaN,
				// n is 0 and the bounds become infinite or NaN.
				sw2.WriteLine(Rfunctions.Average(corr) + "\t" + Rfunctions.Average(corr_A) + "\t" + Rfunctions.Average(corr_BA) + "\t" + Rfunctions.Max(corr_BA) + "\t" + Rfunctions.Min(corr_BA) + "\t" + Rfunctions.Median(corr_BA) + "\t" + stDevPearson + "\t" + (Rfunctions.Average(corr_BA)-1.96*stDevPearson/Math.Sqrt(countSpearmanR2)) + "\t" + (Rfunctions.Average(corr_BA)+1.96*stDevPearson/Math.Sqrt(countSpearmanR2)));
				sw2.WriteLine("");
				sw2.WriteLine("Spearman Correlation");
				sw2.WriteLine("allPeaksAvg\tintenAvg\tR^2Avg\tR^2Max\tR^2Min\tR^2Median\tR^2StdDev\tR^2 95%CI\tR^2 95%CI");
				sw2.WriteLine(Rfunctions.Average(spearman) + "\t" + Rfunctions.Average(spearman_A) + "\t" + Rfunctions.Average(spearman_BA) + "\t" + Rfunctions.Max(spearman_BA) + "\t" + Rfunctions.Min(spearman_BA) + "\t" + Rfunctions.Median(spearman_BA) + "\t" + stDevSpearman + "\t" + (Rfunctions.Average(spearman_BA)-1.96*stDevSpearman/Math.Sqrt(countSpearmanR2)) + "\t" + (Rfunctions.Average(spearman_BA)+1.96*stDevSpearman/Math.Sqrt(countSpearmanR2)));
				sw2.Close();
				fs2.Close();

			}
			catch(Exception exc)
			{
				throw new Exception(exc.Message + "\n  no group correlation generation failed with DataSet `" + ds.Name + "'!");
			}
		}

		/// <summary>
		/// Public variant that scores only the columns listed in colNames, pairing them in list
		/// order and resolving names once per r and once per s. The computations and both output
		/// files, including the "_summary.txt" name, match the private overload.
		/// </summary>
		public static void GenerateCorrelation_NoGp(DoubleProgress dp, DataSet ds, ArrayList colNames, string corrMethod, string pathName)
		{
			try
			{
				int numPeaks = ds.NumRows;
				int numPeaksSubset=0;
				double val1=0.0, val2=0.0;
				double multiIntens=0.0, intensFirst=0.0, squareIntensFirst1=0.0, intensSecond=0.0, squareIntensSecond1=0.0;
				double multiIntensMinusSubMean=0.0, squareIntensFirst2=0.0, squareIntensSecond2=0.0;
				double multiIntens2=0.0, intensFirst2=0.0, squareIntensFirst1_B=0.0, intensSecond2=0.0, squareIntensSecond1_B=0.0;
				double multiIntensMinusSubMean_B=0.0, squareIntensFirst2_B=0.0, squareIntensSecond2_B=0.0, returnValue1_C=0.0, returnValue1_BA=0.0;
				ArrayList corr = new ArrayList();
				ArrayList corr_A = new ArrayList();
				ArrayList corr_BA = new ArrayList();
				double[] data1_subset;
				double[] data2_subset;
				double[] data1_allPeaks;
				double[] data2_allPeaks;
				double[] data1;
				double[] data2;
				double tot_i=0.0,tot_j=0.0,mean_i=0.0,mean_j=0.0,ssx=0.0,ssy=0.0,ssxy=0.0;
				double[] r0;
				double[] r1;
				double tot_i2=0.0,tot_j2=0.0,mean_i2=0.0,mean_j2=0.0,ssx2=0.0,ssy2=0.0,ssxy2=0.0;
				double rho2;
				ArrayList spearman = new ArrayList();
				ArrayList spearman_A = new ArrayList();
				ArrayList spearman_BA = new ArrayList();

				FileStream fs = new FileStream(pathName + "corr_" + corrMethod + ".txt",FileMode.Create);
				StreamWriter sw = new StreamWriter(fs);
				sw.WriteLine("V1\tV2\tPearson_allPeaks\tPearson_inten\tPearson_R^2\tSpearman_allPeaks\tSpearman_inten\tSpearman_R^2");
				int progIndex = 0;

				// Progress counts the colNames entries minus one, with one tick per outer name.
				dp.Invoke(dp.setInnerTotal, new object[]{colNames.Count - 1});
				dp.Invoke(dp.setMessage, new object[]{"correlation " + corrMethod});

				for(int r = 0; r < colNames.Count - 1; r++)
				{
					// The index of the first column is resolved once and reused for every partner
					// s.
					int colIndex1 = ds.GetColIndexFromName((string)colNames[r]);
					for(int s = r+1; s < colNames.Count; s++)
					{
						int colIndex2 = ds.GetColIndexFromName((string)colNames[s]);
						multiIntens=0.0;
						intensFirst=0.0;
						squareIntensFirst1=0.0;
						intensSecond=0.0;
						squareIntensSecond1=0.0;
						multiIntensMinusSubMean=0.0;
						squareIntensFirst2=0.0;
						squareIntensSecond2=0.0;
						multiIntens2=0.0;
						intensFirst2=0.0;
						squareIntensFirst1_B=0.0;
						intensSecond2=0.0;
						squareIntensSecond1_B=0.0;
						multiIntensMinusSubMean_B=0.0;
						squareIntensFirst2_B=0.0;
						squareIntensSecond2_B=0.0;
						numPeaksSubset=0;
						data1_subset = new double[numPeaks];
						data2_subset = new double[numPeaks];
						data1_allPeaks = new double[numPeaks];
						data2_allPeaks = new double[numPeaks];
						for(int row = 0; row < numPeaks; row ++)
						{
							val1 = ds.GetDataPoint(row,colIndex1);
							val2 = ds.GetDataPoint(row,colIndex2);
							if(val1 != 0.0 && val2 != 0.0)
							{
								multiIntens = multiIntens + (val1 * val2);
								intensFirst = intensFirst + val1;
								squareIntensFirst1 = squareIntensFirst1 + (val1 * val1);
								intensSecond = intensSecond + val2;
								squareIntensSecond1 = squareIntensSecond1 + (val2 * val2);
								data1_subset[numPeaksSubset] = val1;
								data2_subset[numPeaksSubset] = val2;

								numPeaksSubset++;
							}
							multiIntens2 = multiIntens2 + (val1 * val2);
							intensFirst2 = intensFirst2 + val1;
							squareIntensFirst1_B = squareIntensFirst1_B + (val1 * val1);
							intensSecond2 = intensSecond2 + val2;
							squareIntensSecond1_B = squareIntensSecond1_B + (val2 * val2);

							data1_allPeaks[row] = val1;
							data2_allPeaks[row] = val2;
						}

						multiIntensMinusSubMean = multiIntens-((intensFirst*intensSecond)/numPeaksSubset);
						squareIntensFirst2 = squareIntensFirst1-(Math.Pow(intensFirst,2.0)/numPeaksSubset);
						squareIntensSecond2 = squareIntensSecond1-(Math.Pow(intensSecond,2.0)/numPeaksSubset);

						multiIntensMinusSubMean_B = multiIntens2-((intensFirst2*intensSecond2)/numPeaks);
						squareIntensFirst2_B = squareIntensFirst1_B-(Math.Pow(intensFirst2,2.0)/numPeaks);
						squareIntensSecond2_B = squareIntensSecond1_B-(Math.Pow(intensSecond2,2.0)/numPeaks);
						returnValue1_C = multiIntensMinusSubMean_B/(Math.Sqrt(squareIntensFirst2_B*squareIntensSecond2_B));
						returnValue1_BA = multiIntensMinusSubMean/(Math.Sqrt(squareIntensFirst2*squareIntensSecond2));
						


						corr.Add(returnValue1_C);
						corr_A.Add(returnValue1_BA);
						corr_BA.Add(returnValue1_BA*returnValue1_BA);

						data1 = new double[numPeaks];
						data2 = new double[numPeaks];
						tot_i = 0.0;
						tot_j = 0.0;
						mean_i = 0.0;
						mean_j = 0.0;
						ssx = 0.0;
						ssy = 0.0;
						ssxy = 0.0;

						GetRank(numPeaks,data1_allPeaks,ref data1);
						GetRank(numPeaks,data2_allPeaks,ref data2);

						for(int o = 0; o < numPeaks; o++)
						{
							tot_i = tot_i + data1[o];
							tot_j = tot_j + data2[o];
						}
						mean_i = tot_i/numPeaks;
						mean_j = tot_j/numPeaks;

						for(int o = 0; o < numPeaks; o++)
						{
							ssxy = ssxy + ((data1[o]-mean_i)*(data2[o]-mean_j));
							ssx = ssx + ((data1[o] - mean_i)*(data1[o] - mean_i));
							ssy = ssy + ((data2[o] - mean_j)*(data2[o] - mean_j));
						}
						rho2 = ssxy/Math.Sqrt(ssx*ssy);
						spearman.Add(rho2);

						r0 = new double[numPeaksSubset];
						r1 = new double[numPeaksSubset];
						tot_i2 = 0.0;
						tot_j2 = 0.0;
						mean_i2 = 0.0;
						mean_j2 = 0.0;
						ssx2 = 0.0;
						ssy2 = 0.0;
						ssxy2 = 0.0;

						GetRank(numPeaksSubset,data1_subset,ref r0);
						GetRank(numPeaksSubset,data2_subset,ref r1);

						for(int o = 0; o < numPeaksSubset; o++)
						{
							tot_i2 = tot_i2 + r0[o];
							tot_j2 = tot_j2 + r1[o];
						}
						mean_i2 = tot_i2/numPeaksSubset;
						mean_j2 = tot_j2/numPeaksSubset;

						for(int o = 0; o < numPeaksSubset; o++)
						{
							ssxy2 = ssxy2 + ((r0[o]-mean_i2)*(r1[o]-mean_j2));
							ssx2 = ssx2 + ((r0[o] - mean_i2)*(r0[o] - mean_i2));
							ssy2 = ssy2 + ((r1[o] - mean_j2)*(r1[o] - mean_j2));
						}
						rho2 = ssxy2/Math.Sqrt(ssx2*ssy2);
						spearman_A.Add(rho2);
						spearman_BA.Add(rho2*rho2);

						// The row labels are the colNames entries, cast to string, so every entry
						// must be a string.
						sw.WriteLine((string)colNames[r] + "\t" + (string)colNames[s] + "\t" + returnValue1_C + "\t" + returnValue1_BA + "\t" + (returnValue1_BA*returnValue1_BA) + "\t" + (double)spearman[spearman.Count-1] + "\t" + (double)spearman_A[spearman_A.Count-1] + "\t" + ((double)spearman_BA[spearman_BA.Count-1]));
					}
					dp.Invoke(dp.setInner, new object[]{++progIndex});
					if(dp.breakPressed)		{break;}
				}
				sw.Close();
				fs.Close();

				FileStream fs2 = new FileStream(pathName + "corr_" + corrMethod + "_summary.txt",FileMode.Create);
				StreamWriter sw2 = new StreamWriter(fs2);
				double stDevPearson = Rfunctions.StDev(corr_BA);
				double stDevSpearman = Rfunctions.StDev(spearman_BA);
				double countSpearmanR2 = spearman_BA.Count;
				foreach(double i in spearman_BA)
				{if(double.IsNaN(i) == true)	{countSpearmanR2--;}}
				sw2.WriteLine("Pearson Correlation");
				sw2.WriteLine("allPeaksAvg\tintenAvg\tR^2Avg\tR^2Max\tR^2Min\tR^2Median\tR^2StdDev\tR^2 95%CI\tR^2 95%CI");
				sw2.WriteLine(Rfunctions.Average(corr) + "\t" + Rfunctions.Average(corr_A) + "\t" + Rfunctions.Average(corr_BA) + "\t" + Rfunctions.Max(corr_BA) + "\t" + Rfunctions.Min(corr_BA) + "\t" + Rfunctions.Median(corr_BA) + "\t" + stDevPearson + "\t" + (Rfunctions.Average(corr_BA)-1.96*stDevPearson/Math.Sqrt(countSpearmanR2)) + "\t" + (Rfunctions.Average(corr_BA)+1.96*stDevPearson/Math.Sqrt(countSpearmanR2)));
				sw2.WriteLine("");
				sw2.WriteLine("Spearman Correlation");
				sw2.WriteLine("allPeaksAvg\tintenAvg\tR^2Avg\tR^2Max\tR^2Min\tR^2Median\tR^2StdDev\tR^2 95%CI\tR^2 95%CI");
				sw2.WriteLine(Rfunctions.Average(spearman) + "\t" + Rfunctions.Average(spearman_A) + "\t" + Rfunctions.Average(spearman_BA) + "\t" + Rfunctions.Max(spearman_BA) + "\t" + Rfunctions.Min(spearman_BA) + "\t" + Rfunctions.Median(spearman_BA) + "\t" + stDevSpearman + "\t" + (Rfunctions.Average(spearman_BA)-1.96*stDevSpearman/Math.Sqrt(countSpearmanR2)) + "\t" + (Rfunctions.Average(spearman_BA)+1.96*stDevSpearman/Math.Sqrt(countSpearmanR2)));
				sw2.Close();
				fs2.Close();
			}
			catch(Exception exc)
			{
				throw new Exception(exc.Message + "\n  no group correlation generation failed with DataSet `" + ds.Name + "'!");
			}
		}

		/// <summary>
		/// Scores column pairs within each descriptor as GenerateCorrelation_NoGp does. Each
		/// descriptor gets its own detail file, and the shared summary file gets two rows per
		/// descriptor, Pearson then Spearman.
		/// </summary>
		private static void GenerateCorrelation_InGp(DoubleProgress dp, DataSet ds, DataGrouping gp, string corrMethod, string pathName)
		{
			try
			{
				int numPeaks = ds.NumRows;
				int numPeaksSubset=0;
				double val1=0.0, val2=0.0;
				double multiIntens=0.0, intensFirst=0.0, squareIntensFirst1=0.0, intensSecond=0.0, squareIntensSecond1=0.0;
				double multiIntensMinusSubMean=0.0, squareIntensFirst2=0.0, squareIntensSecond2=0.0;
				double multiIntens2=0.0, intensFirst2=0.0, squareIntensFirst1_B=0.0, intensSecond2=0.0, squareIntensSecond1_B=0.0;
				double multiIntensMinusSubMean_B=0.0, squareIntensFirst2_B=0.0, squareIntensSecond2_B=0.0, returnValue1_C=0.0, returnValue1_BA=0.0;
				ArrayList corr;
				ArrayList corr_A;
				ArrayList corr_BA;
				double[] data1_subset;
				double[] data2_subset;
				double[] data1_allPeaks;
				double[] data2_allPeaks;
				double[] data1;
				double[] data2;
				double tot_i=0.0,tot_j=0.0,mean_i=0.0,mean_j=0.0,ssx=0.0,ssy=0.0,ssxy=0.0;
				double[] r0;
				double[] r1;
				double tot_i2=0.0,tot_j2=0.0,mean_i2=0.0,mean_j2=0.0,ssx2=0.0,ssy2=0.0,ssxy2=0.0;
				double rho2;
				ArrayList spearman;
				ArrayList spearman_A;
				ArrayList spearman_BA;
				FileStream fs;
				StreamWriter sw;
				ArrayList arrDescriptors = gp.GetUniqueDescriptors();

				FileStream fs2 = new FileStream(pathName + "corr_" + corrMethod + "_summary.txt",FileMode.Create);
				StreamWriter sw2 = new StreamWriter(fs2);
				// Unlike the no-group summary, this file has a single header, and each row names
				// its descriptor and method.
				sw2.WriteLine("Name\tMethod\tallPeaksAvg\tintenAvg\tR^2Avg\tR^2Max\tR^2Min\tR^2Median\tR^2StdDev\tR^2 95%CI\tR^2 95%CI");

				int progIndex = 0;
				dp.Invoke(dp.setInnerTotal, new object[]{arrDescriptors.Count});	// number of sample sources
				dp.Invoke(dp.setMessage, new object[]{"correlation " + corrMethod});

				foreach(string name in arrDescriptors)			// for each sample source
				{
					fs = new FileStream(pathName + "corr_" + name + "_" + corrMethod + ".txt",FileMode.Create);
					sw = new StreamWriter(fs);
					sw.WriteLine("V1\tV2\tPearson_allPeaks\tPearson_inten\tPearson_R^2\tSpearman_allPeaks\tSpearman_inten\tSpearman_R^2");
					ArrayList columnNames = gp.GetColumnsForDescriptor(name);	// get all groups of that sample source
					// All six lists are recreated for each descriptor, so every summary row and
					// interval describes only that descriptor's pairs.
					corr = new ArrayList();
					corr_A = new ArrayList();
					corr_BA = new ArrayList();
					spearman = new ArrayList();
					spearman_A = new ArrayList();
					spearman_BA = new ArrayList();
					// A descriptor with fewer than two columns produces no pairs, which leaves all
					// six lists empty for its summary rows.
					for(int r = 0; r < columnNames.Count - 1; r ++)	// for each sample source group
					{
						for(int s = r+1; s < columnNames.Count; s++)
						{
							multiIntens=0.0;
							intensFirst=0.0;
							squareIntensFirst1=0.0;
							intensSecond=0.0;
							squareIntensSecond1=0.0;
							multiIntensMinusSubMean=0.0;
							squareIntensFirst2=0.0;
							squareIntensSecond2=0.0;
							multiIntens2=0.0;
							intensFirst2=0.0;
							squareIntensFirst1_B=0.0;
							intensSecond2=0.0;
							squareIntensSecond1_B=0.0;
							multiIntensMinusSubMean_B=0.0;
							squareIntensFirst2_B=0.0;
							squareIntensSecond2_B=0.0;
							numPeaksSubset=0;
							data1_subset = new double[numPeaks];
							data2_subset = new double[numPeaks];
							data1_allPeaks = new double[numPeaks];
							data2_allPeaks = new double[numPeaks];
							for(int row = 0; row < numPeaks; row ++)
							{
								// Both column indices are looked up by name on every row. The sums
								// and subset rule are those of GenerateCorrelation_NoGp.
								val1 = ds.GetDataPoint(row,ds.GetColIndexFromName((string)columnNames[r]));
								val2 = ds.GetDataPoint(row,ds.GetColIndexFromName((string)columnNames[s]));
								if(val1 != 0.0 && val2 != 0.0)
								{
									multiIntens = multiIntens + (val1 * val2);
									intensFirst = intensFirst + val1;
									squareIntensFirst1 = squareIntensFirst1 + (val1 * val1);
									intensSecond = intensSecond + val2;
									squareIntensSecond1 = squareIntensSecond1 + (val2 * val2);
									data1_subset[numPeaksSubset] = val1;
									data2_subset[numPeaksSubset] = val2;

									numPeaksSubset++;
								}
								multiIntens2 = multiIntens2 + (val1 * val2);
								intensFirst2 = intensFirst2 + val1;
								squareIntensFirst1_B = squareIntensFirst1_B + (val1 * val1);
								intensSecond2 = intensSecond2 + val2;
								squareIntensSecond1_B = squareIntensSecond1_B + (val2 * val2);

								data1_allPeaks[row] = val1;
								data2_allPeaks[row] = val2;
							}

							// The Pearson formula and its NaN cases are as in
							// GenerateCorrelation_NoGp: subset sums divided by numPeaksSubset,
							// all-rows sums divided by numPeaks.
							multiIntensMinusSubMean = multiIntens-((intensFirst*intensSecond)/numPeaksSubset);
							squareIntensFirst2 = squareIntensFirst1-(Math.Pow(intensFirst,2.0)/numPeaksSubset);
							squareIntensSecond2 = squareIntensSecond1-(Math.Pow(intensSecond,2.0)/numPeaksSubset);

							multiIntensMinusSubMean_B = multiIntens2-((intensFirst2*intensSecond2)/numPeaks);
							squareIntensFirst2_B = squareIntensFirst1_B-(Math.Pow(intensFirst2,2.0)/numPeaks);
							squareIntensSecond2_B = squareIntensSecond1_B-(Math.Pow(intensSecond2,2.0)/numPeaks);
							returnValue1_C = multiIntensMinusSubMean_B/(Math.Sqrt(squareIntensFirst2_B*squareIntensSecond2_B));
							returnValue1_BA = multiIntensMinusSubMean/(Math.Sqrt(squareIntensFirst2*squareIntensSecond2));
							


							corr.Add(returnValue1_C);
							corr_A.Add(returnValue1_BA);
							corr_BA.Add(returnValue1_BA*returnValue1_BA);

							data1 = new double[numPeaks];
							data2 = new double[numPeaks];
							tot_i = 0.0;
							tot_j = 0.0;
							mean_i = 0.0;
							mean_j = 0.0;
							ssx = 0.0;
							ssy = 0.0;
							ssxy = 0.0;

							// Spearman ranks the full columns and then the subset, exactly as in
							// the no-group version.
							GetRank(numPeaks,data1_allPeaks,ref data1);
							GetRank(numPeaks,data2_allPeaks,ref data2);

							for(int o = 0; o < numPeaks; o++)
							{
								tot_i = tot_i + data1[o];
								tot_j = tot_j + data2[o];
							}
							mean_i = tot_i/numPeaks;
							mean_j = tot_j/numPeaks;

							for(int o = 0; o < numPeaks; o++)
							{
								ssxy = ssxy + ((data1[o]-mean_i)*(data2[o]-mean_j));
								ssx = ssx + ((data1[o] - mean_i)*(data1[o] - mean_i));
								ssy = ssy + ((data2[o] - mean_j)*(data2[o] - mean_j));
							}
							rho2 = ssxy/Math.Sqrt(ssx*ssy);
							spearman.Add(rho2);

							r0 = new double[numPeaksSubset];
							r1 = new double[numPeaksSubset];
							tot_i2 = 0.0;
							tot_j2 = 0.0;
							mean_i2 = 0.0;
							mean_j2 = 0.0;
							ssx2 = 0.0;
							ssy2 = 0.0;
							ssxy2 = 0.0;

							GetRank(numPeaksSubset,data1_subset,ref r0);
							GetRank(numPeaksSubset,data2_subset,ref r1);

							for(int o = 0; o < numPeaksSubset; o++)
							{
								tot_i2 = tot_i2 + r0[o];
								tot_j2 = tot_j2 + r1[o];
							}
							mean_i2 = tot_i2/numPeaksSubset;
							mean_j2 = tot_j2/numPeaksSubset;

							for(int o = 0; o < numPeaksSubset; o++)
							{
								ssxy2 = ssxy2 + ((r0[o]-mean_i2)*(r1[o]-mean_j2));
								ssx2 = ssx2 + ((r0[o] - mean_i2)*(r0[o] - mean_i2));
								ssy2 = ssy2 + ((r1[o] - mean_j2)*(r1[o] - mean_j2));
							}
							rho2 = ssxy2/Math.Sqrt(ssx2*ssy2);
							spearman_A.Add(rho2);
							spearman_BA.Add(rho2*rho2);

							sw.WriteLine((string)columnNames[r] + "\t" + (string)columnNames[s] + "\t" + returnValue1_C + "\t" + returnValue1_BA + "\t" + (returnValue1_BA*returnValue1_BA) + "\t" + (double)spearman[spearman.Count-1] + "\t" + (double)spearman_A[spearman_A.Count-1] + "\t" + ((double)spearman_BA[spearman_BA.Count-1]));
						}
					}
					// The standard deviations and the NaN-excluding count are computed per
					// descriptor, and this count is again used as n for the Pearson interval too.
					double stDevPearson = Rfunctions.StDev(corr_BA);
					double stDevSpearman = Rfunctions.StDev(spearman_BA);
					double countSpearmanR2 = spearman_BA.Count;
					foreach(double i in spearman_BA)
					{if(double.IsNaN(i) == true)	{countSpearmanR2--;}}
					// Each summary row uses the mean ± 1.96·sd/sqrt(n) interval bounds described
					// for the no-group summary.
					sw2.WriteLine(name + "\tPearson\t" + Rfunctions.Average(corr) + "\t" + Rfunctions.Average(corr_A) + "\t" + Rfunctions.Average(corr_BA) + "\t" + Rfunctions.Max(corr_BA) + "\t" + Rfunctions.Min(corr_BA) + "\t" + Rfunctions.Median(corr_BA) + "\t" + stDevPearson + "\t" + (Rfunctions.Average(corr_BA)-1.96*stDevPearson/Math.Sqrt(countSpearmanR2)) + "\t" + (Rfunctions.Average(corr_BA)+1.96*stDevPearson/Math.Sqrt(countSpearmanR2)));
					sw2.WriteLine(name + "\tSpearman\t" + Rfunctions.Average(spearman) + "\t" + Rfunctions.Average(spearman_A) + "\t" + Rfunctions.Average(spearman_BA) + "\t" + Rfunctions.Max(spearman_BA) + "\t" + Rfunctions.Min(spearman_BA) + "\t" + Rfunctions.Median(spearman_BA) + "\t" + stDevSpearman + "\t" + (Rfunctions.Average(spearman_BA)-1.96*stDevSpearman/Math.Sqrt(countSpearmanR2)) + "\t" + (Rfunctions.Average(spearman_BA)+1.96*stDevSpearman/Math.Sqrt(countSpearmanR2)));
					sw.Close();
					fs.Close();

					// Progress advances once per descriptor, and a break stops only after the
					// current descriptor has been fully written.
					dp.Invoke(dp.setInner, new object[]{++progIndex});
					if(dp.breakPressed)		{break;}
				}
				sw2.Close();
				fs2.Close();
			}
			catch(Exception exc)
			{
				throw new Exception(exc.Message + "\n  within group correlation generation failed with DataSet `" + ds.Name + "'!");
			}
		}
		
		/// <summary>
		/// Scores each column of one descriptor against every column of every other descriptor,
		/// with the six coefficients of GenerateCorrelation_NoGp. As in GenerateAgreement_CrossGp,
		/// each cross pair appears in both descriptors' detail files and summaries.
		/// </summary>
		private static void GenerateCorrelation_CrossGp(DoubleProgress dp, DataSet ds, DataGrouping gp, string corrMethod, string pathName)
		{
			try
			{
				int numPeaks = ds.NumRows;
				int numPeaksSubset=0;
				double val1=0.0, val2=0.0;
				double multiIntens=0.0, intensFirst=0.0, squareIntensFirst1=0.0, intensSecond=0.0, squareIntensSecond1=0.0;
				double multiIntensMinusSubMean=0.0, squareIntensFirst2=0.0, squareIntensSecond2=0.0;
				double multiIntens2=0.0, intensFirst2=0.0, squareIntensFirst1_B=0.0, intensSecond2=0.0, squareIntensSecond1_B=0.0;
				double multiIntensMinusSubMean_B=0.0, squareIntensFirst2_B=0.0, squareIntensSecond2_B=0.0, returnValue1_C=0.0, returnValue1_BA=0.0;
				ArrayList corr;
				ArrayList corr_A;
				ArrayList corr_BA;
				double[] data1_subset;
				double[] data2_subset;
				double[] data1_allPeaks;
				double[] data2_allPeaks;
				double[] data1;
				double[] data2;
				double tot_i=0.0,tot_j=0.0,mean_i=0.0,mean_j=0.0,ssx=0.0,ssy=0.0,ssxy=0.0;
				double[] r0;
				double[] r1;
				double tot_i2=0.0,tot_j2=0.0,mean_i2=0.0,mean_j2=0.0,ssx2=0.0,ssy2=0.0,ssxy2=0.0;
				double rho2;
				ArrayList spearman;
				ArrayList spearman_A;
				ArrayList spearman_BA;
				FileStream fs;
				StreamWriter sw;
				ArrayList arrDescriptors = gp.GetUniqueDescriptors();

				FileStream fs2 = new FileStream(pathName + "corr_" + corrMethod + "_summary.txt",FileMode.Create);
				StreamWriter sw2 = new StreamWriter(fs2);
				sw2.WriteLine("Name\tMethod\tallPeaksAvg\tintenAvg\tR^2Avg\tR^2Max\tR^2Min\tR^2Median\tR^2StdDev\tR^2 95%CI\tR^2 95%CI");

				int progIndex = 0;
				dp.Invoke(dp.setInnerTotal, new object[]{arrDescriptors.Count});	// number of sample sources
				dp.Invoke(dp.setMessage, new object[]{"correlation " + corrMethod});

				
				foreach(string name in arrDescriptors)			// for each sample source
				{
					fs = new FileStream(pathName + "corr_" + name + "_" + corrMethod + ".txt",FileMode.Create);
					sw = new StreamWriter(fs);
					sw.WriteLine("V1\tV2\tPearson_allPeaks\tPearson_inten\tPearson_R^2\tSpearman_allPeaks\tSpearman_inten\tSpearman_R^2");
					ArrayList columnNames = gp.GetColumnsForDescriptor(name);	// get all groups of that sample source
					corr = new ArrayList();
					corr_A = new ArrayList();
					corr_BA = new ArrayList();
					spearman = new ArrayList();
					spearman_A = new ArrayList();
					spearman_BA = new ArrayList();

					// r covers every column of this descriptor, because its partners all come from
					// other descriptors.
					for(int r = 0; r < columnNames.Count; r ++)	// for each sample source group
					{
						foreach(string nameInner in arrDescriptors)	// for each sample source
						{
							// Columns of the same descriptor are skipped; string != is an ordinal,
							// case-sensitive comparison.
							if(name != nameInner)
							{
								ArrayList columnNamesInner = gp.GetColumnsForDescriptor(nameInner);	// get all groups of that sample source
								for(int s = 0; s < columnNamesInner.Count; s ++)
								{
									multiIntens=0.0;
									intensFirst=0.0;
									squareIntensFirst1=0.0;
									intensSecond=0.0;
									squareIntensSecond1=0.0;
									multiIntensMinusSubMean=0.0;
									squareIntensFirst2=0.0;
									squareIntensSecond2=0.0;
									multiIntens2=0.0;
									intensFirst2=0.0;
									squareIntensFirst1_B=0.0;
									intensSecond2=0.0;
									squareIntensSecond1_B=0.0;
									multiIntensMinusSubMean_B=0.0;
									squareIntensFirst2_B=0.0;
									squareIntensSecond2_B=0.0;
									numPeaksSubset=0;
									data1_subset = new double[numPeaks];
									data2_subset = new double[numPeaks];
									data1_allPeaks = new double[numPeaks];
									data2_allPeaks = new double[numPeaks];
									// ds.NumRows equals numPeaks, the length of the all-rows
									// arrays filled in this loop.
									for(int row = 0; row < ds.NumRows; row ++)
									{
										val1 = ds.GetDataPoint(row,ds.GetColIndexFromName((string)columnNames[r]));
										val2 = ds.GetDataPoint(row,ds.GetColIndexFromName((string)columnNamesInner[s]));
										if(val1 != 0.0 && val2 != 0.0)
										{
											multiIntens = multiIntens + (val1 * val2);
											intensFirst = intensFirst + val1;
											squareIntensFirst1 = squareIntensFirst1 + (val1 * val1);
											intensSecond = intensSecond + val2;
											squareIntensSecond1 = squareIntensSecond1 + (val2 * val2);
											data1_subset[numPeaksSubset] = val1;
											data2_subset[numPeaksSubset] = val2;

											numPeaksSubset++;
										}
										multiIntens2 = multiIntens2 + (val1 * val2);
										intensFirst2 = intensFirst2 + val1;
										squareIntensFirst1_B = squareIntensFirst1_B + (val1 * val1);
										intensSecond2 = intensSecond2 + val2;
										squareIntensSecond1_B = squareIntensSecond1_B + (val2 * val2);

										data1_allPeaks[row] = val1;
										data2_allPeaks[row] = val2;
									}

									// The subset and all-rows Pearson coefficients are computed as
									// in GenerateCorrelation_NoGp, with column r of this
									// descriptor as x.
									multiIntensMinusSubMean = multiIntens-((intensFirst*intensSecond)/numPeaksSubset);
									squareIntensFirst2 = squareIntensFirst1-(Math.Pow(intensFirst,2.0)/numPeaksSubset);
									squareIntensSecond2 = squareIntensSecond1-(Math.Pow(intensSecond,2.0)/numPeaksSubset);

									multiIntensMinusSubMean_B = multiIntens2-((intensFirst2*intensSecond2)/numPeaks);
									squareIntensFirst2_B = squareIntensFirst1_B-(Math.Pow(intensFirst2,2.0)/numPeaks);
									squareIntensSecond2_B = squareIntensSecond1_B-(Math.Pow(intensSecond2,2.0)/numPeaks);
									returnValue1_C = multiIntensMinusSubMean_B/(Math.Sqrt(squareIntensFirst2_B*squareIntensSecond2_B));
									returnValue1_BA = multiIntensMinusSubMean/(Math.Sqrt(squareIntensFirst2*squareIntensSecond2));
									


									corr.Add(returnValue1_C);
									corr_A.Add(returnValue1_BA);
									corr_BA.Add(returnValue1_BA*returnValue1_BA);

									data1 = new double[numPeaks];
									data2 = new double[numPeaks];
									tot_i = 0.0;
									tot_j = 0.0;
									mean_i = 0.0;
									mean_j = 0.0;
									ssx = 0.0;
									ssy = 0.0;
									ssxy = 0.0;

									// The all-rows and subset Spearman coefficients follow, again
									// ranking through GetRank.
									GetRank(numPeaks,data1_allPeaks,ref data1);
									GetRank(numPeaks,data2_allPeaks,ref data2);

									for(int o = 0; o < numPeaks; o++)
									{
										tot_i = tot_i + data1[o];
										tot_j = tot_j + data2[o];
									}
									mean_i = tot_i/numPeaks;
									mean_j = tot_j/numPeaks;

									for(int o = 0; o < numPeaks; o++)
									{
										ssxy = ssxy + ((data1[o]-mean_i)*(data2[o]-mean_j));
										ssx = ssx + ((data1[o] - mean_i)*(data1[o] - mean_i));
										ssy = ssy + ((data2[o] - mean_j)*(data2[o] - mean_j));
									}
									rho2 = ssxy/Math.Sqrt(ssx*ssy);
									spearman.Add(rho2);

									r0 = new double[numPeaksSubset];
									r1 = new double[numPeaksSubset];
									tot_i2 = 0.0;
									tot_j2 = 0.0;
									mean_i2 = 0.0;
									mean_j2 = 0.0;
									ssx2 = 0.0;
									ssy2 = 0.0;
									ssxy2 = 0.0;

									GetRank(numPeaksSubset,data1_subset,ref r0);
									GetRank(numPeaksSubset,data2_subset,ref r1);

									for(int o = 0; o < numPeaksSubset; o++)
									{
										tot_i2 = tot_i2 + r0[o];
										tot_j2 = tot_j2 + r1[o];
									}
									mean_i2 = tot_i2/numPeaksSubset;
									mean_j2 = tot_j2/numPeaksSubset;

									for(int o = 0; o < numPeaksSubset; o++)
									{
										ssxy2 = ssxy2 + ((r0[o]-mean_i2)*(r1[o]-mean_j2));
										ssx2 = ssx2 + ((r0[o] - mean_i2)*(r0[o] - mean_i2));
										ssy2 = ssy2 + ((r1[o] - mean_j2)*(r1[o] - mean_j2));
									}
									rho2 = ssxy2/Math.Sqrt(ssx2*ssy2);
									spearman_A.Add(rho2);
									spearman_BA.Add(rho2*rho2);

									sw.WriteLine((string)columnNames[r] + "\t" + (string)columnNamesInner[s] + "\t" + returnValue1_C + "\t" + returnValue1_BA + "\t" + (returnValue1_BA*returnValue1_BA) + "\t" + (double)spearman[spearman.Count-1] + "\t" + (double)spearman_A[spearman_A.Count-1] + "\t" + ((double)spearman_BA[spearman_BA.Count-1]));
								}
							}
						}
					}
					// Each descriptor's summary covers only its cross pairs, and n for both
					// intervals is its count of non-NaN Spearman R² values.
					double stDevPearson = Rfunctions.StDev(corr_BA);
					double stDevSpearman = Rfunctions.StDev(spearman_BA);
					double countSpearmanR2 = spearman_BA.Count;
					foreach(double i in spearman_BA)
					{if(double.IsNaN(i) == true)	{countSpearmanR2--;}}
					sw2.WriteLine(name + "\tPearson\t" + Rfunctions.Average(corr) + "\t" + Rfunctions.Average(corr_A) + "\t" + Rfunctions.Average(corr_BA) + "\t" + Rfunctions.Max(corr_BA) + "\t" + Rfunctions.Min(corr_BA) + "\t" + Rfunctions.Median(corr_BA) + "\t" + stDevPearson + "\t" + (Rfunctions.Average(corr_BA)-1.96*stDevPearson/Math.Sqrt(countSpearmanR2)) + "\t" + (Rfunctions.Average(corr_BA)+1.96*stDevPearson/Math.Sqrt(countSpearmanR2)));
					sw2.WriteLine(name + "\tSpearman\t" + Rfunctions.Average(spearman) + "\t" + Rfunctions.Average(spearman_A) + "\t" + Rfunctions.Average(spearman_BA) + "\t" + Rfunctions.Max(spearman_BA) + "\t" + Rfunctions.Min(spearman_BA) + "\t" + Rfunctions.Median(spearman_BA) + "\t" + stDevSpearman + "\t" + (Rfunctions.Average(spearman_BA)-1.96*stDevSpearman/Math.Sqrt(countSpearmanR2)) + "\t" + (Rfunctions.Average(spearman_BA)+1.96*stDevSpearman/Math.Sqrt(countSpearmanR2)));
					sw.Close();
					fs.Close();

					// Progress advances once per descriptor, and the break flag is checked only
					// after that descriptor's files are complete.
					dp.Invoke(dp.setInner, new object[]{++progIndex});
					if(dp.breakPressed)		{break;}
				}
				sw2.Close();
				fs2.Close();
			}
			catch(Exception exc)
			{
				throw new Exception(exc.Message + "\n  Cross group correlation generation failed with DataSet `" + ds.Name + "'!");
			}
		}

		/// <summary>
		/// Used to sort items of a list in ascending order
		/// </summary>
		private class Dec:IComparer
		{
			/// <summary>
			/// Equal values are ordered by their original index. This makes the order deterministic
			/// even though ArrayList.Sort is not stable, and it keeps equal values adjacent for the
			/// tie scan in GetRank.
			/// </summary>
			int IComparer.Compare(Object o1, Object o2)
			{
				cValue r1=(cValue)o1, r2=(cValue)o2;
				if(r1.val == r2.val)	{return r1.index.CompareTo(r2.index);}
				return r1.val.CompareTo(r2.val);
			}
		}

		/// <summary>
		/// Pairs a data value with its position in the input array, so that the position survives
		/// sorting.
		/// </summary>
		private struct cValue{public int index; public double val;}
		/// <summary>
		/// Fills indices with entries mapping key i to the original position of the i-th smallest
		/// of the first n values. indices must start empty, because SortedList.Add throws on a
		/// duplicate key. Example: data 10,20,10,30 gives 0→0, 1→2, 2→1, 3→3.
		/// </summary>
		private static void Sort(int n, double[] data, ref SortedList indices)
		{
			ArrayList list = new ArrayList();
			cValue v;
			for(int i=0; i<n; i++)
			{
				// v is a struct, so each Add boxes a separate copy; reusing the one variable
				// across iterations leaves the earlier items unchanged.
				v.index = i;
				v.val = data[i];
				list.Add(v);
			}
			list.Sort(new Dec());

			// The keys are the ints 0 to n-1, so indices acts as an array indexed by sorted
			// position.
			for(int i=0; i<n; i++)	{indices.Add(i,((cValue)list[i]).index);}
		}

		/// <summary>
		/// Returns the ranks of each element in an array of values. 
		/// Data points with the same value get the average of their 
		/// ranks.
		/// </summary>
		/// <param name="n">The number of data points</param>
		/// <param name="data">The array of data points</param>
		/// <param name="rank">The resultant ranks</param>
		private static void GetRank(int n, double[] data, ref double[] rank)
		{
			// First gives each element its 1-based sorted position, then replaces each run of
			// equal values with the run's average rank. Example with data 10,20,10,30: positions
			// give ranks 1,3,2,4, the two 10s form a run of 2 starting at rank 1, both become 1.5,
			// and the result is 1.5,3,1.5,4. rank must hold at least n entries; n of 0 writes
			// nothing.
			SortedList indices = new SortedList();
			Sort(n,data,ref indices);

			// indices[i] holds the original position of the i-th smallest value, so that element
			// receives rank i+1.
			for(int i=0; i<n; i++)	{rank[(int)indices[i]] = i+1;}

			int j=0;
			while(j<n)
			{
				double val = data[(int)indices[j]];
				int k=j+1;
				// The run is found with exact ==, so only identical values count as ties. A NaN
				// never equals itself, so it keeps its own rank.
				for(; k<n && data[(int)indices[k]] == val; k++);
				int ties = k-j;
				// At this point rank[indices[j]] is still j+1, so adding (ties-1)/2 gives the
				// average of ranks j+1 through j+ties; for a run of 3 starting at rank 4 that is
				// 5.
				val = rank[(int)indices[j]] + (ties-1)/2.0;
				k=j;
				for(;k<j+ties; k++)	{rank[(int)indices[k]] = val;}
				// Advancing j by the run length starts the next run right after this one, so each
				// element is visited once and every run is averaged exactly once.
				j+=ties;
			}
		}
	}
}
