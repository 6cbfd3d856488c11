using System;
using System.Collections;

namespace Zalbetia
{
	/// <summary>This is a helper library class for leave one out feature selection
	/// </summary>
	public class Distance
	{
		public Distance()
		{ }

		/// <summary>
		/// Performs distance routines pertinent to ClaCC.  Example usage
		/// can be seen in CompleteFeatureSelectionWithDistance.cs
		/// </summary>
		/// <param name="train">class prediction training data</param>
		/// <param name="trainGp">class prediction training data grouping</param>
		/// <param name="fs">filtered scores</param>
		/// <returns> The results of the routine</returns>
		public static DistanceResult DoDistance(DataSet train, DataGrouping trainGp, FilteredScore fs)
		{
			return DoDistance(train, trainGp, fs, null, null);
		}

		/// <summary>
		/// Performs distance routines pertinent to ClaCC.  Example usage
		/// can be seen in CompleteFeatureSelectionWithDistance.cs
		/// </summary>
		/// <param name="train">class prediction training data</param>
		/// <param name="trainGp">class prediction training data grouping</param>
		/// <param name="fs">filtered scores</param>
		/// <param name="pvalPermNum"> The number of  p-vlaue permutes.  The
        ///  Training data group numbers will be scrambled this many times.
		/// Note that a value of 5000 will take a while.</param>
		/// <returns> The results of the routine</returns>
		public static DistanceResult DoDistance(DataSet train, DataGrouping trainGp, FilteredScore fs, int pvalPermNum)
		{
			return DoDistance(train, trainGp, fs, null, null, pvalPermNum);
		}

		/// <summary>
		/// Performs distance routines pertinent to ClaCC.  Example usage
		/// can be seen in CompleteFeatureSelectionWithDistance.cs
		/// </summary>
		/// <param name="train">class prediction training data</param>
		/// <param name="trainGp">class prediction training data grouping</param>
		/// <param name="fs">filtered scores</param>
		/// <param name="test">class prediction test data (optional)</param>
		/// <param name="testGp">class prediction test data grouping (optional)</param>
		/// <returns> The results of the routine</returns>
		public static DistanceResult DoDistance(DataSet train, DataGrouping trainGp, FilteredScore fs, DataSet test, DataGrouping testGp)
		{
			return DoDistance(train, trainGp, fs, test, testGp, 0);
		}

		/// <summary>
		/// Performs distance routines pertinent to ClaCC.  Example usage
		/// can be seen in CompleteFeatureSelectionWithDistance.cs
		/// </summary>
		/// <param name="train">class prediction training data</param>
		/// <param name="trainGp">class prediction training data grouping</param>
		/// <param name="fs">filtered scores</param>
		/// <param name="test">class prediction test data (optional)</param>
		/// <param name="testGp">class prediction test data grouping (optional)</param>
		/// <param name="pvalPermNum"> The number of  p-vlaue permutes.  The
        ///  Training data group numbers will be scrambled this many times.
		/// Note that a value of 5000 will take a while.</param>
		/// <returns> The results of the routine</returns>
		public static DistanceResult DoDistance(DataSet train, DataGrouping trainGp, FilteredScore fs, DataSet test, DataGrouping testGp, int pvalPermNum)
		{
			// The steps are: validate, build the train output, classify leave-one-out, optionally
			// add a permutation p-value, then classify the test data against the frozen training
			// means.
			DistanceResult results = new DistanceResult();
			results.FilteredScores = fs;
			results.NumWinners = fs.NumRows;

            // This freezes the training; if there is a test it
            // will use the tranining values.
			validateTrain(train, trainGp, fs);

			// buildOutput multiplies the given DataSet by each row's userValue in place, so the
			// caller's train data is changed after this call.
			DistanceOutput trainOutput = buildOutput(train, trainGp, fs);
            
			// Classification has to follow buildOutput, because it needs the class means and
			// per-column sums computed there.
			fillTrainOutput(trainOutput);

            if (pvalPermNum > 0) // generate p value if desired
            {
                trainOutput.PValue = generatePvalue(trainOutput, pvalPermNum, false);
            }

            results.Training = trainOutput;

			// test data is optional
			if(test == null || testGp == null)
			{
				// just train, no need to go on to test
				return results;
			}

			validateTest(test, testGp, fs);

			DistanceOutput testOutput = buildOutput(test, testGp, fs);

			// to be consistant, I will always make sure the test set uses the same mean as the
			// train
			testOutput.Mean1 = trainOutput.Mean1;
			testOutput.Mean2 = trainOutput.Mean2;

			fillTestOutput(testOutput);

            if (pvalPermNum > 0) // generate p value if desired
            {
                testOutput.PValue = generatePvalue(testOutput, pvalPermNum, true);
            }

            results.Testing = testOutput;

			return results;
		}


		protected static void fillTrainOutput(DistanceOutput trainOutput)
		{
			
			foreach(DistanceOutput.DistanceColumn dc in trainOutput.Columns)
			{
				// A column with no usable values is counted as misclassified and given group 0,
				// which matches neither real group.
				if(double.IsNaN(dc.ModDataSum))
				{
					dc.ModMean1 = double.NaN;
					dc.ModMean2 = double.NaN;

					if(dc.RealGroup == 1)
					{
						trainOutput.NumFlagged1++;
					}
					else if(dc.RealGroup == 2)
					{
						trainOutput.NumFlagged2++;
					}
					dc.AssignedGroup = 0;
				}
				else if(dc.RealGroup == 1)
				{
					double numCols = trainOutput.NumColumns1 - trainOutput.NumMissing1;
					// This is the leave-one-out mean of the column's own class. Example: 4 usable
					// columns with mean 10 give a total of 40; removing a column whose sum is 16
					// gives (40-16)/3 = 8. It needs at least 2 usable columns, which validateTrain
					// requires.
					dc.ModMean1 = (trainOutput.Mean1*numCols - dc.ModDataSum)/(numCols - 1);
					dc.ModMean2 = trainOutput.Mean2;

					// A tie goes to the other class, so an equal distance counts as misclassified.
					if(dc.Dist1 >= dc.Dist2)
					{
						dc.AssignedGroup = 2;
						trainOutput.NumFlagged1++;
					}
					else
					{
						dc.AssignedGroup = 1;
					}
				}
				else 
				{
					double numCols = trainOutput.NumColumns2 - trainOutput.NumMissing2;
					dc.ModMean2 = (trainOutput.Mean2*numCols - dc.ModDataSum)/(numCols - 1);
					dc.ModMean1 = trainOutput.Mean1;

					if(dc.Dist2 >= dc.Dist1)
					{
						dc.AssignedGroup = 1;
						trainOutput.NumFlagged2++;
					}
					else
					{	
						dc.AssignedGroup = 2;
					}
				}
			}
		}

		protected static void fillTestOutput(DistanceOutput testOutput)
		{			
			foreach(DistanceOutput.DistanceColumn dc in testOutput.Columns)
			{
				dc.ModMean1 = testOutput.Mean1;
				dc.ModMean2 = testOutput.Mean2;

				// Unlike training, a tie here gets group 3 and counts as wrong whatever the real
				// group is.
				if(dc.Dist1 < dc.Dist2)
				{
					dc.AssignedGroup = 1;
					if(dc.RealGroup == 2)
					{
						testOutput.NumFlagged2++;
					}
				}
				else if(dc.Dist1 > dc.Dist2)
				{
					dc.AssignedGroup = 2;
					if(dc.RealGroup == 1)
					{
						testOutput.NumFlagged1++;
					}
				}
				else // they are equal
				{
					dc.AssignedGroup = 3;
					if(dc.RealGroup == 1)
					{
						testOutput.NumFlagged1++;
					}
					if(dc.RealGroup == 2)
					{
						testOutput.NumFlagged2++;
					}
				}
			}
		}
            
        /// <summary>
        /// Generate P value vie permutation test
        /// We need to save the orginal ModDataSum values which are
        /// sort of a combined intensity value for each column by user
        /// value.
        /// This value is permuted by randomly exchanging values between
        /// colums for the given iterations.
        /// ModDataSum is not recalculated as it is not required.
        /// Then the results are reapplied to a new DistanceOutputput object and
        /// the results tested. p(lowerDistance | random). If
        /// results are less than our original output, we add one to 
        /// our counter.
        /// Finally we calculate percent less extreme by ( # less | rand /total permutes).
        /// </summary>
        /// <param name="output">Output collection of train and test sets.</param>
        /// <param name="permNum">Number of permutations to run</param>
        /// <param name="isTest">Test data: each permutation is classified against the training
        /// means that the output's own count used.</param>
        /// <returns>P value of permutation test</returns>
        protected static double generatePvalue(DistanceOutput output, int permNum, bool isTest)
        {
            // Random is seeded from the clock on each call, so repeated runs give slightly
            // different p-values.
            Random r = new Random();
            // The permutations work on a copy so the reported output keeps its own sums and
            // counts.
            DistanceOutput clone = new DistanceOutput(output); // copy it

            int p = 0; // number of orginal output from permutation.
            for (int i = 0; i < permNum; i++)
            {
                // clearn values and reclaculate
                clone.NumColumns1 = 0;
		        clone.NumColumns2 = 0;
		        clone.NumMissing1 = 0;
		        clone.NumMissing2 = 0;
		        clone.Mean1 = 0;
		        clone.Mean2 = 0;
		        clone.NumFlagged1 = 0;
		        clone.NumFlagged2 = 0;

                // randomize.. just index was used so we don't jumble more or less than
                // we were orginally given by the user.
                int randCnt = 1;
                // Swapping ModDataSum between columns while RealGroup stays fixed shuffles the
                // class labels. The clone is never reset, so the swaps build up across iterations.
                foreach (DistanceOutput.DistanceColumn dc in clone.Columns)
                {
                    if (randCnt < clone.Columns.Count)
                    {
                        // Swaps with this column or any later one, so every order is as likely.
                        int index = r.Next(randCnt++ - 1, clone.Columns.Count);
                        DistanceOutput.DistanceColumn rand = (DistanceOutput.DistanceColumn)clone.Columns[index];
                        double temp = dc.ModDataSum;
                        dc.ModDataSum = rand.ModDataSum;
                        rand.ModDataSum = temp;
                    }
                    if (dc.RealGroup == 1)
                    {
                        clone.NumColumns1++;
                        if (double.IsNaN(dc.ModDataSum))
                        {
                            clone.NumMissing1++;
                        }
                        else
                        {
                            clone.Mean1 += dc.ModDataSum;
                        }
                    }
                    else
                    {
                        clone.NumColumns2++;
                        if (double.IsNaN(dc.ModDataSum))
                        {
                            clone.NumMissing2++;
                        }
                        else
                        {
                            clone.Mean2 += dc.ModDataSum;
                        }
                    }
                    // end if use for random value
                }// end foreach 

                // recalculate means
                clone.Mean1 = clone.Mean1 / (clone.NumColumns1 - clone.NumMissing1);
		        clone.Mean2 = clone.Mean2 / (clone.NumColumns2 - clone.NumMissing2);

                if (isTest)
                {
                    clone.Mean1 = output.Mean1;
                    clone.Mean2 = output.Mean2;
                    fillTestOutput(clone);
                }
                else
                {
                    fillTrainOutput(clone);
                }

                // Only strictly fewer misclassifications than the real labels count. Example: 12
                // such permutations out of 1000 give 0.012.
                if (clone.NumFlagged < output.NumFlagged)
                    p++;
            } // forloop randoms

            return ((double)p / (double)permNum);
        } // generate p value

		/// <summary>
		/// Using this method, the average might be pre-determined and new data sets can be
		/// tested without updating the mean (this method does not update the mean).
		/// </summary>
		/// <param name="mean1">Mean of set 1</param>
		/// <param name="mean2">Mean of set 2</param>
		/// <param name="fs">Filtered Scores of some patients</param>
		/// <param name="test">Data</param>
		/// <param name="testGp">Grouping</param>
		/// <returns>results of distance call.</returns>
		public static DistanceResult DoDistance(double mean1, double mean2, FilteredScore fs,
			DataSet test, DataGrouping testGp)
		{
			validateTest(test, testGp, fs);

			DistanceResult results = new DistanceResult();
			results.FilteredScores = fs;
			results.NumWinners = fs.NumRows;

			DistanceOutput testOutput = buildOutput(test, testGp, fs);
			testOutput.Mean1 = mean1;
			testOutput.Mean2 = mean2;

			// This repeats fillTestOutput using the given means instead of training means.
			foreach(DistanceOutput.DistanceColumn dc in testOutput.Columns)
			{
				dc.ModMean1 = testOutput.Mean1;
				dc.ModMean2 = testOutput.Mean2;

				if(dc.Dist1 < dc.Dist2)
				{
					dc.AssignedGroup = 1;
					if(dc.RealGroup == 2)
					{
						testOutput.NumFlagged2++;
					}
				}
				else if(dc.Dist1 > dc.Dist2)
				{
					dc.AssignedGroup = 2;
					if(dc.RealGroup == 1)
					{
						testOutput.NumFlagged1++;
					}
				}
				else // they are equal
				{
					dc.AssignedGroup = 3;
					if(dc.RealGroup == 1)
					{
						testOutput.NumFlagged1++;
					}
					if(dc.RealGroup == 2)
					{
						testOutput.NumFlagged2++;
					}
				}
			}

			results.Testing = testOutput;
			return results;
		}

		/// <summary>
		/// Validate training data and groups
		/// </summary>
		/// <param name="train">training data</param>
		/// <param name="trainGp">DataGrouping</param>
		/// <param name="fs">FilteredScore</param>
		protected static void validateTrain(DataSet train, DataGrouping trainGp, FilteredScore fs)
		{
			// first check grouping
			ArrayList groups = trainGp.GetUniqueGroups();
			// Group 0 marks excluded columns. Besides it, groups 1 and 2 each need at least 2
			// columns, otherwise the leave-one-out mean divides by zero.
			if(groups.Count < 2 || groups.Count > 3)
				throw new Exception("There can not be " + groups.Count + " used in distance!");

			foreach(int i in groups)
			{
				if(i != 0 && i != 1 && i != 2)
				{
					throw new Exception("Grouping " + i + " should not be used in distance!");
				}
			}

			ArrayList rowInfo = trainGp.GetColumnsForGroup(1);
			ArrayList colInfo = trainGp.GetColumnsForGroup(2);

			if(rowInfo.Count < 2 || colInfo.Count < 2)
				throw new Exception("Not enough grouping information! Group 1 or group 2 has too few groups.");

			foreach(string group in rowInfo)
			{
				try
				{
					train.GetColIndexFromName(group);
				}
				catch(Exception e)
				{
					throw new Exception("\nGrouping references a column name (" + group + ") that does not exist!" + e.Message);
				}
			}
			foreach(string group in colInfo)
			{
				try
				{
					train.GetColIndexFromName(group);
				}
				catch(Exception e)
				{
					throw new Exception("\nGrouping references a column name (" + group + ") that does not exist!" + e.Message);
				}
			}

			// Check set of rows and columns.
			if(fs.NumRows != train.NumRows)
				throw new Exception("Distance Error: FilteredScores has " + fs.NumRows + " rows, and the Training data has " + train.NumRows + " rows.");

				// The filtered scores must name exactly the training rows, both in count and in
				// ids.
				for(int i=0; i<fs.NumRows; i++)
				{
					try
					{
						train.GetRowIndexFromId(fs.GetRowId(i));
					}
					catch
					{
                        
                        throw new Exception("\nRow id (" + fs.GetRowId(i) + ") does not exist in both FilteredScores and traning DataSet!");
					}

				}
        }


		/// <summary>
		/// Validate test data and groups
		/// </summary>
		/// <param name="test">DataSet</param>
		/// <param name="testGp">DataGrouping</param>
		/// <param name="fs">FilteredScore</param>
		protected static void validateTest(DataSet test, DataGrouping testGp, FilteredScore fs)
		{
			// first check grouping
			ArrayList groups = testGp.GetUniqueGroups();
			// Test data may hold a single class, so only one of groups 1 and 2 is required.
			if(groups.Count < 1 || groups.Count > 3)
				throw new Exception("There can not be " + groups.Count + " used in distance!");

			foreach(int i in groups)
			{
				if(i != 0 && i != 1 && i != 2)
				{
					throw new Exception("Grouping " + i + " should not be used in distance!");
				}
			}
			ArrayList rowInfo = null;
			// A missing group is treated as empty instead of an error.
			try
			{
				rowInfo = testGp.GetColumnsForGroup(1);
			}
			catch
			{
				rowInfo = new ArrayList();
			}

			ArrayList colInfo = null;
			try
			{
				colInfo = testGp.GetColumnsForGroup(2);
			}
			catch
			{
				colInfo = new ArrayList();
			}

			if(rowInfo.Count < 1 && colInfo.Count < 1)
				throw new Exception("Not enough grouping information! Group 1 or group 2 has too few groups.");

			foreach(string group in rowInfo)
			{
				try
				{
					test.GetColIndexFromName(group);
				}
				catch(Exception e)
				{
					throw new Exception("\nGrouping references a column name (" + group + ") that does not exist!" + e.Message);
				}
			}
			foreach(string group in colInfo)
			{
				try
				{
					test.GetColIndexFromName(group);
				}
				catch(Exception e)
				{
					throw new Exception("\nGrouping references a column name (" + group + ") that does not exist!" + e.Message);
				}
			}


			// Check set of rows and columns.
				if(fs.NumRows != test.NumRows)
					throw new Exception("Filtered scores has a different number of columns then the data set!");

				for(int i=0; i<fs.NumRows; i++)
				{
					try
					{
                        test.GetRowIndexFromId(fs.GetRowId(i));
                    }
					catch
					{
						throw new Exception("\nRow id (" + fs.GetRowId(i) + ") does not exist in both filtered scores and traning data set!");
					}
				}
		}




		/// <summary>
		/// Build the Distance Output.
		/// </summary>
		/// <param name="data">DataSet</param>
		/// <param name="dataGp">DataGrouping</param>
		/// <param name="fs">FilteredScore</param>
		/// <returns>Output Object</returns>
		protected static DistanceOutput buildOutput(DataSet data, DataGrouping dataGp, FilteredScore fs )
		{
			ArrayList colData = new ArrayList();
			// Only columns in groups 1 and 2 take part. Group 0 columns are neither scaled nor
			// scored.
			for(int i = 0; i < dataGp.NumCols; i++) 
			{
				if(dataGp.GetGroup(i) == 1 || dataGp.GetGroup(i) == 2) 
				{
					colData.Add(dataGp.GetName(i));
				}
			}

			// Apply the user value.
			for(int row=0; row < fs.NumRows; row++)
			{
				int dataRow = data.GetRowIndexFromId(fs.GetRowId(row));
				double userValue = fs.GetDataPoint(row, fs.GetColIndexFromName("userValue") );
				foreach(string header in colData)
				{
					int col = data.GetColIndexFromName(header);
					data.SetDataPoint(dataRow, col, data.GetDataPoint(dataRow, col)*userValue);
				}
			}

			// create the base outputs
			DistanceOutput output = new DistanceOutput();

			foreach(string header in colData)
			{
				int col = data.GetColIndexFromName(header);
				double mean = double.NaN;

				DistanceOutput.DistanceColumn dc = new DistanceOutput.DistanceColumn();
				dc.RealGroup = dataGp.GetGroup(header);
				dc.Descriptor = dataGp.GetDescriptor(header);
				dc.Name = header;

				// get the mod data sum
					for(int row=0; row < fs.NumRows; row++)
					{
						int dataRow = data.GetRowIndexFromId(fs.GetRowId(row));
						double rowData = data.GetDataPoint(dataRow, col);
						// NaN cells are skipped, so the sum is NaN only when every selected row is
						// NaN. Example: 2, NaN, 3 sum to 5.
						if(!double.IsNaN(rowData))
						{
							if(double.IsNaN(mean))
							{
								mean = rowData;
							}
							else
							{
								mean += rowData;
							}
						}
					}
				dc.ModDataSum = mean;
				output.Columns.Add(dc);

				if(dc.RealGroup == 1)
				{
					output.NumColumns1++;
					if(double.IsNaN(mean))
					{
						output.NumMissing1++;
					}
					else
					{
						output.Mean1 += mean;
					}
				}
				else
				{
					output.NumColumns2++;
					if(double.IsNaN(mean))
					{
						output.NumMissing2++;
					}
					else
					{
						output.Mean2 += mean;
					}
				}
			}

			// recalculate means
			output.Mean1 = output.Mean1/(output.NumColumns1 - output.NumMissing1);
			output.Mean2 = output.Mean2/(output.NumColumns2 - output.NumMissing2);

			// standard deviations
			double std1 = 0;
			double std2 = 0;
			foreach(DistanceOutput.DistanceColumn dc in output.Columns)
			{
				// Columns with no data are left out, as they are from the means.
				if(double.IsNaN(dc.ModDataSum))
				{
					continue;
				}
				if(dc.RealGroup == 1)
				{
					std1 += Math.Pow(dc.ModDataSum - output.Mean1, 2);
				}
				else
				{
					std2 += Math.Pow(dc.ModDataSum - output.Mean2, 2);
				}
			}

			// this will give us NaN if we divide by zero, so other classes should check for this.
			output.StdDev1 = Math.Sqrt(std1/(output.NumColumns1 - output.NumMissing1));
			output.StdDev2 = Math.Sqrt(std2/(output.NumColumns2 - output.NumMissing2));

			return output;
		}
	} // end class
} // end namespace
