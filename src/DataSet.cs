/*
 * Holds a table of doubles with named columns, where each row carries an integer id and a name
 * kept in rowNames, parallel to the row order that DataContainer maintains. The transforming
 * methods (Append, Merge, Log, Average) build their result in a copy made by the copy constructor,
 * then Copy it back onto this instance and Trim. A failure while building that copy therefore
 * leaves this set unchanged. Statistics methods return new Score or InformationSet tables, and the
 * I/O methods read and write delimited text whose rows are a name, an id and then the values, with
 * "." for NaN. The explicit IDataSet members forward to these methods or work on a fresh copy.
 */
using System;
using System.Collections;
using System.IO;

namespace Zalbetia {
[Serializable]
public class DataSet : DataContainer, IDataSet {
	/// <summary>
	/// Names of the rows by position, so entry i names row i. SetRowName refuses a name already
	/// present, but AddRow appends here without that check.
	/// </summary>
	protected ArrayList rowNames = new ArrayList();

	// ------------------------------ CONSTRUCTORS -------------------------------

	public DataSet() {}

	/// <summary>
	/// Builds a separate table by re-adding every column, row and value of cloneMe through Copy.
	/// </summary>
	public DataSet(DataSet cloneMe) {
		Copy(cloneMe);
	}

	/// <summary>
	/// Clears the set and reads the whole file through Load.
	/// </summary>
	public DataSet(string fileName) {
		Load(fileName);
	}

	/// <summary>
	/// Reads only a window of data lines; if firstLine or numLines is below 1 the set stays empty.
	/// </summary>
	public DataSet(string fileName, int firstLine, int numLines) {
		LoadPart(fileName, firstLine, numLines);
	}

	// ----------------------- DATA MODIFICATION METHODS -------------------------

	public void SetDataPoint(int rowIndex, int colIndex, double newValue) {
		// The value goes into the base object store. GetDataPoint casts it back with (double), so
		// a cell holding anything else throws InvalidCastException there.
		SetDataObject(rowIndex, colIndex, newValue);
	}

	public double GetDataPoint(int rowIndex, int colIndex) {
		return (double) GetDataObject(rowIndex, colIndex);
	}

	/// <summary>
	/// Any failure, such as the ArgumentOutOfRangeException that ArrayList raises for a bad index,
	/// is rethrown with the index and set name added.
	/// </summary>
	public string GetRowName(int rowIndex) {
		try {
			return (string) rowNames[rowIndex];
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failure when trying to access a row at index " + rowIndex + " in " + GetType().ToString() + " `" + name + "'!");
		}
	}

	public int GetRowIndexFromName(string rowName) {
		try {
			// ArrayList.IndexOf returns -1 for an absent name instead of throwing, so callers must
			// check for -1.
			return rowNames.IndexOf(rowName);
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failure when trying to access a row named " + rowName + " in " + GetType().ToString() + " `" + name + "'!");
		}
	}

	public void SetRowName(int rowIndex, string name) {
		// The check also matches the row's own current name, so setting a row to the name it
		// already has throws.
		if (rowNames.Contains(name)) {
			throw new Exception("\n  Duplicate name when trying to set the row name to `" + name + "' at index " + rowIndex + " in " + GetType().ToString() + " `" + this.name + "'!");
		}

		try {
			rowNames[rowIndex] = name;
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failure when trying to set a row name to `" + name + "' at index " + rowIndex + " in " + GetType().ToString() + " `" + this.name + "'!");
		}
	}

	/// <summary>
	/// The base AddRow adds the row storage, and the name is then appended. The returned index is
	/// the new name's position, which is the new row's index while rowNames and the base rows have
	/// the same length.
	/// </summary>
	public int AddRow(int id, string name) {
		AddRow(id);
		return rowNames.Add(name);
	}

	/// <summary>
	/// Same as AddRow(id, name), except it calls the base AddRow overload with true.
	/// </summary>
	public int AddRowFast(int id, string name) {
		AddRow(id, true);
		return rowNames.Add(name);
	}

	public override void RemoveRow(int rowIndex) {
		try {
			// The name is removed at the index before the base removes the row, so both lists
			// shift down by one in step.
			rowNames.RemoveAt(rowIndex);
			base.RemoveRow(rowIndex);
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failure when trying to remove a row at index " + rowIndex + " in " + GetType().ToString() + " `" + name + "'!");
		}
	}

	public override void RemoveRows(params int[] rowIdList) {
		// The ids are boxed into an ArrayList, and the ArrayList overload picks the id path
		// because element 0 is an int.
		RemoveRows(new ArrayList(rowIdList));
	}

	public void RemoveRows(params string[] rowNameList) {
		RemoveRows(new ArrayList(rowNameList));
	}

	/// <summary>
	/// Element 0 decides whether the list holds ids or names, and each kind is translated to the
	/// other so that both stores can be cut. Names are then removed by value and the base removes
	/// rows by id. An empty list, or a first element that is neither int nor string, leaves the set
	/// unchanged.
	/// </summary>
	public override void RemoveRows(ArrayList rowList) {
		if (rowList.Count == 0) {
			return;
		}

		try {
			// These locals shadow the fields, so the fields are reached through this.
			ArrayList rowNames;
			ArrayList rowIds;

			if (rowList[0] is int) {
				rowIds = rowList;
				rowNames = new ArrayList();
				for (int i=0; i<rowIds.Count; i++) {
					// For example, with rowIds [5, 7] and names ["a", "b"], the id list [7] maps
					// to index 1 and collects name "b".
					rowNames.Add(this.rowNames[GetRowIndexFromId((int)rowIds[i])]);
				}
			}
			else if (rowList[0] is string) {
				rowNames = rowList;
				rowIds = new ArrayList();
				for (int i=0; i<rowNames.Count; i++) {
					// An absent name gives IndexOf -1, and indexing rowIds with -1 throws. The
					// catch below rewraps that error.
					rowIds.Add(this.rowIds[this.rowNames.IndexOf(rowNames[i])]);
				}
			}
			else {
				return;
			}

			// ArrayList.Remove deletes the first matching name, which is the only one while names
			// stay unique.
			foreach (string name in rowNames) {
				this.rowNames.Remove(name);
			}

			base.RemoveRows(rowIds);
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failure when trying to remove rows in " + GetType().ToString() + " `" + name + "'!");
		}
	}

	public override void Filter(params int[] rowIdList) {
		Filter(new ArrayList(rowIdList));
	}

	public void Filter(params string[] rowNameList) {
		Filter(new ArrayList(rowNameList));
	}

	/// <summary>
	/// Keeps only the listed rows, by id or by name, and removes every other row through
	/// RemoveRows. rowList is sorted in place, so a list passed in directly comes back reordered.
	/// Listed ids or names that are not in the set are ignored. For example, with ids 5, 7 and 9
	/// and a keep list [9, 5], the list is sorted to [5, 9] and row 7 is removed.
	/// </summary>
	public override void Filter(ArrayList rowList) {
		// An empty keep list removes every row while the columns, and their value lists, stay.
		if (rowList.Count == 0) {
			foreach (ArrayList column in data) {
				column.Clear();
			}
			rowIds.Clear();
			rowIndices.Clear();
			rowNames.Clear();
			return;
		}

		try {
			// Sorting comes first because BinarySearch needs an ordered list. A list that mixes
			// ints and strings makes Sort throw, and the catch rewraps that error.
			rowList.Sort();
			ArrayList rowsToRemove = new ArrayList();
			if (rowList[0] is int) {
				foreach (int rowId in rowIds) {
					if (rowList.BinarySearch(rowId) < 0) {
						rowsToRemove.Add(rowId);
					}
				}
			}
			else if (rowList[0] is string) {
				foreach (string rowName in rowNames) {
					if (rowList.BinarySearch(rowName) < 0) {
						rowsToRemove.Add(rowName);
					}
				}
			}
			else {
				return;
			}
			// When every row is kept this list is empty, and RemoveRows returns without changing
			// anything.
			RemoveRows(rowsToRemove);
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failure when trying to filter rows in " + GetType().ToString() + " `" + name + "'!");
		}
	}

	public DataSet Copy() {
		return new DataSet(this);
	}

	/// <summary>
	/// Rebuilds this set from cloneMe column by column, then row by row. Copying onto itself is
	/// refused because Clear would wipe the source before it was read.
	/// </summary>
	protected void Copy(DataSet cloneMe) {
		try {
			if (cloneMe == this) {
				throw new Exception("\n  Cannot copy itself over itself!");
			}

			Clear();
			Name = cloneMe.Name;
			for (int i=0; i<cloneMe.NumCols; i++) {
				AddColumn(cloneMe.GetColumnName(i));
			}

			for (int rowIndex=0; rowIndex<cloneMe.NumRows; rowIndex++) {
				// After Clear, rows are appended in order, so the new row's index equals rowIndex
				// and SetDataPoint hits the row just added.
				AddRow(cloneMe.GetRowId(rowIndex), cloneMe.GetRowName(rowIndex));
				for (int colIndex=0; colIndex<cloneMe.NumCols; colIndex++) {
					SetDataPoint(rowIndex, colIndex, cloneMe.GetDataPoint(rowIndex, colIndex));
				}
			}
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Unable to copy " + cloneMe.GetType().ToString() + " `" + cloneMe.name + "' onto " + GetType().ToString() + " `" + name + "'!");
		}
	}

	public override void Clear() {
		base.Clear();
		// The base clears first and then the names, so both stores end up empty together.
		rowNames.Clear();
	}

	public override void Trim() {
		rowNames.TrimToSize();
		base.Trim();
	}

	/// <summary>
	/// Adds every row of newRows to a copy of this set, then copies the result back. Column counts
	/// must match. Values are placed by column name, so newRows may order its columns differently.
	/// Any failure in AddRow is reported as a duplicate id.
	/// </summary>
	public void Append(DataSet newRows) {
		DataSet clone = new DataSet(this);

		try {
			if (NumCols != newRows.NumCols) {
				throw new Exception("\n  Cannot append rows with an incorrect number of columns!");
			}

			for (int newRowIndex=0; newRowIndex<newRows.NumRows; newRowIndex++) {
				int id = newRows.GetRowId(newRowIndex);
				string name = newRows.GetRowName(newRowIndex);

				try {
					clone.AddRow(id, name);
				} catch (Exception e) {
					throw new Exception(e.Message + "\n  Duplicate row ids when trying to merge " + newRows.GetType().ToString() + " `" + newRows.name + "' to " + clone.GetType().ToString() + " `" + clone.name + "'!");
				}

				// The row's position is looked up by id instead of using the index that AddRow
				// returns.
				int rowIndex = clone.GetRowIndexFromId(id);
				for (int colIndex=0; colIndex<NumCols; colIndex++) {
					int sameColIndex = clone.GetColIndexFromName(newRows.GetColumnName(colIndex));
					clone.SetDataPoint(rowIndex, sameColIndex, newRows.GetDataPoint(newRowIndex, colIndex));
				}
			}
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failure when trying to append " + newRows.GetType().ToString() + " `" + newRows.name + "' to " + GetType().ToString() + " `" + name + "'!\n  The " + GetType().ToString() + " `" + name + "' remains unchanged.");
		}

		Copy(clone);
		Trim();
	}

	/// <summary>
	/// Adds each column of newCols to a copy, matching rows by id. Rows of newCols whose id lookup
	/// fails are appended with their name. For example, merging a column "c" whose rows have ids 1
	/// and 4 into a set holding ids 1 and 2 fills row 1 and appends a new row with id 4. A column
	/// name already present stops the merge.
	/// </summary>
	public void Merge(DataSet newCols) {
		DataSet clone = new DataSet(this);

		try {
			for (int newColIndex=0; newColIndex<newCols.NumCols; newColIndex++) {
				string colName = newCols.GetColumnName(newColIndex);

				try {
					clone.AddColumn(colName);
				} catch (Exception e) {
					throw new Exception( e.Message + "\n  Duplicate column names when trying to merge " + newCols.GetType().ToString() + " `" + newCols.name + "' to " + GetType().ToString() + " `" + name + "'!");
				}

				int colIndex = clone.GetColIndexFromName(colName);

				for (int newRowIndex=0; newRowIndex<newCols.NumRows; newRowIndex++) {
					int rowIndex;
					try {
						rowIndex = clone.GetRowIndexFromId(newCols.GetRowId(newRowIndex));
					} catch {
						clone.AddRow(newCols.GetRowId(newRowIndex), newCols.GetRowName(newRowIndex));
						rowIndex = clone.GetRowIndexFromId(newCols.GetRowId(newRowIndex));
					}

					clone.SetDataPoint(rowIndex, colIndex, newCols.GetDataPoint(newRowIndex, newColIndex));
				}
			}
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failure when trying to merge " + newCols.GetType().ToString() + " `" + newCols.name + "' to " + GetType().ToString() + " `" + name + "'!\n  The " + GetType().ToString() + " `" + name + "' remains unchanged.");
		}

		Copy(clone);
		Trim();
	}

	/// <summary>
	/// Replaces each positive value with its logarithm in logBase, so 8 with base 2 becomes 3. Zero
	/// stays 0. NaN fails both comparisons and passes through unchanged. A negative value aborts
	/// the whole transform before anything is copied back.
	/// </summary>
	public void Log(int logBase) {
		DataSet clone = new DataSet(this);

		try {
			for (int col=0; col<NumCols; col++) {
				for (int row=0; row<NumRows; row++) {
					double value = clone.GetDataPoint(row, col);
					if (value > 0) {
                        value = Math.Log(value, logBase);
					} else if (value < 0) {
						throw new Exception("\n  Cannot perform log base " + logBase + " transformation with negative numbers");
					}
					clone.SetDataPoint(row, col, value);
				}
			}
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failed to perform log base "+logBase+" transformation on " + GetType().ToString() + " `" + name + "'!");
		}

		Copy(clone);
		Trim();
	}

	public void Average(DataGrouping dataGroups) {
		Average(dataGroups, false);
	}

	/// <summary>
	/// Replaces all columns with one column per unique descriptor of dataGroups. Each new column
	/// holds the per-row average of that descriptor's columns, which are read from this unchanged
	/// set while the results are written into the copy. Row ids and names are kept.
	/// </summary>
	public void Average(DataGrouping dataGroups, bool incZeros) {
		DataSet clone = new DataSet(this);
		// Index 0 is removed NumCols times because each removal shifts the remaining columns left.
		for (int col=0; col<NumCols; col++) {
			clone.RemoveColumn(0);
		}

		try {
			ArrayList uniqueDescriptors = dataGroups.GetUniqueDescriptors();

			foreach (string descriptor in uniqueDescriptors) {
				ArrayList columnNames = dataGroups.GetColumnsForDescriptor(descriptor);
				int newDataIndex = clone.AddColumn(descriptor);

				for(int row=0; row<NumRows; row++) {
					double sum = 0;
					int sumCount = 0;
					bool foundNumber = false;
					foreach (string name in columnNames) {
						int col = GetColIndexFromName(name);
						double dataPoint = GetDataPoint(row, col);
						// foundNumber is set when at least one value in the group is a number; if
						// every value is NaN the average stays NaN.
						if (!double.IsNaN(dataPoint)) {
							foundNumber = true;
							sum += dataPoint;
							// Unless incZeros is set, zeros add nothing to the sum and are left
							// out of the count, so 0, 4, 8 average to 6, not 4.
							if (incZeros||dataPoint != 0) {
								sumCount++;
							}
						}
					}
					// Without incZeros, a group whose values are all 0 has sumCount 0 and averages
					// to 0. A group whose values are all NaN averages to NaN. For example, 2 and
					// NaN give 2/1 = 2.
					double averageDataPoint;
					if (foundNumber) {
						averageDataPoint = 0;
					} else {
						averageDataPoint = double.NaN;
					}
					if (sumCount>0) {
						averageDataPoint = sum/sumCount;
					}

					clone.SetDataPoint(row, newDataIndex, averageDataPoint);
				}
			}
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failed to perform average transformation on " + GetType().ToString() + " `" + name + "'!");
		}

		Copy(clone);
		Trim();
	}

	public Score GeneratePercentage(DataGrouping grouping) {
		return GeneratePercentage(grouping, false);
	}

	/// <summary>
	/// Returns a Score with one row per row of this set, holding the fraction of counted values in
	/// the group 1 columns, in the group 2 columns and in all columns. Columns in any other group
	/// count only toward pctAll. For example, group 1 values 3, 0 and NaN without incZeros give
	/// 1/3.
	/// </summary>
	public Score GeneratePercentage(DataGrouping grouping, bool incZeros) {
		Score result = new Score();

		try {
			result.AddColumn("pctgrp1");
			result.AddColumn("pctgrp2");
			result.AddColumn("pctAll");

			for (int row=0; row<NumRows; row++) {
				int grp;
				double item;
				int sum1=0;
				int sum2=0;
				int sumAll=0;
				int grp1Items=0;
				int grp2Items=0;
				int grpAllItems=0;
				double grp1Mean=0;
				double grp2Mean=0;
				double grpAllMean=0;

				// Result rows get only this row's id and are added in the same order, so index row
				// lines up with this set.
				result.AddRow(GetRowId(row));

				for (int col=0; col<NumCols; col++) {
					grp = grouping.GetGroup(GetColumnName(col));
					item = GetDataPoint(row, col);

					if (grp == 1) {
						// Unless incZeros is set, zeros are not counted as present; NaN is never
						// counted, though it still adds to the item total.
						if (incZeros||item != 0) {
							if (!double.IsNaN(item)) {
								sum1++;
							}
						}
						grp1Items++;
					} else if (grp == 2) {
						if (incZeros||item != 0) {
							if (!double.IsNaN(item)) {
								sum2++;
							}
						}
						grp2Items++;
					}

					grpAllItems++;
					if (incZeros||item != 0) {
						if (!double.IsNaN(item)) {
							sumAll++;
						}
					}
				}

				// The division is done in double, so a group with no columns gives 0/0 = NaN
				// instead of throwing.
				grp1Mean = (double) sum1/(double) grp1Items;
				grp2Mean = (double) sum2/(double) grp2Items;
				grpAllMean = (double) sumAll/(double) grpAllItems;

				result.SetDataPoint(row, 0, grp1Mean);
				result.SetDataPoint(row, 1, grp2Mean);
				result.SetDataPoint(row, 2, grpAllMean);
			}
		} catch (Exception e) {
			// On failure the partial result is cleared; this data set keeps its data.
			result.Clear();
			throw new Exception(e.Message + "\n  Data percentage generation failed with " + GetType().ToString() + " `" + Name + "'!");
		}
		
		return result;
	}

	/// <summary>
	/// Pools every non-zero, non-NaN cell of all columns and splits the values by sign, giving the
	/// mean and the sample standard deviation (n - 1) for the positive values and for the negative
	/// values. Sums are kept in decimal. Casting a double outside decimal's range to decimal throws
	/// OverflowException.
	/// </summary>
	public void MeanStdev(out double posMean, out double posStdev, out double negMean, out double negStdev) {
		decimal posCountSum = 0;
		decimal negCountSum = 0;
		decimal posNum = 0;
		decimal negNum = 0;
		for (int i=0; i<NumCols; i++) {
			ArrayList currentData = (ArrayList) data[i];
			for (int j=0; j<NumRows; j++) {
				double item = (double) currentData[j];
				if ((!double.IsNaN(item)) && (item != 0)) {
					if (item > 0) {
						posNum += (decimal) item;
						posCountSum++;
					} else {
						negNum += (decimal) item;
						negCountSum++;
					}
				}
			}
		}
		// With no positive values posNum is still 0, so the mean is 0 instead of 0/0.
		if (posCountSum == 0) {
			posMean = (double) posNum;
		} else {
			posMean = (double) (posNum/(posCountSum));
		}
		if (negCountSum == 0) {
			negMean = (double) negNum;
		} else {
			negMean = (double) (negNum/(negCountSum));
		}

		decimal posDenom = 0;
		decimal negDenom = 0;
		for (int i=0; i<NumCols; i++) {
			ArrayList currentData = (ArrayList) data[i];
			for (int j=0; j<NumRows; j++) {
				double item = (double) currentData[j];
				if ((!double.IsNaN(item)) && (item != 0)) {
					if (item > 0) {
						posDenom += (decimal) Math.Pow((item - posMean), 2);
					} else {
						negDenom += (decimal) Math.Pow((item - negMean), 2);
					}
				}
			}
		}
		// A side with one value has n - 1 = 0, so the raw sum of squares is used, and that is 0. A
		// side with no values divides 0 by -1, so its deviation is also 0.
		double posDenomCount = (double) (posCountSum - 1);
		double negDenomCount = (double) (negCountSum - 1);
		if (posDenomCount != 0) {
			posStdev = Math.Sqrt((double) (posDenom/ ((decimal) posDenomCount)));
		} else {
			posStdev = Math.Sqrt((double) posDenom);
		}
		if (negDenomCount != 0) {
			negStdev = Math.Sqrt((double) (negDenom/ ((decimal) negDenomCount)));
		} else {
			negStdev = Math.Sqrt((double) negDenom);
		}

	}

	public InformationSet GenerateBasicStats() {
		return GenerateBasicStats(true);
	}

	/// <summary>
	/// Returns one row per column of this set, with ids 1, 2 and so on, holding its name,
	/// five-number summary, mean, sample deviation and the counts of NaN and zero values, all
	/// stored as strings. Without counted0, zeros are still counted in numZero but are left out of
	/// every other statistic.
	/// </summary>
	public InformationSet GenerateBasicStats(bool counted0) {
		InformationSet result = new InformationSet();
		result.Name = "Basic 4--with"+(counted0?" ":"out ")+"0s";
		result.AddColumn("column");
		result.AddColumn("min");
		result.AddColumn("q1");
		result.AddColumn("median");
		result.AddColumn("q3");
		result.AddColumn("max");
		result.AddColumn("mean");
		result.AddColumn("stdev");
		result.AddColumn("numNull");
		result.AddColumn("numZero");

		for (int col=0; col<NumCols; col++) {
			// nonNulls holds the values the statistics use: all non-NaN values, leaving out zeros
			// unless counted0 is set.
			ArrayList nonNulls = new ArrayList();
			int nulls = 0;
			int zeros = 0;
			double sumX = 0;
			double sumXsqr = 0;

			result.AddRow(col+1);
			result.SetDataPoint(col, 0, GetColumnName(col));
	
			for (int row=0; row<NumRows; row++) {
				double dataPoint = GetDataPoint(row, col);
				if (double.IsNaN(dataPoint)) {
					nulls++;
				} else {
					if (dataPoint == 0) {
						zeros++;
						if (counted0) {
							sumX += dataPoint;
							sumXsqr += dataPoint * dataPoint;
							nonNulls.Add(dataPoint);
						}
					} else {
						sumX += dataPoint;
						sumXsqr += dataPoint * dataPoint;
						nonNulls.Add(dataPoint);
					}
				}
			}
			nonNulls.Sort();

			result.SetDataPoint(col, 8, nulls.ToString());
			result.SetDataPoint(col, 9, zeros.ToString());
	
			ArrayList quartiles = new ArrayList();
			for (int num=1; num<4; num++) {
				// This is the zero-based rank (n + 1) * k / 4 - 1, read with linear interpolation.
				// For [1, 2, 3, 4], Q1 has rank 0.25 and gives 1.25, the median has rank 1.5 and
				// gives 2.5, and Q3 has rank 2.75 and gives 3.75. The (int) cast truncates toward
				// zero, so a rank of -0.5 reads element 0 with a negative fraction.
				double rankIterator = (nonNulls.Count+1)*num/4.0-1;
				int rankIteratorFloor = (int) rankIterator;
				double rankDiff = rankIterator-rankIteratorFloor;
				double rankStep = 0;
				// The next element is read only when there is a fractional part and it exists, so
				// too few values give the nearest available value and no values give NaN.
				if (rankDiff>0 && rankIteratorFloor+1 < nonNulls.Count) {
					rankStep = ((double) nonNulls[rankIteratorFloor+1])-((double) nonNulls[rankIteratorFloor]);
				}
				quartiles.Add(nonNulls.Count == 0 ? double.NaN : ((double) nonNulls[rankIteratorFloor])+rankStep*rankDiff);
			}
			// Min and max come from the sorted list; a column with no counted values gives NaN.
			result.SetDataPoint(col, 1, (nonNulls.Count == 0 ? double.NaN : nonNulls[0]).ToString());
			result.SetDataPoint(col, 5, (nonNulls.Count == 0 ? double.NaN : nonNulls[nonNulls.Count-1]).ToString());
			result.SetDataPoint(col, 2, quartiles[0].ToString());
			result.SetDataPoint(col, 3, quartiles[1].ToString());
			result.SetDataPoint(col, 4, quartiles[2].ToString());
			// With no counted values this is 0/0, which gives NaN.
			double mean = sumX/(nonNulls.Count);
	
			result.SetDataPoint(col, 6, mean.ToString());
			// This is the sample deviation from the sums. For [1, 2, 3] it is (14 - 36/3) / 2 = 1,
			// so 1. With exactly one value it is 0/0, which gives NaN.
			result.SetDataPoint(col, 7, Math.Sqrt((sumXsqr-(sumX*sumX)/(nonNulls.Count))/(nonNulls.Count-1)).ToString());
		}

		return result;
	}

	// ---------------------------- I/O METHODS ----------------------------------

	public void SaveEisens(string fileName, DataGrouping grouping) {
		// Writes the data with only the columns whose group is non-zero. The header is "id"
		// followed by each column name padded with '-' and tagged with its group. Each row is the
		// name (or "_" plus the id when the name is empty), then "--" and the id, then the values.
		try {
			FileStream outStream;
			try {
				outStream = new FileStream(fileName, FileMode.Create);
			} catch (Exception e) {
				throw new Exception(e.Message + "\n  Unable to open a stream to the file `" + fileName + "'!");
			}

			StreamWriter outWriter;
			try {
				outWriter = new StreamWriter(outStream);
			} catch (Exception e) {
				outStream.Close();
				throw new Exception(e.Message + "\n  Unable to open the file `" + fileName + "' for writing!");
			}
			// Delimiter picks the separator character from fileName.
			string delim = Delimiter(fileName).ToString();

			outWriter.Write("id");
			// Names are padded to the longest grouped name. For example, "a" in group 1 and "bcd"
			// in group 2 become "a----1" and "bcd----2". A group other than 1 or 2 gets no dashes
			// after the padding.
			int maxColNameLength = 0;
			foreach (string colName in colNames) {
				if (grouping.GetGroup(colName) != 0 && colName.Length > maxColNameLength) {
					maxColNameLength = colName.Length;
				}
			}
			string colname = "";
			string separator = "--";
			for (int col=0; col<NumCols; col++) {
				int group = grouping.GetGroup(GetColumnName(col));
				// Group-0 columns are left out here as in the data rows below.
				if (group == 0) {
					continue;
				}
				colname = GetColumnName(col).PadRight(maxColNameLength, '-');
				outWriter.Write(delim + colname);
				if (group == 1) {
					outWriter.Write(separator);
				} else if (group == 2) {
					outWriter.Write(separator + separator);
				}
				outWriter.Write(group);
			}

			outWriter.WriteLine();
			for (int row=0; row<NumRows; row++) {
				if (GetRowName(row) == "") {
					outWriter.Write("_" + GetRowId(row));
				} else {
					outWriter.Write(GetRowName(row));
				}
				outWriter.Write(separator+GetRowId(row));
				for (int col=0; col<NumCols; col++) {
					// Columns whose group is 0 are left out of the data rows, as of the header.
					if (grouping.GetGroup((string) colNames[col]) != 0) {
						double value = GetDataPoint(row, col);
						if (double.IsNaN(value)) {
							outWriter.Write(delim+".");
						} else {
							outWriter.Write(delim + value);
						}
					}
				}
				outWriter.WriteLine();
			}

			// The writer is closed before its stream so that buffered text is flushed first.
			outWriter.Close();
			outStream.Close();
		} catch (Exception e) {
			throw new Exception(e.Message + "\n Failed to write " + GetType().ToString() + "'" + name + "to the file '" + fileName + "'!");
		}
	}

	/// <summary>
	/// Expects a header line whose first two fields are skipped and whose remaining fields name the
	/// columns. Each later line is a name, an integer id and one value per column, with "." read as
	/// NaN. The set is cleared first, so on a failure it keeps whatever rows were read before the
	/// error. Trim runs only on success.
	/// </summary>
	public override void Load(string fileName) {
		try {
			Clear();
			FileStream inStream;
			try {
				inStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			} catch (Exception e) {
				throw new Exception(e.Message + "\n  Unable to open a stream to the file `" + fileName + "'!");
			}
			StreamReader inReader;
			try {
				inReader = new StreamReader(inStream);
			} catch (Exception e) {
				inStream.Close();
				throw new Exception(e.Message + "\n  Unable to open the file `" + fileName + "' for reading!");
			}

			string currentLine;
			// An empty file makes ReadLine return null, and Split on it throws. The outer catch
			// reports that as a load failure.
			currentLine = inReader.ReadLine();
			char delim = Delimiter(fileName);
			char[] delimArray = new char[] { delim };
			string[] headerItems = currentLine.Split(delimArray);
			for (int i=2; i<headerItems.Length; i++) {
				AddColumn(headerItems[i]);
			}

			// FileInfo.Name drops the directory, so the set is named after the file alone.
			Name = (new FileInfo(fileName)).Name;


			int row = 0;
			double dataPoint = 0;
			while ((currentLine = inReader.ReadLine()) != null) {
				string[] items = currentLine.Split(delimArray);
				int id;
				try {
					// A line with fewer than two fields makes items[1] throw, which is reported
					// the same way as a bad id.
					id = int.Parse(items[1]);
				} catch (Exception e) {
					inReader.Close();
					inStream.Close();
					throw new Exception(e.Message + "\n  Format of row Id in the file `" + fileName + "' is not correct!\nError on row num:" + row);
				}
				// The row is added before its field count is checked, so a short or long line
				// leaves that row in place when the error is thrown.
				AddRow(id, items[0]);
				if (NumCols != items.Length-2) {
					inReader.Close();
					inStream.Close();
					throw new Exception( "\n  Number of values in row `" + items[0] + "' is not equal to the number of columns in file `" + fileName + "'!");
				}
				for (int col=0; col<items.Length-2; col++) {
					if (items[col+2] == ".") {
						SetDataPoint(row, col, double.NaN);
					} else {
						try {
							// double.Parse follows the current culture's number format.
							dataPoint = double.Parse(items[col+2]);
						} catch (Exception e) {
							inReader.Close();
							inStream.Close();
							throw new Exception( e.Message + "\n  Data format of the file `" + fileName + "' is not correct!\nError at: " + row + ", " + col);
						}
						SetDataPoint(row, col, dataPoint);
					}
				}
				row++;
			}

			inReader.Close();
			inStream.Close();
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failed to load a " + GetType().ToString() + " from the file `" + fileName + "'!");
		}

		Trim();
	}

	/// <summary>
	/// Reads the header, then skips firstLine - 1 data lines and reads at most numLines more,
	/// stopping at end of file. For example, firstLine 3 and numLines 2 load the third and fourth
	/// data lines. Row indices start again at 0 for the window.
	/// </summary>
	public void LoadPart(string fileName, int firstLine, int numLines) {
		if ((firstLine < 1) || (numLines < 1)) {
			return;
		}

		try {
			Clear();
			FileStream inStream;
			try {
				inStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			} catch (Exception e) {
				throw new Exception(e.Message + "\n  Unable to open a stream to the file `" + fileName + "'!");
			}
			StreamReader inReader;
			try {
				inReader = new StreamReader(inStream);
			} catch (Exception e) {
				inStream.Close();
				throw new Exception(e.Message + "\n  Unable to open the file `" + fileName + "' for reading!");
			}

			string currentLine;
			currentLine = inReader.ReadLine();
			char delim = Delimiter(fileName);
			char[] delimArray = new char[] { delim };
			string[] headerItems = currentLine.Split(delimArray);
			for (int i=2; i<headerItems.Length; i++) {
				AddColumn(headerItems[i]);
			}

			Name = (new FileInfo(fileName)).Name;


			int row = 0;
			double dataPoint = 0;
			// Skipped lines are not checked. Past the end of the file ReadLine keeps returning
			// null, and the read loop below stops at once.
			for (int i=1; i<firstLine; i++) {
				currentLine = inReader.ReadLine();
			}
			for (int l=0; l<numLines; l++) {
				currentLine = inReader.ReadLine();
				if (currentLine == null) {
					break;
				}
				string[] items = currentLine.Split(delimArray);
				int id;
				try {
					id = int.Parse(items[1]);
				} catch (Exception e) {
					inReader.Close();
					inStream.Close();
					throw new Exception(e.Message + "\n  Format of row Id in the file `" + fileName + "' is not correct!");
				}
				AddRow(id, items[0]);
				if (NumCols != items.Length-2) {
					inReader.Close();
					inStream.Close();
					throw new Exception( "\n  Number of values in row `" + items[0] + "' is not equal to the number of columns in file `" + fileName + "'!");
				}
				for (int col=0; col<items.Length-2; col++) {
					if (items[col+2] == ".") {
						SetDataPoint(row, col, double.NaN);
					} else {
						try {
							dataPoint = double.Parse(items[col+2]);
						} catch (Exception e) {
							inReader.Close();
							inStream.Close();
							throw new Exception( e.Message + "\n  Data format of the file `" + fileName + "' is not correct!");
						}
						SetDataPoint(row, col, dataPoint);
					}
				}
				row++;
			}

			inReader.Close();
			inStream.Close();
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failed to load a " + GetType().ToString() + " from the file `" + fileName + "'!");
		}

		Trim();
	}

	/// <summary>
	/// Writes the layout that Load reads: a "name", "id" and column-name header, then one line per
	/// row with "." for NaN. Each row starts with WriteLine, so the file has no trailing newline.
	/// An empty name is written as "_" plus the id and reads back under that name.
	/// </summary>
	public override void Save(string fileName, string delim) {
		try {
			FileStream outStream;
			try {
				outStream = new FileStream(fileName, FileMode.Create);
			} catch (Exception e) {
				throw new Exception(e.Message + "\n  Unable to open a stream to the file `" + fileName + "'!");
			}

			StreamWriter outWriter;
			try {
				outWriter = new StreamWriter(outStream);
			} catch (Exception e) {
				outStream.Close();
				throw new Exception(e.Message + "\n  Unable to open the file `" + fileName + "' for writing!");
			}

			outWriter.Write("name"+delim+"id");
			for (int col=0; col<NumCols; col++) {
				outWriter.Write(delim + GetColumnName(col));
			}
			for (int row=0; row<NumRows; row++) {
				outWriter.WriteLine();
				if (GetRowName(row) == "") {
					outWriter.Write("_" + GetRowId(row));
				} else {
					outWriter.Write(GetRowName(row));
				}
				outWriter.Write(delim+GetRowId(row));
				for (int col=0; col<NumCols; col++) {
					double dataPoint = GetDataPoint(row, col);
					if (double.IsNaN(dataPoint)) {
						outWriter.Write(delim+".");
					} else {
						outWriter.Write(delim + dataPoint);
					}
				}
			}

			outWriter.Close();
			outStream.Close();
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failed to write " + GetType().ToString() + " `" + name + "' to the file `" + fileName + "'!");
		}
	}

	/// <summary>
	/// Returns the column names from the file's first line, skipping its first two fields. The line
	/// is split on tab or space whatever the file name, and runs of separators produce empty
	/// entries. FileShare.None makes the open fail while another handle has the file open.
	/// </summary>
	public static ArrayList GetDataSetHeader(string fileName) {
		if (fileName==null || fileName=="") {
			throw new Exception("\n  The file `"+fileName+"' does not exist\n");
		}

		ArrayList arrRet = new ArrayList();
		try {
			FileStream inStream;
			try {
				inStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
			} catch (Exception e) {
				throw new Exception(e.Message + "\n  Unable to open a stream to the file `" + fileName + "'!");
			}
			StreamReader inReader;
			try {
				inReader = new StreamReader(inStream);
			} catch (Exception e) {
				inStream.Close();
				throw new Exception(e.Message + "\n  Unable to open the file `" + fileName + "' for reading!");
			}

			string currentLine;
			currentLine = inReader.ReadLine();
			char[] delimArray = new char[] { '\t' , ' ' };
			string[] headerItems = currentLine.Split(delimArray);
			for (int i=2; i<headerItems.Length; i++) {
				arrRet.Add(headerItems[i]);
			}
			
			inReader.Close();
			inStream.Close();
		} catch (Exception e) {
			throw new Exception(e.Message + "\n  Failed to load the header from file `" + fileName + "'!");
		}

		return arrRet;
	}

	/// <summary>
	/// Returns a new set whose rows are reordered by the 1-based "rank" column of rankedValues,
	/// where row i of rankedValues gives the rank of row i of this set. For example, ranks 2, 1, 3
	/// swap the first two rows. If the rank lookup throws, this same instance is returned. A rank
	/// outside 1 to NumRows indexes past the arrays and throws.
	/// </summary>
	public DataSet SortByRank(Score rankedValues) {
		// perform no sorting if 'rank' is not a column in the score
		int rankColIndex = 0;
		try {
			rankColIndex = rankedValues.GetColIndexFromName("rank");
		} catch (Exception) {
			return this;
		}

		DataSet clone = new DataSet();

		clone.rowIds = new ArrayList(NumRows);
		clone.rowNames = new ArrayList(NumRows);
		clone.Name = Name;

		ArrayList sortedData = new ArrayList(NumCols);
		for (int i=0; i<colNames.Count; i++) {
			string val = (string) colNames[i];
			// ArrayList.Add returns the new position, so each column name maps to its own index.
			clone.colIndices.Add(val, clone.colNames.Add(val));
			sortedData.Add(new double[NumRows]);
			clone.data.Add(new ArrayList(NumRows));
		}
		// These placeholders are needed because the ArrayList indexer cannot extend a list, and
		// rows are written by rank position below.
		for (int i=0; i<NumRows; i++) {
			clone.rowIds.Add(null);
			clone.rowNames.Add(null);
		}
		for (int i=0; i<NumRows; i++) {
			int rank = ((int) rankedValues.GetDataPoint(i, rankColIndex))-1;
			for (int j=0; j<NumCols; j++) {
				((double[]) sortedData[j])[rank] = GetDataPoint(i, j);
			}
			int tmpRowId = (int) rowIds[i];
			clone.rowIds[rank] = tmpRowId;
			clone.rowIndices.Add(tmpRowId, rank);
			clone.rowNames[rank] = GetRowName(i);
		}
		// Each column's sorted array is copied into its list in rank order.
		for (int i=0; i<NumCols; i++) {
			((ArrayList) clone.data[i]).AddRange((double[]) sortedData[i]);
		}

		return clone;
	}

	/// <summary>
	/// Unlike the public Filter, this returns a new set holding only the listed rows in list order,
	/// leaving this set unchanged. An empty list, or one whose first element is neither int nor
	/// string, gives a set with the columns and no rows.
	/// </summary>
	DataSet IDataSet.Filter(ArrayList rowList) {
		DataSet retSet = new DataSet();
		for (int i=0; i<NumCols; i++)
		   retSet.AddColumn(GetColumnName(i));

		if (rowList.Count > 0) {
			try {
				if (rowList[0] is int) {
					foreach (int rowId in rowList) {
						int rowIndex = GetRowIndexFromId(rowId);
						int addedRowIndex = retSet.AddRow(rowId, GetRowName(rowIndex));
						for (int j=0; j<NumCols; j++) {
							retSet.SetDataPoint(addedRowIndex, j, GetDataPoint(rowIndex, j));
						}
					}
				}
				else if (rowList[0] is string) {
					foreach (string rowName in rowList) {
						int rowIndex = GetRowIndexFromName(rowName);
						int addedRowIndex = retSet.AddRow(GetRowId(rowIndex), rowName);
						for (int j=0; j<NumCols; j++) {
							retSet.SetDataPoint(addedRowIndex, j, GetDataPoint(rowIndex, j));
						}
					}
				}
			} catch (Exception e) {
				throw new Exception(e.Message + "\n  Failure when trying to filter rows in " + GetType().ToString() + " `" + name + "'!");
			}
		}

		return retSet;
	}

	/// <summary>
	/// Transforms and saves a copy through the base one-argument Save and returns that copy, so
	/// this set is unchanged.
	/// </summary>
	IDataSet IDataSet.Log(string fileName, int logBase) {
		DataSet returnDataset = new DataSet(this);
		returnDataset.Log(logBase);
		returnDataset.Save(fileName);
		return returnDataset;
	}

	/// <summary>
	/// Averages and saves a copy, leaving this set unchanged. The averaging leaves out zeros.
	/// </summary>
	IDataSet IDataSet.Average(string fileName, DataGrouping datagroups) {
		DataSet returnDataset = new DataSet(this);
		returnDataset.Average(datagroups);
		returnDataset.Save(fileName);
		return returnDataset;
	}

	/// <summary>
	/// Same as the overload above, with incZeros passed through to Average.
	/// </summary>
	IDataSet IDataSet.Average(string fileName, DataGrouping datagroups, bool incZeros) {
		DataSet returnDataset = new DataSet(this);
		returnDataset.Average(datagroups, incZeros);
		returnDataset.Save(fileName);
		return returnDataset;
	}

	/// <summary>
	/// These explicit members pass straight through to the class's own members of the same name.
	/// </summary>
	string IDataSet.Name {
		get {return Name;}
		set {Name = value;}
	}

	int IDataSet.NumRows {
		get {return NumRows;}
	}

	int IDataSet.NumCols {
		get {return NumCols;}
	}

	string IDataSet.GetColumnName(int i) {
		return GetColumnName(i);
	}

	int IDataSet.GetColIndexFromName(string name) {
		return GetColIndexFromName(name);
	}

	int IDataSet.GetRowId(int rowIndex) {
		return GetRowId(rowIndex);
	}

	int IDataSet.GetRowIndexFromId(int rowId) {
		return GetRowIndexFromId(rowId);
	}
}
}
