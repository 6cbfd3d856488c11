using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;

namespace Zalbetia
{
	/// <summary>
	/// Score is a data container that holds values in rows and columns 
	/// (like a spreadsheet), as well as metadata about those rows and
	/// columns.  This class provides methods for evaluating rows based
	/// on the values in columns and then assigning a score to a row (or
	/// frame).
	/// </summary>
	[Serializable()]
	public class Score : DataContainer
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public Score()
		{}

		/// <summary>
		/// Cloning constructor.
		/// </summary>
		/// <param name="cloneMe">The Score to clone.</param>
		public Score(Score cloneMe) : base(cloneMe)
		{}

		/// <summary>
		/// Loads a Score from a file on disk.
		/// </summary>
		/// <param name="fileName">The full path and name of the file to load.</param>
		public Score(string fileName)
		{
			// Any failure from Load, including a bad row id or a short row, propagates out of the
			// constructor.
			this.Load(fileName);
		}

		/// <summary>
		/// Duplicates this Score and returns the copy.
		/// </summary>
		/// <returns></returns>
		public Score Copy()
		{
			return new Score(this);
		}

		/// <summary>
		/// Sets the value of the data point for the cell in rowIndex row and colIndex column.
		/// </summary>
		public void SetDataPoint(int rowIndex, int colIndex, double newValue)
		{
			this.SetDataObject(rowIndex, colIndex, newValue);
		}

		/// <summary>
		/// Gets the value of the data point in the cell at rowIndex row and colIndex column.
		/// </summary>
		public double GetDataPoint(int rowIndex, int colIndex)
		{
			// The unboxing cast throws if the cell holds anything other than a boxed double, such
			// as an int.
			return (double) this.GetDataObject(rowIndex, colIndex);
		}


		/// <summary>
		/// Loads the data matrix from the specified file.  The first row must
		/// contain the column names, the first column must contain the row
		/// names (row ids).
		/// </summary>
		public override void Load(string fileName)
		{
			char delim;
			string line;
			string [] split;
			// Closed in the finally below, on failure as well.
			FileStream fs = null;
			StreamReader sr;

			try
			{
				// Clear first so a failed load never leaves columns from a previous file mixed
				// with new ones.
				this.Clear();

				//open file stream
				try
				{
					fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
				}
				catch (Exception ioex)
				{
					throw new Exception(ioex.Message + "\n  Unable to open a stream to the file `" + fileName + "'!");
				}

				//open stream reader
				try
				{
					sr = new StreamReader(fs);
				}
				catch (Exception ioex)
				{
					fs.Close();
					throw new Exception(ioex.Message + "\n  Unable to open the file `" + fileName + "' for reading!");
				}

				//read first line to get column names.
				line = sr.ReadLine();
				// The delimiter comes from the file name, so a file whose extension does not match
				// its real separator splits into one field per line.
				delim = this.Delimiter(fileName);
				char [] delimArray = new char[]{delim};
				split = line.Split(delimArray);
				// Index 0 of the header is the id column's label and is skipped; only the
				// remaining fields become columns.
				for(int i=1; i<split.Length; i++)
				{
					this.AddColumn(split[i]);
				}

				//set the name of the metadata
				this.Name = (new System.IO.FileInfo(fileName)).Name;

				//read successive rows adding row id and data
				int row = 0;
				double dat = 0.0D;
				while((line = sr.ReadLine()) != null)
				{
					split = line.Split(delimArray);
					
					int id;
					try
					{
						// Row ids must be integers; a non-numeric first field aborts the whole
						// load.
						id = int.Parse(split[0]);
					}
					catch (Exception ioex)
					{
						sr.Close();
						fs.Close();
						throw new Exception(ioex.Message + "\n  Data format of the file `" + fileName + "' is not correct! Row Id (column 1) not an iteger.");
					}

					// The row is added before its width is checked, so a short or long row still
					// leaves a new row behind when the exception is thrown.
					this.AddRow(id);

					//number of values on line should match number of columns
					if(this.NumCols != split.Length-1)
					{
						sr.Close();
						fs.Close();
						throw new Exception("\n  Number of values in row `" + split[0] + "' is not equal to the number of columns in file `" + fileName + "'!");
					}

					for(int i=0; i<split.Length-1; i++)
					{
						// A lone "." marks a missing value and is stored as NaN; Save and
						// MergeSave write NaN back as ".", so files round-trip.
						if (split[i+1].Equals("."))
						{
							this.SetDataPoint(row, i, double.NaN);
						}
						else
						{
							try
							{
								// double.Parse uses the current culture, so decimal separators
								// must match the machine's locale.
								dat = double.Parse(split[i+1]);
							}
							catch (Exception exc)
							{
								sr.Close();
								fs.Close();
								throw new Exception(exc.Message + "\n  Data format of the file `" + fileName + "' is not correct!");
							}
							this.SetDataPoint(row, i, dat);
						}
					}
					// row counts data lines read so far and must stay in step with the index
					// AddRow just assigned.
					row++;
				}

				sr.Close();
				fs.Close();
			}
			catch (Exception exc)
			{
				// Every failure is rewrapped, so messages nest, with the inner reason first and
				// this file context appended.
				throw new System.Exception(exc.Message + "\n  Failed to load a " + this.GetType().ToString() + " from the file `" + fileName + "'!");
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}

			// Trim runs only after a successful read; on failure the exception skips it.
			Trim();
		}
		
		/// <summary>
		/// Saves this dataset to the specified file, overwriting
		/// if the file already exists.
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="delim"></param>
		public override void Save(string fileName, string delim)
		{
			// Closed in the finally below, on failure as well.
			FileStream fs = null;
			try
			{
				try
				{
					// FileMode.Create truncates any existing file, so earlier contents are lost
					// even if writing later fails.
					fs = new FileStream(fileName, FileMode.Create);
				}
				catch (Exception exc)
				{
					throw new Exception(exc.Message + "\n  Unable to open a stream to the file `" + fileName + "'!");
				}
				StreamWriter sw;
				try
				{
					sw = new StreamWriter(fs);
				}
				catch (Exception exc)
				{
					fs.Close();
					throw new Exception(exc.Message + "\n  Unable to open the file `" + fileName + "' for writing!");
				}
				sw.Write("id");
				for(int i=0; i<this.NumCols; i++)
				{
					sw.Write(delim + this.GetColumnName(i));
				}
				for(int i=0; i<this.NumRows; i++)
				{
					// The newline is written before each row rather than after, so the file has no
					// trailing newline; MergeSave relies on this when it appends.
					sw.WriteLine();
					sw.Write(this.GetRowId(i));
					for(int j=0; j<this.NumCols; j++)
					{
						double val = this.GetDataPoint(i, j);
						if (double.IsNaN(val))
						{
							sw.Write(delim + ".");
						}
						else
						{
							// The value is written with the current culture's default formatting,
							// which Load parses back under the same culture.
							sw.Write(delim + val);
						}
					}
				}
				sw.Close();
				fs.Close();
			}
			catch(Exception exc)
			{
				throw new System.Exception(exc.Message + "\n  Failed to write " + this.GetType().ToString() + " `" + this.name + "' to the file `" + fileName + "'!");
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}
		}
		
		/// <summary>
		/// Saves this dataset to the specified file, overwriting
		/// or adding to the existing file if it already exists,
		/// using the delimiter specified by the file's extension.
		/// </summary>
		/// <param name="fileName"></param>
		public void MergeSave(string fileName)
		{
			char delim = this.Delimiter(fileName);
			this.MergeSave(fileName, delim);
		}

		/// <summary>
		/// Saves this dataset to the specified file, overwriting
		/// or adding to the existing file if it already exists.
		/// Column names must already exist and match.
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="delim"></param>
		public void MergeSave(string fileName, char delim)
		{
			string line;
			string [] split;
			FileStream fs;
			StreamReader sr;
			StreamWriter sw;
			FileInfo fi;

			try
			{
				fi = new FileInfo(fileName);
				if(fi.Exists)
				{
					//open file stream
					try
					{
						// FileShare.None keeps other writers out while the header is checked, but
						// the lock is released before the append reopens the file.
						fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
					}
					catch (Exception ioex)
					{
						throw new Exception(ioex.Message + "\n  Unable to open a stream to the file `" + fileName + "'!");
					}

					//open stream reader
					try
					{
						sr = new StreamReader(fs);
					}
					catch (Exception ioex)
					{
						fs.Close();
						throw new Exception(ioex.Message + "\n  Unable to open the file `" + fileName + "' for reading!");
					}

					//read first line to check column names.
					line = sr.ReadLine();
					char [] delimArray = new char[]{delim};
					split = line.Split(delimArray);
					// The existing header must have exactly NumCols+1 fields, the id label plus
					// one per column, or nothing is appended.
					if(split.Length != this.NumCols+1)
					{
						sr.Close();
						fs.Close();
						throw new Exception("\n  The number of columns in the file " + fileName + " does not match the columns in " + this.GetType().ToString() + " `" + this.name + "'!");
					}
					// Names are compared in order and case-sensitively; the same columns in a
					// different order are rejected.
					for(int i=1; i<split.Length; i++)
					{
						if (split[i] != this.GetColumnName(i-1))
						{
							sr.Close();
							fs.Close();
							throw new Exception("\n  The column names in the file " + fileName + " do not match the column names in " + this.GetType().ToString() + " `" + this.name + "'!");
						}
					}

					sr.Close();
					fs.Close();

					//open file stream
					try
					{
						fs = new FileStream(fileName, FileMode.Append);
					}
					catch (Exception ioex)
					{
						throw new Exception(ioex.Message + "\n  Unable to open a stream to the file `" + fileName + "'!");
					}

					//open stream writer
					try
					{
						sw = new StreamWriter(fs);
					}
					catch (Exception ioex)
					{
						fs.Close();
						throw new Exception(ioex.Message + "\n  Unable to open the file `" + fileName + "' for writing!");
					}

					for(int i=0; i<this.NumRows; i++)
					{
						// Each appended row starts with a newline, continuing a file that ends
						// without one. A file that already ends in a newline gains a blank line.
						sw.WriteLine();
						sw.Write(this.GetRowId(i));
						for(int j=0; j<this.NumCols; j++)
						{
							double val = this.GetDataPoint(i, j);
							if (double.IsNaN(val))
							{
								sw.Write(delim.ToString() + ".");
							}
							else
							{
								sw.Write(delim.ToString() + val);
							}
						}
					}
					sw.Close();
					fs.Close();
				}
				else	//if file doesn't exist
				{
					// A missing file falls back to a plain Save with the header written.
					this.Save(fileName, delim.ToString());
				}
			}
			catch(Exception exc)
			{
				throw new System.Exception(exc.Message + "\n  Failed to write " + this.GetType().ToString() + " `" + this.name + "' to the file `" + fileName + "'!");
			}
		}

		/// <summary>
		/// Generates output scores based on a DataSet object's Criteria
		/// Set rules.  Score files are added into the DataSet's parent
		/// Experiment, as an array of Score's.
		/// </summary>
		/// <param name="dataset">The dataset being scored.</param>
		/// <param name="grouping">Optional data grouping parameter, used to add column of group values to the Score.</param>
		public virtual void GenerateScores(IDataSet dataset, DataGrouping grouping)
		{}

		/// <summary>
		/// Generates output scores based on a DataSet object's Criteria
		/// Set rules.  Score files are added into the DataSet's parent
		/// Experiment, as an array of Score's.
		/// </summary>
		/// <param name="dataset">The dataset being scored.</param>
		/// <param name="grouping">Optional data grouping parameter, used to add column of group values to the Score.</param>
		/// <param name="kFold">Optional kFold stratified sampling parameter, used to add column of sample values to the Score.</param>
		public virtual void GenerateScores(IDataSet dataset, DataGrouping grouping, int kFold)
		{}

		/// <summary>
		/// Fills in new columns in the data matrix containing standardized
		/// versions of the values in each column named in colList.
		/// </summary>
		/// <param name="colList">
		/// An array containing the names of the columns to be
		/// standardized.
		/// </param>
		public void Standardize(ArrayList colList)
		{
			// Collects the indices of columns that threw, so the remaining columns are still
			// standardized before the error is reported.
			ArrayList failedCols = new ArrayList();
			try
			{
				foreach(string colName in colList)
				{
					int col = this.GetColIndexFromName(colName);
					//check for whether the data column is actually populated
					ArrayList allRows = null;
					try
					{
						// The new column is named after the source, for example "score" becomes
						// "score_std".
						string stdName = this.GetColumnName(col) + "_std";
						try
						{
							// If "_std" already exists, AddColumn is assumed to throw, and that
							// column is skipped rather than recomputed.
							this.AddColumn(stdName);
						}
						catch
						{
							continue;
						}
						int stdCol = this.GetColIndexFromName(stdName);
						allRows = (ArrayList) this.data[col];
						double tempTotal = 0.0D;
						double tempTotalSqrd = 0.0D;
						int tempCount = 0;
						// NaN cells are left out of the mean and standard deviation.
						foreach(double ars in allRows)
						{
							if (!double.IsNaN(ars))
							{
								tempCount++;
								tempTotal += ars;
								tempTotalSqrd += ars * ars;
							}
						}
						// Mean and sample standard deviation come from running sums; for example
						// 1, 2, 3 gives mean 2 and s = sqrt((14 - 36/3)/2) = 1.
						double tempY = tempTotal / tempCount;
						// With one value, the divisor tempCount-1 is zero, and with none,
						// tempCount itself is zero. Floating division then yields NaN or Infinity
						// rather than throwing.
						double tempS = Math.Sqrt((tempTotalSqrd - tempTotal * tempTotal / tempCount) / (tempCount-1));

						for(int row=0; row<allRows.Count; row++)
						{
							double temp = (double) allRows[row];
							// NaN inputs produce NaN standardized values.
							this.SetDataPoint(row, stdCol, (temp-tempY)/tempS);
						}
					}
					catch
					{
						// Only failures inside the per-column body are recorded; a bad column name
						// fails earlier and aborts the whole call.
						if (!failedCols.Contains(col))
						{
							failedCols.Add(col);
						}
					}
				}
			}
			catch(Exception exc)
			{
				throw new Exception(exc.Message + "\n  Standardize failed in " + this.GetType().ToString() + " `" + this.name + "'!");
			}
			if(failedCols.Count > 0)
			{
				string colstring = "";
				foreach(int failCol in failedCols)
				{
					colstring += failCol + ", ";
				}
				// Drops the trailing ", " from the list of failed indices.
				colstring = colstring.Remove(colstring.Length-2, 2);
				throw new Exception("Standardize failed on column indices " + colstring + " in " + this.GetType().ToString() + " `"+ this.name + "'!");
			}
		}

		/// <summary>
		/// Checks, based on the value in the leadColumn, along with
		/// the colsToFollow whether at least one of the values in
		/// colsToFollow needs to have its sign changed to match the
		/// value in the leadColumn.  If so, then done.
		/// </summary>
		/// <param name="leadColName">Name of the column to determine whether sign change is needed.</param>
		/// <param name="colsToFollow">Columns whose signs will be changed if need be.</param>
		public void SignChange(string leadColName, ArrayList colsToFollow)
		{
			ArrayList failedCols = new ArrayList();
			try
			{
				int colLead = 0;
				try
				{
					colLead = this.GetColIndexFromName(leadColName);
				}
				catch (Exception exc)
				{
					throw new Exception(exc.Message + "\n  Attempting to sign change according to nonexistant column `"+leadColName+"' in " + this.GetType().ToString() + " `" + this.name + "'!");
				}
				for(int row=0; row<this.NumRows; row++)
				{
					//NaN never has sign changed
					bool isPos = true;
					// A NaN lead value counts as positive, so following values are then forced
					// non-negative.
					if(!double.IsNaN(this.GetDataPoint(row, colLead)) && this.GetDataPoint(row, colLead) < 0)
					{
						isPos = false;
					}
					foreach(string colName in colsToFollow)
					{
						int col = this.GetColIndexFromName(colName);
						//check for whether the data column is actually populated
						double val = double.NaN;
						try
						{
							val = this.GetDataPoint(row, col);
							if (!double.IsNaN(val))
							{
								// A value of zero is never flipped, and neither is NaN.
								if (isPos && val < 0 || !isPos && val > 0)
								{
									// Values are changed in place, so calling this twice leaves
									// the result unchanged.
									this.SetDataPoint(row, col, 0.0D-val);
								}
							}
						}
						catch
						{
							if (!failedCols.Contains(col))
							{
								failedCols.Add(col);
							}
						}
					}
				}
			}
			catch(Exception exc)
			{
				throw new Exception(exc.Message + "\n  Sign change failed in " + this.GetType().ToString() + " `" + this.name + "'!");
			}
			if(failedCols.Count > 0)
			{
				string colstring = "";
				foreach(int failCol in failedCols)
				{
					colstring += failCol + ", ";
				}
				colstring = colstring.Remove(colstring.Length-2, 2);
				throw new Exception("Sign change failed on column indices " + colstring + " in " + this.GetType().ToString() + " `"+ this.name + "'!");
			}
		}

		/// <summary>
		/// Performs the rankings of the scores in the Score.  These rankings
		/// are based on the crit-sect rank set.  The rank sum is based on the
		/// ranked values of each of the criteria.  There is a separate ranking
		/// system for each DataSet-field combination.  The optional parameter
		/// specifies a second, post-hoc ranking system, which is based on which
		/// ranking cas are ranked first within each different rank set.  The DataSet
		/// combination of a ranking is calculated from the Score's name and the
		/// (DataSet : DataSet)  naming convention for Scores within a rank set.
		/// </summary>
		/// <param name="rankCS">The set of criteria used to rank the Score(s).</param>
		public void GenerateRankings(CriteriaSet rankCS)
		{
			// A kFold of 1 produces only the overall rank columns, with no fold or meta-rank
			// columns.
			this.GenerateRankings(rankCS, 1);
		}

		/// <summary>
		/// Performs the rankings of the scores in the Score.  These rankings
		/// are based on the Score columns named in the first parameter, with the
		/// second parameter specifying whether to rank the score, false=higher is better.
		/// The rank sum is based on the ranked values of each of the ranked columns.
		/// </summary>
		/// <param name="scoreList">The columns used to rank the Score.</param>
		/// <param name="ascList">The direction to rank the score, false=higher is better.</param>
		public void GenerateRankings(ArrayList scoreList, ArrayList ascList)
		{
			this.GenerateRankings(scoreList, ascList, 1);
		}

		/// <summary>
		/// Performs the rankings of the scores in the Score.  These rankings
		/// are based on the crit-sect rank set.  The rank sum is based on the
		/// ranked values of each of the criteria.  There is a separate ranking
		/// system for each DataSet-field combination.  There is a second, post-hoc 
		/// ranking system, which is based on which ranking cas are ranked first within 
		/// each different rank set.  The DataSet combination of a ranking is calculated 
		/// from the Score's name and the (DataSet : DataSet with k-Field)  naming convention 
		/// for Scores within a rank set.  There are also a k+1 versions of each, to permit 
		/// comparison of rankings between the datasets and their k-folds.
		/// </summary>
		/// <param name="rankCS">The set of criteria used to rank the Score(s).</param>
		/// <param name="kFold">Number of random samples drawn from datasets, for statistical development.</param>
		public void GenerateRankings(CriteriaSet rankCS, int kFold)
		{
			//translate rankCS into a list of strings and bools
			ArrayList scoreList = new ArrayList();
			ArrayList ascList = new ArrayList();
			foreach(Criteria crit in rankCS.Criterias)
			{
				scoreList.Add(crit.Name);
				// Only the exact operator "ASC" ranks ascending; any other operator ranks higher
				// values first.
				ascList.Add(crit.Operator == "ASC");
			}
			this.GenerateRankings(scoreList, ascList, kFold);
		}

		/// <summary>
		/// Performs the rankings of the scores in the Score.  These rankings
		/// are based on the Score columns named in the first parameter, with the
		/// second parameter specifying whether to rank the score, false=higher is better.
		/// The rank sum is based on the ranked values of each of the ranked columns.
		/// There is a second, post-hoc ranking system, which must be used after this method.
		/// </summary>
		/// <param name="scoreList">The columns used to rank the Score.</param>
		/// <param name="ascList">The direction to rank the score, false=higher is better.</param>
		/// <param name="kFold">Number of random samples drawn from datasets, for statistical development.</param>
		public void GenerateRankings(ArrayList scoreList, ArrayList ascList, int kFold)
		{
			try
			{
				// An empty score list adds no columns at all.
				if (scoreList.Count == 0)
					return;
				// Directions are matched to scores by position; extra directions are ignored.
				if (scoreList.Count > ascList.Count)
					throw new Exception("There must be a direction for every score!");

				ArrayList scoreIndices = new ArrayList(scoreList.Count);
				ArrayList rankNames = new ArrayList(kFold);

				//create a rank column for each of the scores on the list
				for(int i = 0; i < scoreList.Count; i++)
				{
					string scoreName = (string) scoreList[i];
					int scoreCol = this.GetColIndexFromName(scoreName);
					// Each criterion gets a "_rank" column. Calling this twice on the same Score
					// is expected to fail when the duplicate names are added.
					int rCol = this.AddColumn(scoreName + "_rank");
					//call ranking subroutine
					this.RankByColumn(scoreCol, (bool) ascList[i], rCol);
					scoreIndices.Add(rCol);
				}

				// Ties in rank sum are broken by the first criterion's rank, and then by row id.
				int breakCol = (int) scoreIndices[0];

				//create a two new colunm for the rank sum values
				ArrayList objectList = new ArrayList();
				int rankSumCol = this.AddColumn("rank_sum");
				int rankCol = this.AddColumn("rank");

				//calculate and store the sum of all rankings into the rank sum column
				for(int row = 0; row < this.NumRows; row++)
				{
					int temp = 0;
					foreach(int element in scoreIndices)
					{
						// The rank columns hold whole numbers, so the casts lose nothing. Summing
						// ranks means a lower sum is better.
						temp += (int) this.GetDataPoint(row, element);
					}
					this.SetDataPoint(row, rankSumCol, temp);
				}

				//for each row of object table, create a new object with the rank sum and id
				for(int index = 0; index < this.NumRows; index++)
				{
					int sumValue = (int) this.GetDataPoint(index, rankSumCol);
					int idValue = this.GetRowId(index);
					int breakValue = (int) this.GetDataPoint(index, breakCol);
					objectList.Add(new RankSumRank(sumValue, idValue, breakValue));
				}
				//sort the array of objects according to the sum, lower is better for 100, down to highest value for 1
				objectList.Sort();

				//for each of the objects, assign the rank based on that object's position within the array
				for(int index = 0; index < this.NumRows; index++)
				{
					RankSumRank ro = (RankSumRank) objectList[index];
					// Rows are looked up by id because the sorted list no longer matches row
					// order; row ids must be unique.
					int rowIndex = this.GetRowIndexFromId(ro.id);
					this.SetDataPoint(rowIndex, rankCol, index+1);
				}

				if (kFold > 1)
				{
					for(int k=1; k<=kFold; k++)
					{
						// The fold suffix is zero-padded to the digit count of kFold. For example,
						// kFold 10 gives "--k01" through "--k10". The score columns must already
						// exist under these exact names.
						string kNum = "--k" + k.ToString().PadLeft((int)Math.Floor(Math.Log10(kFold))+1, '0');
						scoreIndices.Clear();
						for(int i = 0; i < scoreList.Count; i++)
						{
							string scoreName = (string) scoreList[i] + kNum;
							int scoreCol = this.GetColIndexFromName(scoreName);
							int rCol = this.AddColumn(scoreName + "_rank");
							//call ranking subroutine
							this.RankByColumn(scoreCol, (bool) ascList[i], rCol);
							scoreIndices.Add(rCol);
						}

						breakCol = (int) scoreIndices[0];

						//create a new colunm for the rank sum values, and a column for overall ranking
						objectList.Clear();
						rankSumCol = this.AddColumn("rank_sum" + kNum);
						rankCol = this.AddColumn("rank" + kNum);
						// Only the fold "rank" columns feed the meta-rank; the overall rank does
						// not.
						rankNames.Add(rankCol);

						//calculate and store the sum of all rankings into the rank sum column
						for(int row = 0; row < this.NumRows; row++)
						{
							int temp = 0;
							foreach(int element in scoreIndices)
							{
								temp += (int) this.GetDataPoint(row, element);
							}
							this.SetDataPoint(row, rankSumCol, temp);
						}

						//for each row of object table, create a new object with the rank sum and id
						for(int index = 0; index < this.NumRows; index++)
						{
							int sumValue = (int) this.GetDataPoint(index, rankSumCol);
							int idValue = this.GetRowId(index);
							int breakValue = (int) this.GetDataPoint(index, breakCol);
							objectList.Add(new RankSumRank(sumValue, idValue, breakValue));
						}
						//sort the array of objects according to the sum, lower is better for 100, down to highest value for 1
						objectList.Sort();

						//for each of the objects, assign the rank based on that object's position within the array
						for(int index = 0; index < this.NumRows; index++)
						{
							RankSumRank ro = (RankSumRank) objectList[index];
							int rowIndex = this.GetRowIndexFromId(ro.id);
							this.SetDataPoint(rowIndex, rankCol, index+1);
						}
					}

					// The meta-rank tie breaker is the first criterion's rank from the last fold,
					// not from the overall ranking.
					breakCol = (int) scoreIndices[0];

					//create a new colunm for the rank sum values
					objectList.Clear();
					rankSumCol = this.AddColumn("metarank_sum");
					rankCol = this.AddColumn("metarank");

					//calculate and store the sum of all rankings into the rank sum column
					for(int row = 0; row < this.NumRows; row++)
					{
						int temp = 0;
						foreach(int element in rankNames)
						{
							// The metarank sum adds each row's rank from every fold. For example,
							// ranks 1, 3 and 2 over three folds give 6.
							temp += (int) this.GetDataPoint(row, element);
						}
						this.SetDataPoint(row, rankSumCol, temp);
					}

					//for each row of object table, create a new object with the rank sum and id
					for(int index = 0; index < this.NumRows; index++)
					{
						int sumValue = (int) this.GetDataPoint(index, rankSumCol);
						int idValue = this.GetRowId(index);
						int breakValue = (int) this.GetDataPoint(index, breakCol);
						objectList.Add(new RankSumRank(sumValue, idValue, breakValue));
					}
					//sort the array of objects according to the sum, lower is better for 100, down to highest value for 1
					objectList.Sort();

					//for each of the objects, assign the rank based on that object's position within the array
					for(int index = 0; index < this.NumRows; index++)
					{
						RankSumRank ro = (RankSumRank) objectList[index];
						int rowIndex = this.GetRowIndexFromId(ro.id);
						this.SetDataPoint(rowIndex, rankCol, index+1);
					}

				}
			}
			catch(Exception exc)
			{
				throw new Exception(exc.Message + "\n  Failure when trying to rank the values of " + this.GetType().ToString() + " `" + this.name + "'!");
			}
		}
		
		/// <summary>
		/// Ranks the values in the designated column, with ties taking the rank
		/// of their first assignable ranking. Smallest values are the best, largest
		/// values are the best if ascending is false, twice as large values are
		/// twice as good, adds the rank column at the designated position.
		/// </summary>
		/// <param name="colIndex">The index number of the column to rank.</param>
		/// <param name="ascending">Determines whether to rank higher or lower as better.</param>
		/// <param name="newCol">The index number of the new rank column.</param>
		private void RankByColumn(int colIndex, bool ascending, int newCol)
		{
			try
			{
				// Each Point keeps its original row index in grp, so ranks can be written back
				// after sorting.
				ArrayList ar = new ArrayList(this.NumRows);
				ArrayList ar2 = new ArrayList(this.NumRows);

				int numTies = 0;
				int startRank = 0;

				for(int i = 0; i < this.NumRows; i++)
				{
					double val = this.GetDataPoint(i, colIndex);
					ar.Add(new Point(val, i));
				}

				if(ascending)
				{
					// Both comparers put NaN last, so missing values take the worst ranks in
					// either direction.
					ar.Sort(new AscNaN());
				}
				else
				{
					ar.Sort(new DescNaN());
				}

				for(int i = 0; i < ar.Count; i++)
				{
					Point pn = (Point) ar[i];
					//if assigning consecutive ties
					if(numTies > 0)
					{
						// Every member of a tie run gets the rank of the run's first position. For
						// example, values 5, 7, 7, 9 rank 1, 2, 2, 4.
						pn.rank = startRank;
						numTies--;
						ar2.Add(pn);
					}
					//if last element in list
					else if(i == ar.Count-1)
					{
						pn.rank = i+1;
						ar2.Add(pn);
					}
					//encountering the first or a spear-head tie, so find the number of ties
					else
					{
						// Equals treats NaN as equal to NaN, so all NaN cells at the end share one
						// rank.
						if (((Point)ar[i]).val.Equals(((Point)ar[i+1]).val))
						{
							startRank = i+1;	//startRank = i+1-1+1, subtracting 1 yielded rank below actual
							numTies = 1;
							// The loop stops at ar.Count-1 because it compares each element with
							// the next one.
							for(int t = i+1; t < ar.Count-1; t++)
							{
								double next = ((Point)ar[t]).val;
								if(!next.Equals(((Point)ar[t+1]).val))
								{
									break;
								}
								numTies++;
							}
						}
						//give the non-tied entry its rank, including validly ascending ties
						pn.rank = i+1;
						ar2.Add(pn);
					}
				}

				//valid or ascending ties are inserted next at the end
				foreach(Point pn in ar2)
				{
					this.SetDataPoint(pn.grp,newCol,pn.rank);
				}
			}
			catch (Exception exc)
			{
				throw new Exception(exc.Message + "\n  Failure when trying to rank the values in column " + colIndex + " of " + this.GetType().ToString() + " `" + this.name + "'!");
			}
		}

		/// <summary>
		/// Generate a filtered Score file, which contains only the rows which fulfill
		/// the filter function's specification.  Filter functions are boolean statements
		/// which may con
		/// </summary>
		/// <param name="filterFunction">Boolean expression which defines the filter to apply.</param>
		public void Filter(string filterFunction)
		{
			ArrayList toReject = new ArrayList();
			for(int index = 0; index < this.NumRows; index++)
			{
				// A fresh Expression is parsed for every row, so its variables never carry over
				// from one row to the next.
				Expression dex = new Expression();
				dex.Function = filterFunction;
				ArrayList vars = dex.GetFunctionVariables();
				//find out from filter function what columns names are used, and obtain the cell values
				//for this row.
				foreach(string varName in vars)
				{
					try
					{
						int colIndex = this.GetColIndexFromName(varName);
						dex.AddSetVariable(varName, this.GetDataPoint(index, colIndex));
					}
					catch
					{
						// Any failure while binding a variable is reported as an unknown column,
						// even when the cause is something else.
						throw new Exception("Function text:\n" + filterFunction + "\n contains column name >>" + varName + "<< which was not found");
					}
				}
				// Rows whose expression evaluates false are removed, keeping only rows that
				// satisfy the filter.
				if(!dex.EvaluateB())
				{
					toReject.Add(this.GetRowId(index));
				}
			}

			// Rejected rows are removed by id after the scan, so the indices stay valid while it
			// runs.
			this.RemoveRows(toReject);
		}

		/// <summary>
		/// Message to compare two Points, based on their values, but also the group they 
		/// fall into, and NaN are treated as data preventing ascension.
		/// </summary>
		protected class AscNaN : IComparer
		{
			public int Compare(object x, object y)
			{
				double a = ((Point) x).val;
				double b = ((Point) y).val;
				if (double.IsNaN(a) && double.IsNaN(b))
				{
					return 0;
				}
				if (double.IsNaN(a))
				{
					return 1;
				}
				if (double.IsNaN(b))
				{
					return -1;
				}
				// Standard double comparison gives smaller values first.
				return a.CompareTo(b);
			}
		}

		/// <summary>
		/// Message to compare two Points, based on their values, but also the group they 
		/// fall into, and NaN are treated as data preventing descension.
		/// </summary>
		protected class DescNaN : IComparer
		{
			public int Compare(object x, object y)
			{
				double a = ((Point) x).val;
				double b = ((Point) y).val;
				if (double.IsNaN(a) && double.IsNaN(b))
				{
					return 0;
				}
				if (double.IsNaN(a))
				{
					return 1;
				}
				if (double.IsNaN(b))
				{
					return -1;
				}
				// The operands are reversed so larger values come first, while NaN stays last.
				return b.CompareTo(a);
			}
		}

		/// <summary>
		/// Data container for holding values to be ranked in a single-criterion ranking process.
		/// </summary>
		protected struct Point:IComparable
		{
			public double val;
			public int grp;
			public double rank;
			public Point(double d, int g)
			{
				this.val = d;
				this.grp = g;
				this.rank = 0;
			}
			public Point(double d, int g, double r)
			{
				this.val = d;
				this.grp = g;
				this.rank = r;
			}

			public int CompareTo(object b)
			{
				Point bp = (Point) b;
				// Equal values fall back to the row index, so the ordering is total; neither
				// comparer above uses this method.
				if (bp.val != this.val)
				{
					return this.val.CompareTo(bp.val);
				}
				return this.grp.CompareTo(bp.grp);
			}
		}

		/// <summary>
		/// Data container for holding values to be ranked in a multi-criterionfinal ranking process.
		/// </summary>
		private struct RankSumRank:IComparable
		{
			public int val;
			public int id;
			public int breaker;
			public RankSumRank(int v, int i, int b)
			{
				this.val = v;
				this.id = i;
				this.breaker = b;
			}
			public int CompareTo(object b)
			{
				RankSumRank bp = (RankSumRank) b;
				// Order is by rank sum, then by the tie breaker, then by id. Distinct ids make the
				// sort order deterministic.
				int result = this.val.CompareTo(bp.val);
				if (result == 0)
				{
					result = this.breaker.CompareTo(bp.breaker);
				}
				if (result == 0)
				{
					result = this.id.CompareTo(bp.id);
				}
				return result;
			}
		}
	}
}
