using System;
using System.IO;
using System.Collections;
using System.Runtime;
using System.Windows.Forms;

namespace Zalbetia
{
	/// <summary>
	/// A collection of data, a table where columns contain samples and rows contain data
	/// for all samples at a single data point.  Data are stored to memory as they are last
	/// read/written.  This reduces the amount of file access and speeds up processing.  
	/// This dataset is read only, use a DataSet if you must write changes.
	/// </summary>
	[Serializable()]
	public class MemoryMapDataSet : IDataSet
	{
		#region Class Members
		protected ArrayList bufferData;
		protected SortedList bufferIds;
		protected string path;
		protected FileStream fileStream;
		protected StreamReader streamReader;
		protected ArrayList rowPositions = new ArrayList();
		protected int bufferSize = 20;
		protected char delim;

		protected string name;
		protected ArrayList colNames = new ArrayList();
		protected SortedList colIndices = new SortedList();
		protected ArrayList rowIds = new ArrayList();
		protected SortedList rowIndices = new SortedList();
		protected ArrayList rowNames = new ArrayList();
		protected SortedList rowIndices2 = new SortedList();
		#endregion

		/// <summary>
		/// Allocates a new instance of a data set
		/// </summary>
		public MemoryMapDataSet()
		{}

		/// <summary>
		/// Opens a .  Format[name<tab>id<tab>sample1<tab>sample2<tab>...
		/// </summary>
		/// <param name="fileName"></param>
		public MemoryMapDataSet(string fileName) : this(fileName, 20)
		{}

		public MemoryMapDataSet(string fileName, int setBuffer)
		{
		path = fileName;
		try
		{
			// Opened read-only with a tiny buffer because rows are fetched by random seeks rather
			// than streamed.
			fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, 8);
		}
		catch(Exception e)
		{
			throw(new Exception(e.Message + "\n  Unable to open a stream to the file `" + fileName + "'!"));
		}

		try
		{
			streamReader = new StreamReader(fileStream);
		}
		catch(Exception e)
		{
			fileStream.Close();
			throw(new Exception(e.Message + "\n  Unable to open the file `" + fileName + "' for reading!"));
		}

		bufferSize = setBuffer;
		bufferIds = new SortedList(bufferSize);
		bufferData = new ArrayList(bufferSize);


		string line;
		string[] arr;
		long position;
		int skip, i;
		int index;
		int rowIndex;
		long s;
		try
		{
			skip = 2;
			delim = '\t';
			// Only the last three characters of the name decide the delimiter; anything other than
			// "csv" is read as tab-separated.
			if ((fileName.Substring(fileName.Length-3, 3) == "txt")) {delim = '\t';}
			if ((fileName.Substring(fileName.Length-3, 3) == "csv")) {delim = ',';}

			// get the name of the file
			Name = new FileInfo(fileName).Name;

			fileStream.Seek(0, SeekOrigin.Begin);
			// read in the column names

			line = streamReader.ReadLine();
			position = line.Length;
			arr = line.Split(delim);
			for (i = 2; i < arr.Length; i++) {AddColumn(arr[i]);}

            // Moves past the header by character count from the start of the file to peek at the
            // line terminator bytes; this assumes one byte per character, so offsets computed here
            // hold only for single-byte text.
            fileStream.Seek(line.Length, SeekOrigin.Begin);
			streamReader.DiscardBufferedData();
			i = fileStream.ReadByte();
			s = fileStream.ReadByte();
			// CRLF gives a terminator width of 2, a lone LF or CR gives 1; if neither matches, the
			// default of 2 stays. Every later row offset adds this same width, so mixed line
			// endings shift all positions.
			if (i == 0x0d && s == 0x0a) {skip = 2;}
			else if (i == 0x0a || i == 0x0d) {skip = 1;}
			position += skip;

			// The reader has buffered ahead, so its position is not the file position; each seek
			// must be followed by DiscardBufferedData or the next ReadLine returns stale text.
			fileStream.Seek(position, SeekOrigin.Begin);
			streamReader.DiscardBufferedData();


			rowIndex = 0;
			while((line = streamReader.ReadLine()) != null)
			{
				// Records the byte offset where this row starts, for example a 30-character header
				// with CRLF puts row 0 at 32 and, if row 0 is 40 characters, row 1 at 74.
				rowPositions.Add(position);
				position += (line.Length + skip);

				arr = line.Split(delim);

				// The second field must be an integer id; the first field is the row name and the
				// rest are sample values.
				try{index = Int32.Parse(arr[1]);}
				catch(Exception e2)
				{
					streamReader.Close();
					fileStream.Close();
					throw(new Exception(e2.Message + "\n  Format of row Id in the file `" + fileName + "' is not correct!\nError on row num:" + rowIndex));
				}
				// Row is indexed before its width is checked, so a failing file leaves a partly
				// built index, but the constructor throws anyway.
				AddRow(index, arr[0]);
        
				if (NumCols != arr.Length - 2)
				{
					streamReader.Close();
					fileStream.Close();
					throw(new Exception("\n  Number of values in row `" + 
						arr[0] + "' is not equal to the number of columns in file `" 
						+ fileName + "'!"));
				}

				// Values are only validated here, not stored; "." marks a missing value and is
				// accepted, while any other token must parse as a double.
				for (s=2; s<arr.Length; ++s)
				{
					if (arr[s] != ".")
					{
						try{double.Parse(arr[s]);}
						catch(Exception e3)
						{
							streamReader.Close();
							fileStream.Close();
							throw(new Exception(e3.Message + "\n  Data format of the file `" + fileName + "' is not correct!\nError at: " + rowIndex + ", " + s));
						}
					}
				}
				rowIndex++;
            
				// Re-seeks to the computed offset each row so the reader's read-ahead never drifts
				// from the stored positions.
				fileStream.Seek(position, SeekOrigin.Begin);
				streamReader.DiscardBufferedData();
			}
		}
		catch(Exception e)
		{
			streamReader.Close();
			fileStream.Close();
			throw(new Exception(e.Message + "\n  Failed to create a " + GetType().ToString() + " from the file `" + fileName + "'!"));
		}
	}//constructor custom

	public MemoryMapDataSet(MemoryMapDataSet cloneMe)
	{
		path = cloneMe.path;
		name = cloneMe.name;
		delim = cloneMe.delim;

		colNames = new ArrayList(cloneMe.colNames);
		colIndices = new SortedList(cloneMe.colIndices);

		rowNames = new ArrayList(cloneMe.rowNames);
		rowIds = new ArrayList(cloneMe.rowIds);

		rowIndices = new SortedList(cloneMe.rowIndices);
		rowIndices2 = new SortedList(cloneMe.rowIndices2);

		rowPositions = new ArrayList(cloneMe.rowPositions);
		bufferSize = cloneMe.bufferSize;
		bufferIds = new SortedList(bufferSize);
		bufferData = new ArrayList(bufferSize);
		// The clone shares the same path but opens its own stream, so the two instances seek
		// independently; its buffer starts empty.
		fileStream = new FileStream(cloneMe.path, FileMode.Open, FileAccess.Read, FileShare.Read, 8);
		streamReader = new StreamReader(fileStream);

	}

		#region Public Properties
		/// <summary>
		/// Get or set the name of the ExperimentData.
		/// </summary>
		public string Name{get{return name;} set{name = value;}}
		/// <summary>
		/// Gets the number of rows in the ExperimentData.
		/// </summary>
		public int NumRows{get{return rowIds.Count;}}
		/// <summary>
		/// Gets the number of columns in the ExperimentData.
		/// </summary>
		public int NumCols{get{return colNames.Count;}}
		#endregion
		#region Public Row and Column Methods
		// Throw on failures

		#region AddColumn
		/// <summary>
		/// Creates a column with the given name, stored at the end of MyMatrix.
		/// </summary>
		/// <param name="colName">Column's name.</param>
		/// <returns>Returns the column's index.</returns>
		protected int AddColumn(string colName)
		{
			int index;
			try
			{
				if (colNames.Contains(colName))
					throw(new Exception("\n  Duplicate name when trying to add the column `" + colName + "' to " + GetType().ToString() + " `" + Name + "'!"));

				index = colNames.Add(colName);
				colIndices.Add(colName, index);
			}
			catch(Exception e)
			{
				throw(new Exception(e.Message + "\n  Failure when trying to add column `" + colName + "' to " + GetType().ToString() + " `" + Name + "'!"));
			}
			return index;
		}
		#endregion
		#region GetColumnName
		/// <summary>
		/// Gets the name of the column at the given index.
		/// </summary>
		/// <param name="colIndex">Index of the column whose name is to be retrieved.</param>
		/// <returns>Returns column's name.</returns>
		public string GetColumnName(int colIndex)
		{
			try
			{
				return (string)colNames[colIndex];
			}
			catch(Exception e)
			{
				throw(new Exception(e.Message + "\n  Failure when trying to access a column at index " + colIndex + " in " + GetType().ToString() + " `" + Name + "'!"));
			}
		}//GetColumnName
		/// <summary>
		/// Sets the name of the column at the given index
		/// </summary>
		/// <param name="colIndex">Index of the column to be renamed</param>
		/// <param name="name">New name that the column will be given.</param>
		public void SetColumnName(int colIndex, string name)
		{
			if (colNames.Contains(name)) throw(new Exception("\n  Duplicate name when trying to set the column name to `" + name + "' at index " + colIndex + " in " + GetType().ToString() + " `" + this.name + "'!"));

			try
			{
				// Old key is removed first so renaming keeps the name-to-index map consistent with
				// colNames.
				colIndices.Remove(colNames[colIndex]);
				colNames[colIndex] = name;
				colIndices.Add(name, colIndex);
			}
			catch(Exception e)
			{
				throw(new Exception(e.Message + "\n  Failure when trying to set a column name to `" + name + "' at index " + colIndex + " in " + GetType().ToString() + " `" + this.name + "'!"));
			}
		}//SetColumnName
		#endregion
		#region GetColIndexFromName
		/// <summary>
		/// Gets the index of the column with the given name.
		/// </summary>
		/// <param name="colName">Name of the column whose index is to be retrieved.</param>
		/// <returns>Returns the column's index.</returns>
		public int GetColIndexFromName(string colName)
		{
			try
			{
				return (int)colIndices[colName];
			}
			catch(Exception e)
			{
				throw(new Exception(e.Message + "\n  Failure when trying to access the index for column `" + colName + "' in " + GetType().ToString() + " `" + Name + "'!"));
			}
		}//GetColIndexFromName
		#endregion


		#region AddRow
		/// <summary>
		/// Creats a row with the given id, stored at the end of MyMatrix.
		/// </summary>
		/// <param name="id">Row's id.</param>
		/// <returns>Returns the row's index.</returns>
		protected int AddRow(int id, string name)
		{
			int index;
			try
			{
				index = rowIds.Add(id);
				rowNames.Add(name);

				// Both id and name must be unique; a duplicate throws, but the id and name are
				// already appended to the lists by then.
				try{rowIndices.Add(id, index); rowIndices2.Add(name, index);}
				catch(Exception e){throw(new Exception(e.Message + "\n  Duplicate id when trying to add the row `" + id + "' to " + GetType().ToString() + " `" + this.name + "'!"));}

			}
			catch(Exception e)
			{
				throw(new Exception(e.Message + "\n  Failure when trying to add row `" + id + "' to " + GetType().ToString() + " `" + this.name + "'!"));
			}
			return index;
		}//AddRow
		#endregion
		#region RemoveRow
		protected void RemoveRow(int rowIndex)
		{
			try
			{
				rowIds.RemoveAt(rowIndex);
				rowNames.RemoveAt(rowIndex);
				rowPositions.RemoveAt(rowIndex);
				RebuildRowIndices();
			}
			catch(Exception e)
			{
				throw(new Exception(e.Message + "\n  Failure when trying to remove a row at index " + rowIndex + " in " + GetType().ToString() + " `" + name + "'!"));
			}
		}//RemoveRow
		#endregion
		#region RemoveRows
		protected void RemoveRows(params int[] rowIdList)
		{
			RemoveRows(new ArrayList(rowIdList));
		}//RemoveRows
		protected void RemoveRows(params string[] rowNameList)
		{
			RemoveRows(new ArrayList(rowNameList));
		}//RemoveRows
		protected void RemoveRows(ArrayList rowList)
		{
			if (rowList.Count == 0) {return;}

			try
			{
				int index;
				foreach(object o in rowList)
				{
					index = -1;

					// Ids map through rowIndices and names through rowIndices2; any other element
					// type leaves index at -1 and RemoveAt throws.
					if (o is int) {index = (int)rowIndices[o];}
					else if (o is string) {index = (int)rowIndices2[o];}

					rowIds.RemoveAt(index);
					rowNames.RemoveAt(index);
					rowPositions.RemoveAt(index);
					// Indices are rebuilt after every single removal because each removal shifts
					// all later rows down by one.
					RebuildRowIndices();
				}
				RebuildRowIndices();

			}
			catch(Exception e)
			{throw(new Exception(e.Message + "\n  Failure when trying to remove rows in " + GetType().ToString() + " `" + name + "'!"));}
		}//RemoveRows
		#endregion
		#region Filter
		protected void Filter(params int[] rowIdList)
		{
			Filter(new ArrayList(rowIdList));
		}//Filter
		protected void Filter(params string[] rowNameList)
		{
			Filter(new ArrayList(rowNameList));
		}//Filter
		protected void Filter(ArrayList rowList)
		{
			// An empty keep-list removes every row rather than none.
			if (rowList.Count == 0) {rowIds.Clear(); rowIndices.Clear(); rowNames.Clear(); rowIndices2.Clear(); rowPositions.Clear(); return;}

			try
			{
				// The list is sorted so BinarySearch can test membership; all elements must be the
				// same type as the first one.
				rowList.Sort();
				ArrayList toRemove = new ArrayList();

				if (rowList[0] is int)
				{
					foreach(int id in rowIndices.Keys)
						if (rowList.BinarySearch(id) < 0) {toRemove.Add(id);}
				}
				else if (rowList[0] is string)
				{
					foreach(string name in rowIndices2.Keys)
						if (rowList.BinarySearch(name) < 0) {toRemove.Add(name);}
				}
				RemoveRows(toRemove);
			}
			catch(Exception e)
			{throw(new Exception(e.Message + "\n  Failure when trying to filter rows in " + GetType().ToString() + " `" + name + "'!"));}
		}//Filter
		#endregion
		#region GetRowId
		/// <summary>
		/// Gets the id of the row at the given index.
		/// </summary>
		/// <param name="rowIndex">Index of the rows, whose id is to be retrieved.</param>
		/// <returns>Returns the row's id.</returns>
		public int GetRowId(int rowIndex)
		{
			try
			{ 
				return (int)rowIds[rowIndex];
			}
			catch(Exception e)
			{
				throw(new Exception(e.Message + "\n  Failure when trying to access a row at index " + rowIndex + " in " + GetType().ToString() + " `" + name + "'!"));
			}
		}//GetRowId

		/// <summary>
		/// Gets the index of the row with the given id.
		/// </summary>
		/// <param name="rowId">Id of the row whose index is to be retrieved.</param>
		/// <returns>Returns the row's index.</returns>
		public int GetRowIndexFromId(int rowId)
		{
			try
			{
				return (int)rowIndices[rowId];
			}
			catch(Exception e)
			{
				throw(new Exception(e.Message + "\n  Failure when trying to access the index for row `" + rowId + "' in " + GetType().ToString() + " `" + name + "'!"));
			}
		}//GetRowIndexFromId
		/// <summary>
		/// Force myRowIndices to refect the ids in myRowIds.
		/// </summary>
		protected void RebuildRowIndices()
		{
			try
			{
				rowIndices.Clear();
				for (int i = 0; i < rowIds.Count; i++)
				{rowIndices.Add(rowIds[i], i);}

				rowIndices2.Clear();
				for (int i = 0; i < rowNames.Count; i++)
				{rowIndices2.Add(rowNames[i], i);}
			}
			catch(Exception e)
			{throw(new Exception(e.Message + "\n  Failure when trying to rebuild rowIndices in " + GetType().ToString() + " `" + name + "'!"));}
		}//RebuildRowIndices
		#endregion
		#region GetRowName
		/// <summary>
		/// Gets the name of the given row.
		/// </summary>
		/// <param name="rowIndex">Index of the given row.</param>
		/// <returns>Returns the row's name.</returns>
		public string GetRowName(int rowIndex)
		{
			try
			{
				return (string)rowNames[rowIndex];
			}
			catch(Exception e)
			{
				throw(new Exception(e.Message + "\n  Failure when trying to access a row at index " + rowIndex + " in " + GetType().ToString() + " `" + name + "'!"));
			}
		}//GetRowName
		/// <summary>
		/// Gets the index of the row with the given name.
		/// </summary>
		/// <param name="rowName">Name of the row whose index is to be retrieved.</param>
		/// <returns>Returns the row's index.</returns>
		public int GetRowIndexFromName(string rowName)
		{
			try
			{
				return (int)rowIndices2[rowName];
			}
			catch(Exception e)
			{
				throw(new Exception(e.Message + "\n  Failure when trying to access a row named " + rowName + " in " + GetType().ToString() + " `" + name + "'!"));
			}
		}//GetRowIndexFromName
		/// <summary>
		/// Sets the name of the row specified by the given row index.
		/// </summary>
		/// <param name="rowIndex">Index of the row to have a new name.</param>
		/// <param name="name">New name of the row specified by this index.</param>
		public void SetRowName(int rowIndex, string name)
		{
			if (rowNames.Contains(name)) throw(new Exception("\n  Duplicate name when trying to set the row name to `" + name + "' at index " + rowIndex + " in " + GetType().ToString() + " `" + this.name + "'!"));

			try
			{
				rowIndices2.Remove(rowNames[rowIndex]);
				rowNames[rowIndex] = name;
				rowIndices2.Add(name, rowIndex);
			}
			catch(Exception e)
			{
				throw(new Exception(e.Message + "\n  Failure when trying to set a row name to `" + name + "' at index " + rowIndex + " in " + GetType().ToString() + " `" + this.name + "'!"));
			}
		}//SetRowName
		#endregion

		#endregion
		#region Public Utilitiy Functions
		// Throw on errors

		#region DiscardBufferedData
		public void DiscardBufferedData()
		{
			bufferData.Clear();
			bufferIds.Clear();
		}//DiscardBufferedData
		#endregion

		#region Clear

		public void Clear()
		{
			name = null;
			colIndices.Clear();
			colNames.Clear();
			rowIds.Clear();
			rowIndices.Clear();
			rowNames.Clear();
			rowIndices2.Clear();
			rowPositions.Clear();
			bufferData.Clear();
			bufferIds.Clear();
			streamReader.Close();
			fileStream.Close();
			delim = '\t';
		}//Clear
		#endregion

		#endregion
		#region Protected Utility Functions
		// Throw on errors

		#region ArrayList Procted allocation and access
		/// <summary>
		/// Gets the value for the data point at the specified row and column indices.
		/// </summary>
		/// <param name="rowIndex">Index of the row that the value is in.</param>
		/// <param name="colIndex">Index of the column that the value is in.</param>
		/// <returns>Value in the data set at position [rowIndex, colIndex].</returns>
		public double GetDataPoint(int rowIndex, int colIndex)
		{
			try
			{
				// A miss first loads a block of bufferSize rows starting at this row; the second
				// check covers the case where the block read did not include it.
				if (!bufferIds.ContainsKey(rowIds[rowIndex]))
				{ReadLine(rowIndex, bufferSize);}
				if (!bufferIds.ContainsKey(rowIds[rowIndex]))
				{ReadLine(rowIndex);}
				// Buffer slot is the row index modulo bufferSize when read, so with a size of 20,
				// rows 3 and 23 share slot 3 and evict each other. The slot is looked up by id, as
				// indices shift when rows are removed.
				return (double)((ArrayList)bufferData[(int)bufferIds[rowIds[rowIndex]]])[colIndex];
			}
			catch(Exception e)
			{throw(new Exception(e.Message + "\n  Failure when trying to access an object at row index `" + rowIndex + "' and column index `" + colIndex + "' in " + GetType().ToString() + " `" + name + "'!"));}
		}//GetDataPoint
		#endregion

		#region ReadLine
        
		/// <summary>
		/// Reads the next line from the text file into the buffer.
		/// </summary>
		private void ReadLine(int rowIndex)
		{
			ReadLine(rowIndex, 1);
		}
		private void ReadLine(int rowIndex, int numRows)
		{
		try
		{
			// A single-row read is skipped when the row is already cached; block reads always
			// reload.
			if (numRows == 1 && bufferIds.ContainsKey(rowIds[rowIndex]))
			{return;}


			string line;
			string[] tokens;
			ArrayList values;
			int buffIndex;
			for (int n = 0; n < numRows && rowIndex < rowIds.Count; n++)
			{
				buffIndex = rowIndex % bufferSize;
				// Each row is read at its own position; rows removed by Filter or RemoveRows leave
				// gaps between the file lines.
				fileStream.Seek((long)(rowPositions[rowIndex]), SeekOrigin.Begin);
				streamReader.DiscardBufferedData();

				// clear the value associated with this buffer index
				if (bufferIds.ContainsValue(buffIndex))
				{
					bufferIds.RemoveAt(bufferIds.IndexOfValue(buffIndex));
				}

				line = streamReader.ReadLine();
				tokens = line.Split(delim);
				values = new ArrayList(NumCols);
				// As in the constructor, "." marks a missing value and is read as NaN.
				for (int i = 2; i < tokens.Length; i++)
				{
					//try to parse it as a double, throw up and die if not a double
					values.Add(tokens[i] == "." ? double.NaN : double.Parse(tokens[i]));
				}
        

				// bufferData grows lazily so that slot buffIndex exists before assignment.
				while (bufferData.Count < buffIndex + 1)
				{bufferData.Add(new ArrayList());}
				bufferData[buffIndex] = values;
				//keep track of the row at this buffer index
				bufferIds.Add(rowIds[rowIndex], buffIndex);
				rowIndex++;
			}
        }
    
        catch(Exception e){throw(new Exception(e.Message + "\n  Error when trying to read " + numRows + " row(s) of data at index `" + rowIndex + "' into the buffer in " + GetType().ToString() + "`" + name + "'!"));}

		}//ReadLine
		#endregion

		#endregion
		#region Public Data Manipulation Fiunctions

		public IDataSet Log(string fileName, int logBase)
		{
		try
		{
			char del = '\t';
			if ((fileName.Substring(fileName.Length-3, 3) == "txt")) {del = '\t';}
			if ((fileName.Substring(fileName.Length-3, 3) == "csv")) {del = ',';}

			FileStream fStream;
			StreamWriter sw;
			try
			{
				fStream = new FileStream(fileName, FileMode.Create);
			}
			catch(Exception e)
			{
				throw(new Exception(e.Message + "\n  Unable to open a stream to the file `" + fileName + "'!"));
			}

			try
			{
				sw = new StreamWriter(fStream);
			}
			catch(Exception e)
			{
				fStream.Close();
				throw(new Exception(e.Message + "\n  Unable to open the file `" + fileName + "' for writing!"));
			}



			// The header line keeps the input names, joined with the output delimiter as the rows
			// are.
			this.fileStream.Seek(0, SeekOrigin.Begin);
			this.streamReader.DiscardBufferedData();
			string line = streamReader.ReadLine();
			sw.Write(line.Replace(delim, del));
			foreach(long pos in rowPositions)
			{
				sw.WriteLine();

				this.fileStream.Seek(pos, SeekOrigin.Begin);
				this.streamReader.DiscardBufferedData();
				line = streamReader.ReadLine();

				// Rows are split with the source delimiter and rejoined with the output delimiter
				// chosen from the new file name.
				string[] tokens = line.Split(delim);
				sw.Write(tokens[0] + del + tokens[1]);

				for (int i = 2; i < tokens.Length; i++)
				{
					// "." marks a missing value, as in the constructor.
					double parsed = tokens[i] == "." ? double.NaN : double.Parse(tokens[i]);
					// Zero is written unchanged rather than becoming negative infinity; negatives
					// abort the whole transform.
					if (parsed > 0)
					{parsed = Math.Log(parsed, logBase);}
					else if (parsed < 0)
					{throw(new Exception("\n  Cannot perform log base " + logBase + " transformation with negative numbers"));}

					sw.Write(del + parsed.ToString());
				}

			}
			sw.Close();
			fStream.Close();

			}
			catch(Exception exc)
			{
				throw(new Exception(exc.Message + "\n  Failed to perform log base " + logBase + " transformation on " + GetType().ToString() + " `" + name + "'!"));
			}
	
			// The output file is reopened as a new data set; the rows removed by Filter are also
			// absent from it because only rowPositions are iterated.
			return new MemoryMapDataSet(fileName);

	}//ILog

		public IDataSet Average(string fileName, DataGrouping dataGroups)
		{
			return (Average(fileName, dataGroups, false));
		}//Average

		public IDataSet Average(string fileName, DataGrouping dataGroups, bool incZeros)
		{
		try
		{
			ArrayList desc = dataGroups.GetUniqueDescriptors();
			// No groups means no file is written and null is returned.
			if (desc.Count == 0)
				return null;

			char del = '\t';
			if ((fileName.Substring(fileName.Length-3, 3) == "txt")) {del = '\t';}
			if ((fileName.Substring(fileName.Length-3, 3) == "csv")) {del = ',';}

			FileStream fStream;
			StreamWriter sw;
			try
			{
				fStream = new FileStream(fileName, FileMode.Create);
			}
			catch(Exception e)
			{
				throw(new Exception(e.Message + "\n  Unable to open a stream to the file `" + fileName + "'!"));
			}

			try
			{
				sw = new StreamWriter(fStream);
			}
			catch(Exception e)
			{
				fStream.Close();
				throw(new Exception(e.Message + "\n  Unable to open the file `" + fileName + "' for writing!"));
			}
        

			sw.Write("mass" + del + "id");
			foreach(string group in desc)
				sw.Write(del + group);

			foreach(long pos in rowPositions)
			{
				sw.WriteLine();

				this.fileStream.Seek(pos, SeekOrigin.Begin);
				this.streamReader.DiscardBufferedData();
				string line = streamReader.ReadLine();

				string[] tokens = line.Split(delim);

				sw.Write(tokens[0] + del + tokens[1]);

				foreach(string group in desc)
				{
					ArrayList cols = dataGroups.GetColumnsForDescriptor(group);
					double sum = 0;
					int count = 0;

					// used to prevent adding NaN value to the count
					bool flagFoundOne = false;

					foreach(string col in cols)
					{
						int i = GetColIndexFromName(col);
						// Token offset is column index plus 2 because the name and id fields come
						// first.
						double val = double.Parse(tokens[i+2]);
						// do not include NaNs in the average
						if (!double.IsNaN(val))
						{
							flagFoundOne = true;
							sum += val;
							//only count zeros when they are included
							if ((incZeros || val != 0))
								count++;
						}
					}
					double ave;
					// prevent count's own NaN value from being added for totals that all NaNs
					if (flagFoundOne) {ave = 0;}
					else {ave = double.NaN;}

					if (count > 0) {ave = sum/(double)count;}

					sw.Write(del + ave.ToString());
				}
			}
			sw.Close();
			fStream.Close();
		

		}
		catch(Exception exc)
		{
			throw(new Exception(exc.Message + "\n  Failed to perform average transformation on " + GetType().ToString() + " `" + name + "'!"));
		}

		return new MemoryMapDataSet(fileName);
	}//Average

		/// <summary>
		/// Calculates the percentage of columns with non-zero (or non-missing) data for each row
		/// </summary>
		/// <returns>Score object containing the percentages</returns>
		public Score GeneratePercentage(DataGrouping grouping)
		{
			return (GeneratePercentage(grouping, false));
		}//GeneratePercentage

		public Score GeneratePercentage(DataGrouping grouping, bool incZeros)
		{
		Score result = new Score();
		try
		{
			result.AddColumn("pctgrp1");
			result.AddColumn("pctgrp2");
			result.AddColumn("pctAll");

			for (int rowIndex=0; rowIndex<NumRows; ++rowIndex)
			{
				int group = 0;
				double val = 0;
				int count1 = 0;
				int count2 = 0;
				int count3 = 0;
				int possible1 = 0;
				int possible2 = 0;
				int possible3 = 0;
				double pct1 = 0;
				double pct2 = 0;
				double pctAll = 0.0;
				result.AddRow(GetRowId(rowIndex));
				for (int column=0; column<NumCols; ++column)
				{
					// Columns in neither group 1 nor group 2 still count toward pctAll.
					group = grouping.GetGroup(GetColumnName(column));
					val = GetDataPoint(rowIndex, column);
					if (group == 1)
					{
						if (incZeros || val != 0)
						{
							if (!double.IsNaN(val)) {count1++;}
						}
						possible1++;
					}
					else if (group == 2)
					{
						if (incZeros || val != 0)
						{
							if (!double.IsNaN(val)) {count2++;}
						}
						possible2++;
					}
					// Every column counts as possible, so NaN and excluded zeros lower the share
					// rather than being skipped.
					possible3++;
					if (incZeros || val != 0)
					{
						if (!double.IsNaN(val)) {count3++;}
					}
				}
				// If a group has no columns, possible is 0 and the share comes out NaN, or NaN
				// from 0/0.
				pct1 = (double)count1/(double)possible1;
				pct2 = (double)count2/(double)possible2;
				pctAll = (double)count3/(double)possible3;
				result.SetDataPoint(rowIndex, 0, pct1);
				result.SetDataPoint(rowIndex, 1, pct2);
				result.SetDataPoint(rowIndex, 2, pctAll);
			}//for each row
		}
		catch(Exception e)
		{
			// Clear closes the file and empties all row and column data, so this instance is
			// unusable after a failure here.
			Clear();
			throw(new Exception(e.Message + "\n  Data percentage generation failed with " + GetType().ToString() + " `" + Name + "'!"));
		}
		return result;

	}//GeneratePercentage
		#endregion

		#region Obsolete Virtual Function Implimentations
		DataSet IDataSet.Filter(ArrayList rowList)
		{
			// build DataSet from self to prevent IndexOfOfRange Exceptions occurring
			// between the version of ZALBETIA vs WFCCM1
			DataSet result = new DataSet();
			// Copies every column name first so SetDataPoint below can address columns by index in
			// the new DataSet.
			for (int i=0; i<NumCols; i++)
				result.AddColumn(this.GetColumnName(i));

			if (rowList.Count > 0)
			{
				try
				{
					// The element type of the first entry decides whether the list holds ids or
					// names; rows are added in list order, not file order.
					if (rowList[0] is int)
					{
						foreach(int Id in rowList)
						{
							int rowIndex = GetRowIndexFromId(Id);
							int index = result.AddRow(Id, GetRowName(rowIndex));
							// write using SetDataPoint to so we can track column names and don't just throw an index out of range
							for (int i=0; i<NumCols; ++i)
							{
								result.SetDataPoint(index, i, GetDataPoint(rowIndex, i));
							}
						}
					}//create rows by Id
					else if (rowList[0] is string)
					{
						foreach(string name in rowList)
						{
							int rowIndex = GetRowIndexFromName(name);
							int index = result.AddRow(GetRowId(rowIndex), name);
							// write using SetDataPoint to so we can track column names and don't just throw an index out of range
							for (int i=0; i<NumCols; ++i)
							{
								result.SetDataPoint(index, i, GetDataPoint(rowIndex, i));
							}
						}
					}//create rows by name
				}
				catch(Exception e)
				{throw(new Exception(e.Message + "\n  Failure when trying to filter rows in " + GetType().ToString() + " `" + name + "'!"));}
			}

			return (result);
		}//Filter

		#endregion

	}//class MemoryMappedDataSet
}//namespace Zalbetia
