/*
 * Writes delimited text reports from lists of DistanceResult runs, and builds the same per-run
 * percentages in memory. Each writer uses a comma delimiter when the file name ends in .csv and a
 * tab otherwise, creates or truncates the file, and wraps any failure in a new Exception that adds
 * the file name to the original message. WriteMissedColumn lists flagged columns across runs that
 * score well enough. WriteOutput dumps one run's per-column detail and totals. WriteSummary writes
 * one row per run and can also fill a caller's list with interval rows. CreateSummaryPctgs repeats
 * WriteSummary's percentage arithmetic but returns parallel lists instead of writing a file.
 */
namespace Zalbetia
{
	
	using System;
	using System.IO;
	using System.Collections;
	using System.Text.RegularExpressions;
	using System.Windows.Forms;
	
	/// <summary>
	/// Summary description for DistanceReport.
	/// </summary>
	public class DistanceReport
	{
		public enum ChartViewType {Summary, MissedTraining, MissedTesting};

		public DistanceReport()
		{
		}
		/// <summary>
		/// Uses a default threshold of 0.5, so a run qualifies when its PercentCorrect is at least
		/// 0.5.
		/// </summary>
		public	static void	WriteMissedColumn(ArrayList distanceResults, String fileName, bool isTesting)
		{

			WriteMissedColumn(distanceResults, fileName, isTesting, 0.5);
		}

		/// <summary>
		/// Lists, for each qualifying run, which columns were flagged. A run qualifies when its
		/// Testing output (isTesting true) or Training output has a PercentCorrect of at least
		/// percentage. The threshold is a fraction, like PercentCorrect, which is multiplied by 100
		/// only when printed.
		/// </summary>
		public	static void	WriteMissedColumn(ArrayList distanceResults, String fileName, bool isTesting, double percentage)
		{
			try
			{
				FileStream		fileStr = null;
				StreamWriter	printStr = null;
				try
				{
					fileStr = new FileStream(fileName,FileMode.Create);
				}
				catch (Exception e)
				{
					throw new Exception(e.Message+"\n  Unable to open a stream to the file `"+fileName+"'!");
				}
				try
				{
					printStr = new StreamWriter(fileStr);
				}
				catch (Exception e)
				{
					fileStr.Close();
					throw new Exception(e.Message+"\n  Unable to open the file `"+fileName+"' for writing!");
				}

				string delim = "\t";
				if (fileName.EndsWith(".csv")) delim = ",";

				// First pass: keep the indices of qualifying runs and collect the union of their
				// flagged column names in first-seen order. The Contains check keeps each name
				// once, so each name gets exactly one output column.
				ArrayList correctResults = new ArrayList();
				ArrayList	colNames = new ArrayList();
				for (int r=0; r<distanceResults.Count; r++)
				{
					DistanceResult result = (DistanceResult)distanceResults[r];
					if (isTesting)
					{
						if (result.Testing.PercentCorrect >= percentage)
						{
							correctResults.Add(r);
							foreach (DistanceOutput.DistanceColumn col in result.Testing.Columns)
							{
								if (col.Flag && !colNames.Contains(col.Name))
									colNames.Add(col.Name);
							}
						}
					}
					else
					{
						if (result.Training.PercentCorrect >= percentage)
						{
							correctResults.Add(r);
							foreach (DistanceOutput.DistanceColumn col in result.Training.Columns)
							{
								if (col.Flag && !colNames.Contains(col.Name))
									colNames.Add(col.Name);
							}
						}
					}
				}

				// When no qualifying run has a flagged column, only a single message line is
				// written instead of the grid.
				if (colNames.Count > 0) 
				{
					// The header starts with "run" and the threshold as typed, e.g. "pct>0.5",
					// then has one heading per collected column name.
					printStr.Write("run"+delim+"pct>"+percentage.ToString());

					for (int n=0; n < colNames.Count; n++)
					{
						printStr.Write (delim + colNames[n]);
					}
					printStr.WriteLine();
					// Second pass over the qualifying runs only, in their original order. A run
					// scoring exactly 1.0 gets no row. Any other run gets its 1-based number and
					// its score times 100; for example index 2 at 0.75 writes "3" and "75". Under
					// each column it writes "*" if that run flagged the column and a blank
					// otherwise.
					foreach (int i in correctResults)
					{
						DistanceResult result = (DistanceResult)distanceResults[i];
						DistanceOutput output = (isTesting) ? result.Testing : result.Training;
						if (output.PercentCorrect != 1.0)
						{
							printStr.Write((i+1)+delim+(output.PercentCorrect*100));
							foreach (String colName in colNames)
							{
								DistanceOutput.DistanceColumn col = output.GetByColName(colName);
								if (!col.Flag) printStr.Write(delim+" ");
								else printStr.Write(delim+"*");
							}
							printStr.WriteLine();
						}
					}
				}
				else
				{
					printStr.WriteLine("There were no missed columns in runs scoring between 100 and {0} percent.",
						percentage*100);
				}
				// The writer is closed before the stream so that its buffered text is flushed into
				// the file first.
				printStr.Close();
				fileStr.Close();
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Failed to write file `"+fileName+"'!");
			}
		}

		/// <summary>
		/// Writes one run's Training output (doTraining true) or Testing output. The file gets a
		/// row per column, then a block of totals, then the run's filter criteria when they are
		/// present.
		/// </summary>
		public	static	void	WriteOutput(DistanceResult dr, bool doTraining, String fileName)
		{
			try
			{
				FileStream		fileStr = null;
				StreamWriter	printStr = null;
				try
				{
					fileStr = new FileStream(fileName,FileMode.Create);
				}
				catch (Exception e)
				{
					throw new Exception(e.Message+"\n  Unable to open a stream to the file `"+fileName+"'!");
				}
				try
				{
					printStr = new StreamWriter(fileStr);
				}
				catch (Exception e)
				{
					fileStr.Close();
					throw new Exception(e.Message+"\n  Unable to open the file `"+fileName+"' for writing!");
				}
				DistanceOutput output;
				if (doTraining) output = dr.Training;
				else output = dr.Testing;

				String delim = "\t";
				if (fileName.EndsWith(".csv")) delim = ",";
				// The ten headings match, in order, the ten fields written for each column below.
				// The Flag field shows "*" for a flagged column and is empty otherwise.
				printStr.WriteLine("Column Name"+delim+"Score"+delim+"Flag"+delim+"Group"+delim+"Calc Group"+
					delim+"Descriptor"+delim+"Mean1"+delim+"Dist1"+delim+"Dist2"+delim+"Mean2");

				foreach (DistanceOutput.DistanceColumn col in output.Columns)
				{
					printStr.WriteLine(col.Name + delim +
						col.ModDataSum + delim +
						((col.Flag) ? "*" : "") + delim +
						col.RealGroup + delim +
						col.AssignedGroup + delim +
						col.Descriptor + delim +
						col.ModMean1 + delim +
						col.Dist1 + delim +
						col.Dist2 + delim +
						col.ModMean2);
				}
				printStr.WriteLine();
				printStr.Write("Num Winners" + delim +
					"Num Columns" + delim +
					"Num Missing" + delim +
					"Num Incorrect" + delim +
					"Mean1" + delim +
					"Mean2" + delim +
					"StdDev1" + delim +
					"StdDev2");
				// A PValue of -1 is treated as having no p-value, so both the heading and the
				// value are left out. The two checks must stay in step so that the heading row and
				// the value row keep the same number of fields.
				if(output.PValue != -1) printStr.Write(delim + "pValue");
				printStr.WriteLine();
				// The "Num Incorrect" heading is filled from NumFlagged, and NumWinners comes from
				// the run itself rather than from the chosen output.
				printStr.Write(	dr.NumWinners + delim +
					output.NumColumns + delim +
					output.NumMissing + delim +
					output.NumFlagged + delim +
					output.Mean1 + delim +
					output.Mean2 + delim +
					output.StdDev1 + delim +
					output.StdDev2);
				if(output.PValue != -1) printStr.Write(delim + output.PValue);
				printStr.WriteLine();
				printStr.WriteLine();
				// The criteria block is written only when both FilteredScores and its CritSet
				// exist. It has one "Name Operator Value" line per criterion, then the Pass text,
				// then the Function text.
				if (dr.FilteredScores != null && dr.FilteredScores.CritSet != null) 
				{
					printStr.WriteLine("Criteria");
					foreach (Criteria curCrit in dr.FilteredScores.CritSet.Criterias)
						printStr.WriteLine(curCrit.Name + " " +
							curCrit.Operator + " " +
							curCrit.Value);
					printStr.WriteLine (dr.FilteredScores.CritSet.Pass);
					printStr.WriteLine (dr.FilteredScores.Function);
				}
				printStr.Close();
				fileStr.Close();
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Failed to write  the file `"+fileName+"'!");
			}
		}

		/// <summary>
		/// Writes no criteria columns and fills no table rows.
		/// </summary>
		public	static	void	WriteSummary(ArrayList drs, String fileName)
		{
			WriteSummary(drs,fileName,false,null);
		}

		/// <summary>
		/// Fills no table rows.
		/// </summary>
		public	static	void	WriteSummary(ArrayList drs, String fileName, bool writeCriteria)
		{
			WriteSummary(drs,fileName,writeCriteria,null);
		}

		/// <summary>
		/// Writes one row per run, with the miss count, the column count and the rounded fraction
		/// correct for group 1, for group 2 and in total. These come from Training and, when the
		/// first run has Testing, also from Testing. If tableData is given, it receives one
		/// tab-separated string per run, in run order. An empty drs fails at drs[0] after the file
		/// has already been created.
		/// </summary>
		public	static	void	WriteSummary(ArrayList drs, String fileName, bool writeCriteria, ArrayList tableData)
		{   
			// The list is cleared first, so it holds only the rows from this call.
			if (tableData != null) 
			{
				tableData.Clear ();
			}
			// Closed in the finally below, on failure as well.
			FileStream		fileStr = null;
			try
			{
				StreamWriter	printStr = null;
				try
				{
					fileStr = new FileStream(fileName, FileMode.Create);
				}
				catch (Exception e)
				{
					throw new Exception (e.Message + "\n  Unable to open a stream to the file `" + fileName + "'!");
				}
				try
				{
					printStr = new StreamWriter (fileStr);
				}
				catch (Exception e)
				{
					fileStr.Close();
					throw new Exception (e.Message + "\n  Unable to open the file `" + fileName + "' for writing!");
				}
				String delim = "\t";
				if (fileName.EndsWith(".csv")) delim = ",";

				int	numColumns, numMissing, numErrors, numColumnsBlind;
				double pTrain, pTest, pBlind;

				// Write the header
				printStr.Write("rID"+delim+"Num Win"+delim+
					"Miss Grp1"+delim+"Num Grp1"+delim+"% Grp1"+delim+
					"Miss Grp2"+delim+"Num Grp2"+delim+"% Grp2"+delim+
					"Miss Total"+delim+"Num Total"+delim+"% Train"+delim+
					"pValue");
				// Only the first run decides whether the blind (testing) headings are written.
				if (((DistanceResult)drs[0]).Testing!=null)
				   printStr.Write(delim+"Miss Blind Grp1"+delim+"Num Blind Grp1"+delim+"% Blind Grp1"+delim+
							"Miss Blind Grp2"+delim+"Num Blind Grp2"+delim+"% Blind Grp2"+delim+
							"Miss Total"+delim+"Num Total"+delim+"% Blind"+delim+
							"pValue");
				// The criteria headings come from the first run's criteria set: each criterion's
				// name and operator, followed by the first two space-separated words of Pass. The
				// rows later supply the values and the third word.
				if (writeCriteria)
				{
					printStr.Write (delim);
					ArrayList crits = ((DistanceResult)drs[0]).FilteredScores.CritSet.Criterias;
					foreach (Criteria c in crits)
						printStr.Write(c.Name+" "+c.Operator+delim);
					String[] passStr = ((DistanceResult)drs[0]).FilteredScores.CritSet.Pass.Split(' ');
					printStr.Write(passStr[0]+" "+passStr[1]+delim);
				}
				printStr.WriteLine();

				String tableRow;
				// j runs from 1 to Count and is written as the rID, so the first run is 1.
				for (int j=1; j<=drs.Count; j++)
				{
					DistanceResult result = (DistanceResult)drs[j-1];
					DistanceOutput trainOutput = result.Training;
					DistanceOutput testOutput = result.Testing;
					// Columns marked missing are removed from both the counts and the errors.
					// Example: 20 group 1 columns with 3 missing and 5 flagged give numColumns 17
					// and numMissing 2, so pTrain = round(1 - 2/17, 4) = 0.8824. Despite the
					// names, pTrain here is group 1, pTest is group 2 and pBlind is the total.
					numColumns = trainOutput.NumColumns1-trainOutput.NumMissing1;
					numMissing = trainOutput.NumFlagged1-trainOutput.NumMissing1;
					numColumnsBlind = trainOutput.NumColumns2-trainOutput.NumMissing2;
					numErrors = trainOutput.NumFlagged2-trainOutput.NumMissing2;
					int totalColumns = trainOutput.NumColumns-trainOutput.NumMissing;
					int totalErrors = trainOutput.NumFlagged-trainOutput.NumMissing;
					pTrain = Math.Round(1-((double)numMissing/((double)numColumns)), 4);
					pTest = Math.Round(1-((double)numErrors/((double)numColumnsBlind)), 4);
					pBlind = Math.Round(1-((double)totalErrors/((double)totalColumns)), 4);
					// A group with no usable columns divides by zero. This gives NaN for 0/0, or
					// an infinite value otherwise, and either case is written as 0.
					if (Double.IsNaN(pTrain) || Double.IsInfinity(pTrain)) pTrain = 0;
					if (Double.IsNaN(pTest) || Double.IsInfinity(pTest)) pTest = 0;
					if (Double.IsNaN(pBlind) || Double.IsInfinity(pBlind)) pBlind = 0;
					printStr.Write(j.ToString () + delim + 
						result.NumWinners.ToString () + delim + 
						numMissing.ToString () +delim + 
						numColumns.ToString () + delim +
						pTrain.ToString () + delim + 
						numErrors.ToString () +delim + 
						numColumnsBlind.ToString () + delim +
						pTest.ToString () + delim + 
						totalErrors.ToString () +delim + 
						totalColumns.ToString () + delim +
						pBlind.ToString () + delim + 
						trainOutput.PValue.ToString ());
					tableRow = null;
					if (tableData != null) 
					{
						double totalLBnd, totalUBnd; //bounds for the total
						double grp1LBnd, grp1UBnd; //bounds for group 1
						double grp2LBnd, grp2UBnd; //bounds for group 2
						// These are 95% normal-approximation intervals, p ± 1.96·sqrt(p(1-p)/n),
						// rounded to two places and scaled to percent. Example: p 0.8824 with n 17
						// gives a margin of about 0.1531, so the bounds are 73 and 104.
						totalLBnd = 100*Math.Round(pBlind-1.96*Math.Sqrt(pBlind*(1-pBlind)/totalColumns), 2);
						totalUBnd = 100*Math.Round(pBlind+1.96*Math.Sqrt(pBlind*(1-pBlind)/totalColumns), 2);
						grp1LBnd = 100*Math.Round(pTrain-1.96*Math.Sqrt(pTrain*(1-pTrain)/numColumns), 2);
						grp1UBnd = 100*Math.Round(pTrain+1.96*Math.Sqrt(pTrain*(1-pTrain)/numColumns), 2);
						grp2LBnd = 100*Math.Round(pTest-1.96*Math.Sqrt(pTest*(1-pTest)/numColumnsBlind), 2);
						grp2UBnd = 100*Math.Round(pTest+1.96*Math.Sqrt(pTest*(1-pTest)/numColumnsBlind), 2);
						// Each bound is clamped to 0 to 100, so the upper bound of 104 in the
						// example becomes 100.
						if (totalLBnd>100) totalLBnd = 100;
						if (totalLBnd<0) totalLBnd = 0;
						if (totalUBnd>100) totalUBnd = 100;
						if (totalUBnd<0) totalUBnd = 0;
						if (grp1LBnd>100) grp1LBnd = 100;
						if (grp1LBnd<0) grp1LBnd = 0;
						if (grp1UBnd>100) grp1UBnd = 100;
						if (grp1UBnd<0) grp1UBnd = 0;
						if (grp2LBnd>100) grp2LBnd = 100;
						if (grp2LBnd<0) grp2LBnd = 0;
						if (grp2UBnd>100) grp2UBnd = 100;
						if (grp2UBnd<0) grp2UBnd = 0;
						// The row holds, for the total and then for groups 1 and 2: the fraction,
						// its "(lower, upper)" bounds in percent and its column count. NumWinners
						// and the p-value follow. The fractions stay unscaled, for example 0.8824,
						// while the bounds are percentages.
						tableRow = pBlind.ToString() + "\t(" + totalLBnd.ToString() + ", " + totalUBnd.ToString() + ")\t" +
							totalColumns.ToString() + "\t" + pTrain.ToString() + "\t(" + grp1LBnd.ToString() + ", " + grp1UBnd.ToString() + 
							")\t" + numColumns.ToString() + "\t" + pTest.ToString() + "\t(" + grp2LBnd.ToString() + ", " + 
							grp2UBnd.ToString() + ")\t" + numColumnsBlind.ToString() + "\t" + result.NumWinners.ToString() + 
							"\t" + trainOutput.PValue.ToString();
					}
					if (testOutput!=null)
					{
						// Output data for the testing set as well
						numColumns = testOutput.NumColumns1-testOutput.NumMissing1;
						// In the testing block the flagged counts are used directly as error
						// counts, while missing columns are still removed from the column counts.
						numMissing = testOutput.NumFlagged1;
						numColumnsBlind = testOutput.NumColumns2-testOutput.NumMissing2;
						numErrors = testOutput.NumFlagged2;
						totalColumns = testOutput.NumColumns-testOutput.NumMissing;
						totalErrors = testOutput.NumFlagged;
						pTrain = Math.Round(1-((double)numMissing/((double)numColumns)), 4);
						pTest = Math.Round(1-((double)numErrors/((double)numColumnsBlind)), 4);
						pBlind = Math.Round(1-((double)totalErrors/((double)totalColumns)), 4);
						if (Double.IsNaN(pTrain) || Double.IsInfinity(pTrain)) pTrain = 0;						
						if (Double.IsNaN(pTest) || Double.IsInfinity(pTest)) pTest = 0;						
						if (Double.IsNaN(pBlind) || Double.IsInfinity(pBlind)) pBlind = 0;						
						printStr.Write(delim+ numMissing.ToString () +delim + 
							numColumns.ToString () + delim +
							pTrain.ToString () + delim + 
							numErrors.ToString () +delim + 
							numColumnsBlind.ToString () + delim +
							pTest.ToString () + delim + 
							totalErrors.ToString () +delim + 
							totalColumns.ToString () + delim +
							pBlind.ToString () + delim + 
							testOutput.PValue.ToString ());
						if (tableData != null) 
						{
							double totalLBnd, totalUBnd; //bounds for the total
							double grp1LBnd, grp1UBnd; //bounds for group 1
							double grp2LBnd, grp2UBnd; //bounds for group 2
							totalLBnd = 100*Math.Round(pBlind-1.96*Math.Sqrt(pBlind*(1-pBlind)/totalColumns), 2);
							totalUBnd = 100*Math.Round(pBlind+1.96*Math.Sqrt(pBlind*(1-pBlind)/totalColumns), 2);
							grp1LBnd = 100*Math.Round(pTrain-1.96*Math.Sqrt(pTrain*(1-pTrain)/numColumns), 2);
							grp1UBnd = 100*Math.Round(pTrain+1.96*Math.Sqrt(pTrain*(1-pTrain)/numColumns), 2);
							grp2LBnd = 100*Math.Round(pTest-1.96*Math.Sqrt(pTest*(1-pTest)/numColumnsBlind), 2);
							grp2UBnd = 100*Math.Round(pTest+1.96*Math.Sqrt(pTest*(1-pTest)/numColumnsBlind), 2);
							if (totalLBnd>100) totalLBnd = 100;
							if (totalLBnd<0) totalLBnd = 0;
							if (totalUBnd>100) totalUBnd = 100;
							if (totalUBnd<0) totalUBnd = 0;
							if (grp1LBnd>100) grp1LBnd = 100;
							if (grp1LBnd<0) grp1LBnd = 0;
							if (grp1UBnd>100) grp1UBnd = 100;
							if (grp1UBnd<0) grp1UBnd = 0;
							if (grp2LBnd>100) grp2LBnd = 100;
							if (grp2LBnd<0) grp2LBnd = 0;
							if (grp2UBnd>100) grp2UBnd = 100;
							if (grp2UBnd<0) grp2UBnd = 0;

							// The testing fields are appended to the same tableRow with a tab, so
							// a run with Testing yields one longer row rather than two rows.
							tableRow += "\t" + pBlind.ToString() + "\t(" + totalLBnd.ToString() + ", " + totalUBnd.ToString() + 
								")\t" + totalColumns.ToString() + "\t" + pTrain.ToString() + "\t(" + grp1LBnd.ToString() + ", " + 
								grp1UBnd.ToString() + ")\t" + numColumns.ToString() + "\t" + pTest.ToString() + "\t(" + grp2LBnd.ToString() + 
								", " + grp2UBnd.ToString() + ")\t" + numColumnsBlind.ToString() + "\t" + result.NumWinners.ToString() + 
								"\t" + testOutput.PValue.ToString();
						}
					}
					// Each row writes the values of its own run's criteria, which line up with the
					// criterion headings, and then the third space-separated word of Pass parsed
					// as an integer. For example, a Pass of "A B 3" gives the heading "A B" and
					// the value 3. A Pass with fewer than three words, or a third word that is not
					// an integer, throws, and the catch below rewraps it.
					if (writeCriteria)
					{
						// Write out the criteria
						printStr.Write (delim);
						ArrayList crits = result.FilteredScores.CritSet.Criterias;
						foreach (Criteria c in crits)
							printStr.Write (c.Value + delim);
						String[] passStr = result.FilteredScores.CritSet.Pass.Split(' ');
						printStr.Write (int.Parse(passStr[2]));
					}
					printStr.WriteLine();
					if (tableData != null) 
					{
						tableData.Add(tableRow);
					}
				}
				printStr.Close();
				fileStr.Close();
			}
			catch(Exception e)
			{
				// The new message carries the original stack trace as text, because rethrowing a
				// new Exception starts a fresh trace.
				throw new Exception(e.Message+e.StackTrace+"\n  Failed to write the file `"+fileName+"'!");
			}
			finally
			{
				// Runs on success as well, after the stream has already been closed above.
				if (fileStr != null)
				{
					fileStr.Close();
				}
			}
		}

		/// <summary>
		/// Returns the same per-run figures as WriteSummary, in parallel lists inside a
		/// SummaryPercentages. Each list holds the group 1 fraction, group 2 fraction, total
		/// fraction, group miss counts, means or standard deviations. The testing lists are filled
		/// from each run's Testing output.
		/// </summary>
		public static SummaryPercentages CreateSummaryPctgs (ArrayList drs)
		{
			SummaryPercentages sumPctgs = new SummaryPercentages ();
			sumPctgs.Grp1PctsTrain = new ArrayList ();
			sumPctgs.Grp2PctsTrain = new ArrayList ();
			sumPctgs.TrainPcts = new ArrayList ();
			sumPctgs.Grp1Train = new ArrayList ();
			sumPctgs.Grp2Train = new ArrayList ();
			sumPctgs.Grp1Means = new ArrayList ();
			sumPctgs.Grp2Means = new ArrayList ();
			sumPctgs.Grp1StdDevs = new ArrayList ();
			sumPctgs.Grp2StdDevs = new ArrayList ();
			// Each list is seeded with 0 at index 0, so the entry for run j (1-based, as in
			// WriteSummary's rID) sits at index j.
			sumPctgs.Grp1PctsTrain.Add (0);
			sumPctgs.Grp2PctsTrain.Add (0);
			sumPctgs.TrainPcts.Add (0);
			sumPctgs.Grp1Train.Add (0);
			sumPctgs.Grp2Train.Add (0);
			sumPctgs.Grp1Means.Add (0);
			sumPctgs.Grp2Means.Add (0);
			sumPctgs.Grp1StdDevs.Add (0);
			sumPctgs.Grp2StdDevs.Add (0);
			// The first run decides whether the testing lists are created; otherwise they are left
			// null.
			if (((DistanceResult)drs[0]).Testing!=null)
			{
				sumPctgs.Grp1PctsTest = new ArrayList ();
				sumPctgs.Grp2PctsTest = new ArrayList ();
				sumPctgs.TestPcts = new ArrayList ();
				sumPctgs.Grp1Test = new ArrayList ();
				sumPctgs.Grp2Test = new ArrayList ();
				sumPctgs.Grp1MeansTest = new ArrayList ();
				sumPctgs.Grp2MeansTest = new ArrayList ();
				sumPctgs.Grp1StdDevsTest = new ArrayList ();
				sumPctgs.Grp2StdDevsTest = new ArrayList ();
				sumPctgs.Grp1PctsTest.Add (0);
				sumPctgs.Grp2PctsTest.Add (0);
				sumPctgs.TestPcts.Add (0);
				sumPctgs.Grp1Test.Add (0);
				sumPctgs.Grp2Test.Add (0);
				sumPctgs.Grp1MeansTest.Add (0);
				sumPctgs.Grp2MeansTest.Add (0);
				sumPctgs.Grp1StdDevsTest.Add (0);
				sumPctgs.Grp2StdDevsTest.Add (0);
			}
			else
			{
				sumPctgs.Grp1PctsTest = null;
				sumPctgs.Grp2PctsTest = null;
				sumPctgs.TestPcts = null;
				sumPctgs.Grp1Test = null;
				sumPctgs.Grp2Test = null;
				sumPctgs.Grp1MeansTest = null;
				sumPctgs.Grp2MeansTest = null;
				sumPctgs.Grp1StdDevsTest = null;
				sumPctgs.Grp2StdDevsTest = null;
			}
			int	numColumns, numMissing, numErrors, numColumnsBlind;
			double pTrain, pTest, pBlind;
			for (int j=1; j<=drs.Count; j++)
			{
				DistanceResult result = (DistanceResult)drs[j-1];
				DistanceOutput trainOutput = result.Training;
				DistanceOutput testOutput = result.Testing;
				numColumns = trainOutput.NumColumns1-trainOutput.NumMissing1;
				numMissing = trainOutput.NumFlagged1-trainOutput.NumMissing1;
				numColumnsBlind = trainOutput.NumColumns2-trainOutput.NumMissing2;
				numErrors = trainOutput.NumFlagged2-trainOutput.NumMissing2;
				int totalColumns = trainOutput.NumColumns-trainOutput.NumMissing;
				int totalErrors = trainOutput.NumFlagged-trainOutput.NumMissing;
				pTrain = Math.Round(1-((double)numMissing/((double)numColumns)), 4);
				pTest = Math.Round(1-((double)numErrors/((double)numColumnsBlind)), 4);
				pBlind = Math.Round(1-((double)totalErrors/((double)totalColumns)), 4);
				if (Double.IsNaN(pTrain) || Double.IsInfinity(pTrain)) pTrain = 0;
				if (Double.IsNaN(pTest) || Double.IsInfinity(pTest)) pTest = 0;
				if (Double.IsNaN(pBlind) || Double.IsInfinity(pBlind)) pBlind = 0;
				// Grp1PctsTrain and Grp2PctsTrain get the group fractions and TrainPcts the total
				// fraction. Grp1Train and Grp2Train get the group miss counts, not fractions.
				sumPctgs.Grp1PctsTrain.Add (pTrain);
				sumPctgs.Grp2PctsTrain.Add (pTest);
				sumPctgs.TrainPcts.Add (pBlind);
				sumPctgs.Grp1Train.Add (numMissing);
				sumPctgs.Grp2Train.Add (numErrors);
				sumPctgs.Grp1Means.Add (trainOutput.Mean1);
				sumPctgs.Grp2Means.Add (trainOutput.Mean2);
				sumPctgs.Grp1StdDevs.Add (trainOutput.StdDev1);
				sumPctgs.Grp2StdDevs.Add (trainOutput.StdDev2);


				if (testOutput!=null)
				{
					// Output data for the testing set as well
					numColumns = testOutput.NumColumns1-testOutput.NumMissing1;
					// As in WriteSummary, the testing flagged counts are taken without removing
					// missing columns.
					numMissing = testOutput.NumFlagged1;
					numColumnsBlind = testOutput.NumColumns2-testOutput.NumMissing2;
					numErrors = testOutput.NumFlagged2;
					totalColumns = testOutput.NumColumns-testOutput.NumMissing;
					totalErrors = testOutput.NumFlagged;
					pTrain = Math.Round(1-((double)numMissing/((double)numColumns)), 4);
					pTest = Math.Round(1-((double)numErrors/((double)numColumnsBlind)), 4);
					pBlind = Math.Round(1-((double)totalErrors/((double)totalColumns)), 4);
					if (Double.IsNaN(pTrain) || Double.IsInfinity(pTrain)) pTrain = 0;						
					if (Double.IsNaN(pTest) || Double.IsInfinity(pTest)) pTest = 0;						
					if (Double.IsNaN(pBlind) || Double.IsInfinity(pBlind)) pBlind = 0;
					sumPctgs.Grp1PctsTest.Add (pTrain);
					sumPctgs.Grp2PctsTest.Add (pTest);
					sumPctgs.TestPcts.Add (pBlind);
					sumPctgs.Grp1Test.Add (numMissing);
					sumPctgs.Grp2Test.Add (numErrors);
					sumPctgs.Grp1MeansTest.Add (testOutput.Mean1);
					sumPctgs.Grp2MeansTest.Add (testOutput.Mean2);
					sumPctgs.Grp1StdDevsTest.Add (testOutput.StdDev1);
					sumPctgs.Grp2StdDevsTest.Add (testOutput.StdDev2);
				}
			}
			return sumPctgs;
		}
	}
};
