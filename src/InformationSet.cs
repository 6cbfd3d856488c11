using System;
using System.Windows.Forms;
using System.IO;
using System.Collections;

namespace Zalbetia {
	/// <summary>Class for storing a set of observations for a group of individuals.</summary>
	/// <remarks>Data elements are stored in rows and columns. A row consists of a set of 
	/// observations for one individual. The columns correspond to covariates or 
	/// characteristics observed for each individual.</remarks>
	[Serializable]
	public class InformationSet : DataContainer {

		/// <summary>Constructs object of type InformationSet</summary>
		/// <seealso cref="InformationSet" />
		public InformationSet() : base() { }

		/// <summary>Copy constructor</summary>
		public InformationSet(InformationSet cloneMe) : base(cloneMe) { }

		/// <summary>Constructs an InformationSet from a file</summary>
		/// <param name="fileName">name of input file containing tab or comma-delimited text</param>
		/// <seealso cref="Load" />
		public InformationSet(string fileName) : base() { Load(fileName); }
	
		/// <summary>Copies the current instance of InformationSet.</summary>
		/// <remarks>The copy can later be changed without changing the original.</remarks>
		/// <returns>an exact duplicate of the instance on which it is invoked</returns>
		public InformationSet Copy() {
			return new InformationSet(this);
		}

		/// <summary>sets value at specified location to a string value</summary>
		/// <remarks>Rows and columns are indexed starting at 0.</remarks>
		public void SetDataPoint(int rowIndex, int colIndex, string newValue) {
			this.SetDataObject(rowIndex, colIndex, newValue);
		}

		/// <summary>gets value at specified location</summary>
		/// <remarks>Rows and columns are indexed starting at 0.</remarks>
		public string GetDataPoint(int rowIndex, int colIndex) {
			string retValue;
			retValue = this.GetDataObject(rowIndex, colIndex).ToString();
			return retValue;
		}

		/// <summary>Loads data from a text file into an InformationSet</summary>
		/// <param name="fileName">name of input file containing tab or comma-delimited text</param>
		/// <seealso cref="Save" />
		/// <seealso cref="InformationSet" />
		public override void Load(string fileName) {
			char delim;
			string line;
			string[] items;
			// Closed in the finally below, on failure as well.
			FileStream fileStream = null;
			StreamReader reader;
			char[] charDelim;
			int row;
			string[] items2;
			int j;
			int col;
			string value;
			try {
				// First remove any existing data (except for the name)
				Clear();
				delim = '\t';
				// Open the file for reading
				try {
					fileStream = new FileStream(fileName, FileMode.Open, 
						FileAccess.Read, FileShare.Read);
				}
				catch (Exception err) { throw new Exception(err.Message + "\n  " + 
						"Unable to open a stream to the file `" + fileName + "'!"); }
				try { reader = new StreamReader(fileStream); } 
				catch (Exception err) { fileStream.Close(); throw new Exception(err.Message + "\n  " + 
						"Unable to open the file `" + fileName + "' for reading!"); }
				// Read the a first line (labels)
				line = reader.ReadLine();
				// The last three characters choose the delimiter, compared case-sensitively; any
				// other ending keeps tab. A name shorter than three characters throws here, and
				// the outer catch wraps it.
				if (fileName.Substring(fileName.Length - 3, 3) == "txt") {
					delim = '\t';
				}
				if (fileName.Substring(fileName.Length - 3, 3) == "csv") {
					delim = ',';
				}
				charDelim = new char[] {delim};
				// An empty file leaves line null, so Split throws and the load fails after Clear
				// has already emptied the set.
				items = line.Split(charDelim);
				// Create a column for each element found on the first line
				for (int i = 0; i < items.Length; i++) {
					// Every label becomes a column, so a trailing delimiter on the header adds a
					// column with an empty name.
					AddColumn(items[i]);
				}
				// Use the file name as the name of the data set
				this.Name = new FileInfo(fileName).Name;
				row = 0;
				// Read data array from a file
				while ((line = reader.ReadLine()) != null) {
					// Split the row into string array items
					items = line.Split(charDelim);
					// The row is added before its values are checked, so a later failure leaves a
					// partly filled set.
					AddRow(row);
					// A short row is padded with NaN; a long one is refused below.
					if (this.NumCols > items.Length) {
						items2 = new string[this.NumCols];
						for (j = 0; j < this.NumCols; j++) {
							if (j < items.Length) {
								items2[j] = items[j];
							} else { items2[j] = "NaN"; }
						}
						items = items2;
					}
					else if (items.Length > this.NumCols) {
						reader.Close();
						fileStream.Close();
						throw new Exception("\n  Number of values in row '" + items[0] +
							"' is greater than the number of columns in file '" + fileName + "'!");
					}
					// Copy data from the items into the data array
					for (col = 0; col < items.Length; col++) {
						value = items[col];
						// A lone "." marks a missing value on input; Save writes "NaN" back out as
						// ".".
						if (value == ".") {
							value = "NaN";
						}
						SetDataPoint(row, col, value);
					}
					row++;
				}
				// Close the stream and file
				reader.Close();
				fileStream.Close();
			}
			catch (Exception err) { 
				throw new Exception(err.Message + "\n  Failed to load a " + this.GetType().ToString() +
					" from the file `" + fileName + "'!"); 
			}
			finally {
				if (fileStream != null) {
					fileStream.Close();
				}
			}
		}

		/// <summary>Saves an InformationSet to a file</summary>
		/// <param name="fileName">name of output file to contain tab or comma-delimited text</param>
		/// <param name="delim">delimiter between fields in output file (either "\t" or ",")</param>
		/// <seealso cref="Load" />
		/// <seealso cref="InformationSet" />
		public override void Save(string fileName, string delim) {
			try {
				FileStream fileStream;
				try { fileStream = new FileStream(fileName, FileMode.Create); } 
				catch (Exception err) { throw new Exception(err.Message + "\n  " + 
						"Unable to open a stream to the file `" + fileName + "'!"); }
				StreamWriter writer;
				try { writer = new StreamWriter(fileStream); } 
				catch (Exception err) { fileStream.Close(); throw new Exception(err.Message + "\n  " + 
					"Unable to open the file `" + fileName + "' for writing!"); }
				// The header row is written in column order, with the delimiter only between names
				// and never trailing.
				for (int j = 0; j < this.NumCols; j++) {
					if (j == 0) {
						writer.Write(this.GetColumnName(j));
					}
					else {
						writer.Write(delim + this.GetColumnName(j));
					}
				}
				writer.Write(Environment.NewLine);
				for (int i = 0; i < this.NumRows; i++) {
					for (int j = 0; j < this.NumCols; j++) {
						string value = GetDataPoint(i, j);
						if (value == "NaN") {
							value = ".";
						}
						if (j == 0) {
							writer.Write(value);
						}
						else {
							writer.Write(delim + value);
						}
					}
					writer.Write(Environment.NewLine);
				}
				writer.Close();
				fileStream.Close();
			}
			catch (Exception err) {
				throw new Exception(err.Message + "\n  Failed to write " + this.GetType().ToString() +
					" `" + this.name + "' to the file `" + fileName + "'!"); }
		}

		/// <summary>
		/// Searches column 0 for an exact, case-sensitive match and returns the first matching row;
		/// throws if none is found.
		/// </summary>
		public int GetRowIndexFromId(string id) {
			bool found = false;
			int rowIndex = 0;
			for (rowIndex = 0; rowIndex < NumRows; rowIndex++) {
				if (GetDataPoint(rowIndex, 0).Equals(id)) { found = true; break; }
			}
			if (found) { return rowIndex; }
			throw (new Exception("\n Error in InformationSet: Row with specified Column ID " + id + " not found"));
		}

		/// <summary>
		/// Returns a new list, so changes to it do not alter the set's own list of row ids.
		/// </summary>
		public ArrayList GetRowIds() {
			return new ArrayList(rowIds);
		}

		private void GenerateSurvivalTime(ArrayList beginDate, ArrayList endDate) {
			int timeColIndex = -1;
			try {
				// If anything fails after the column is added, the catch removes it again so the
				// set keeps its earlier shape.
				timeColIndex = AddColumn("time");
				for (int r = 0; r < NumRows; r++) {
				}
			} catch (Exception err) { 
				try { if (timeColIndex > -1) { RemoveColumn(timeColIndex); } }
				catch { }
				throw new Exception(err.Message + "\n  Error computing time variable in " +
					this.GetType().ToString() + " `" + name + "'!");
			}
		}

	} // End class InformationSet
}
