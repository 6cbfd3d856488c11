/*
 * Holds a table of object cells stored column by column, with a list of unique column names and a
 * list of unique integer row ids. Two SortedList lookups map names and ids back to positions, and
 * removals rebuild them afterwards. AddColumn and AddRow keep every column as long as the id list,
 * filling new cells with Double.NaN, unless AddRow is given preFill. Append and Merge change a
 * copy of the table and copy it back only after every step succeeds. Save and Load do nothing
 * here, and GetDataHeader reads a file's first line on its own.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

namespace Zalbetia
{
	[Serializable()]
	public class DataContainer
	{
		/// <summary>
		/// Shown in every error message; Clear resets it to "Blank".
		/// </summary>
		protected string name;
		/// <summary>
		/// Cells are addressed as data[colIndex][rowIndex], so a row is spread across all the
		/// column lists.
		/// </summary>
		protected ArrayList data = new ArrayList();
		protected ArrayList colNames = new ArrayList();
		/// <summary>
		/// Maps each column name to its position in colNames and must match colNames after every
		/// change.
		/// </summary>
		protected SortedList colIndices = new SortedList();
		/// <summary>
		/// A row's position here is its row index in every column.
		/// </summary>
		protected ArrayList rowIds = new ArrayList();
		/// <summary>
		/// Maps each id to its row index; its exception on a repeated key is how AddRow rejects
		/// duplicate ids.
		/// </summary>
		protected SortedList rowIndices = new SortedList();

		public DataContainer(){}
      
		/// <summary>
		/// Rebuilds names, ids and columns, but the cells are the same object references as in
		/// cloneMe.
		/// </summary>
		public DataContainer(DataContainer cloneMe)
		{
			Copy(cloneMe);
		}

		//properties
		public string Name
		{
			get {return name;}
			set {name=value;}
		}

		public int NumRows
		{
			get {return rowIds.Count;}
		}
		
		public int NumCols
		{
			get {return colNames.Count;}
		}

		// functions for adding and removing columns
		public int AddColumn(string colName)
		{
			// Returns the new position, which is the old NumCols; with columns a,b and 3 rows,
			// AddColumn("c") returns 2 and gives c three NaN cells.
			int currentColIndex;
			ArrayList column;
			int counter;

			try
			{
				// Checked before any change, so a rejected name leaves the table untouched.
				if(colNames.Contains(colName))
					throw new Exception("\n  Duplicate name when trying to add the column `"+
						colName+"' to "+this.GetType().ToString()+" `"+name+"'!");
				
				currentColIndex = colNames.Add(colName);
				colIndices.Add(colName, currentColIndex);
				
				column = new ArrayList();
				
				for(counter=0; counter<rowIds.Count; counter++)
				{
					column.Add(Double.NaN);
				}
				
				data.Add(column);
			}
			catch (Exception e)
			{
				// Every failure is rethrown as a plain Exception, and each layer appends its own
				// context to the message.
				throw new Exception(e.Message+"\n  Failure when trying to add column `"+
							colName+"' to "+this.GetType().ToString()+" `"+name+"'!");
			}

			return currentColIndex;
		}
		
		public virtual void RemoveColumn(int colIndex)
		{
			try
			{
				// An out-of-range index throws here first, so nothing changes.
				data.RemoveAt(colIndex);
				colNames.RemoveAt(colIndex);
				RebuildColIndices();
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Failure when trying to remove a column at index "+
					colIndex+" in "+this.GetType().ToString()+" `"+name+"'!");
			}	
		}

		public virtual void RemoveColumns(params string[] colNameList)
		{
			RemoveColumns(new ArrayList(colNameList));
		}

		/// <summary>
		/// Each name is looked up after the earlier removals, so shifting positions do not matter;
		/// an absent name gives IndexOf -1 and RemoveAt throws, while earlier columns stay removed.
		/// </summary>
		public virtual void RemoveColumns(ArrayList colNameList)
		{	
			try
			{
				int colIndex;

				foreach(string colName in colNameList)
				{	
					colIndex = colNames.IndexOf(colName);
					
					data.RemoveAt(colIndex);
					colNames.Remove(colName);
				}
				
				RebuildColIndices();
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Failure when trying to remove columns in "+
					this.GetType().ToString()+" `"+name+"'!");
			}	
		}							  

		// accessor functions	
		public string GetColumnName(int colIndex)
		{
			try
			{
				return (string)colNames[colIndex];
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Failure when trying to access a column at index "+
					colIndex+" in "+this.GetType().ToString()+" `"+name+"'!");
			}
		}
		
		public void SetColumnName(int colIndex, string name)
		{
			// The column's own current name counts too, so renaming a column to its present name
			// throws.
			if(colNames.Contains(name))
				throw new Exception("\n  Duplicate name when trying to set the column name to `"+
					name+"' at index "+colIndex+" in "+this.GetType().ToString()+" `"+this.name+"'!");
			
			try
			{
				// The old key is removed first; the position itself does not change.
				colIndices.Remove(this.colNames[colIndex]);
				this.colNames[colIndex] = name;
				colIndices.Add(name, colIndex);
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+
					"\n  Failure when trying to set a column name to `"+name+"' at index "+colIndex+" in "+
					this.GetType().ToString()+" `"+this.name+"'!");
			}
		}

		public int GetColIndexFromName(string colName)
		{
			try
			{
				// A missing name makes the indexer return null, and the int cast throws instead of
				// yielding a default.
				return (int)colIndices[colName];
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Failure when trying to access the index for column `"+
					colName+"' in "+this.GetType().ToString()+" `"+name+"'!");
			}
		}

		protected void RebuildColIndices()
		{
			colIndices.Clear();

			foreach(string colName in colNames)
			{
				// IndexOf finds the right position because names are unique; the cost grows with
				// the square of the column count.
				int index = colNames.IndexOf(colName);
				colIndices.Add(colName, index);
			}	
		}

		// functions for adding and removing rows
		public int AddRow(int id)
		{
			return AddRow(id, false);
		}

		/// <summary>
		/// Returns the new row index, equal to the old NumRows; with preFill true no cells are
		/// added, so the caller must append one cell to every column.
		/// </summary>
		public int AddRow(int id, bool preFill)
		{
			int currentrowIndex;

			try
			{
				// The id is stored before the duplicate check, and taken back out when it is a
				// duplicate.
				currentrowIndex = rowIds.Add(id);
				
				try
				{
					// SortedList.Add throws when the id is already a key.
					rowIndices.Add(id,currentrowIndex);
				}
				catch
				{
					rowIds.RemoveAt(currentrowIndex);
					throw new Exception("\n  Duplicate id when trying to add the row `"+id+"' to "+
						this.GetType().ToString()+" `"+name+"'!");
				}

				if(!preFill)
				{
					ArrayList column;

					for(int counter=0; counter<colNames.Count; counter++)
					{						
						column = (ArrayList)data[counter];
						column.Add(Double.NaN);
					}
				}
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Failure when trying to add row `"+id+"' to "+
					this.GetType().ToString()+" `"+name+"'!");
			}

			return currentrowIndex;
		}

		/// <summary>
		/// Takes a row position, not an id.
		/// </summary>
		public virtual void RemoveRow(int rowIndex)
		{
			try
			{
				ArrayList column;
				
				for(int colIndex=0; colIndex<colNames.Count; colIndex++)
				{	
					column = (ArrayList)data[colIndex];
					column.RemoveAt(rowIndex);
				}
				
				int id = (int)rowIds[rowIndex];
				rowIds.RemoveAt(rowIndex);
				// Every later row shifts down by one: ids 7,4,9 with index 0 removed leave 4 at
				// index 0 and 9 at index 1.
				RebuildRowIndices();
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Failure when trying to remove a row at index "+
					rowIndex+" in "+this.GetType().ToString()+" `"+this.name+"'!");
			}
		}

		public virtual void RemoveRows(params int[] rowIdList)
		{
			RemoveRows(new ArrayList(rowIdList));
		}

		/// <summary>
		/// Takes ids, each looked up after the earlier removals.
		/// </summary>
		public virtual void RemoveRows(ArrayList rowIdList)
		{
			try
			{			
				int rowIndex;
				ArrayList column;

				foreach(int id in rowIdList)
				{	
					// An id not present gives -1, and the removal below throws.
					rowIndex = rowIds.IndexOf(id);
					
					for(int colIndex=0; colIndex<colNames.Count; colIndex++)
					{
						column = (ArrayList)data[colIndex];
						column.RemoveAt(rowIndex);
					}

					int idToRemove = (int)rowIds[rowIndex];
					rowIds.RemoveAt(rowIndex);
				}
				
				RebuildRowIndices();
			}
			catch(Exception e)
			{
				// Rows removed before the failure keep the id map in step.
				RebuildRowIndices();
				throw new Exception(e.Message+"\n  Failure when trying to remove rows in "+
					this.GetType().ToString()+" `"+this.name+"'!");
			}
		}

		public virtual void Filter(params int[] rowIdList)
		{
			Filter(new ArrayList(rowIdList));
		}

		/// <summary>
		/// Keeps only rows whose ids appear in rowIdList, and ignores listed ids that the table
		/// lacks. The caller's list is sorted in place.
		/// </summary>
		public virtual void Filter(ArrayList rowIdList)
		{
			try
			{
				// BinarySearch needs the sorted order: rows 5,3,9 with list {9,5} become {5,9},
				// and only 3 is removed.
				rowIdList.Sort();

				ArrayList idsToRemove = new ArrayList();
				// Ids are collected first and removed afterwards, so rowIds is not changed while
				// it is being enumerated.
				foreach(int id in rowIds)
				{
					if(rowIdList.BinarySearch(id)<0)
					{
						idsToRemove.Add(id);
					}
				}

				RemoveRows(idsToRemove);
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Failure when trying to filter rows in "+
					this.GetType().ToString()+" `"+this.name+"'!");
			}
		}

		// accessor functions
		public int GetRowId(int rowIndex)
		{
			try
			{
				return (int)rowIds[rowIndex];
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Failure when trying to access a row at index "+
					rowIndex+" in "+this.GetType().ToString()+" `"+this.name+"'!");
			}
		}

		public int GetRowIndexFromId(int rowId)
		{
			try
			{
				// A missing id gives null and the cast throws; Merge relies on this to detect new
				// rows.
				return (int)rowIndices[rowId];
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+
					"\n  Failure when trying to access the index for row `"+rowId+"' in "+
					this.GetType().ToString()+" `"+this.name+"'!");
			}
		}
		
		protected void RebuildRowIndices()
		{
			try
			{
				rowIndices.Clear();

				foreach(int likeLevelId in rowIds)
				{
					// Ids are unique, so IndexOf returns each id's own position.
					int index = rowIds.IndexOf(likeLevelId);
					rowIndices.Add(likeLevelId, index);
				}	
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+
					"\n  Failure when trying to rebuild rowIndices in "+
					this.GetType().ToString()+" `"+this.name+"'!");
			}
		}

		// functions for copying
		public DataContainer Copy()
		{
			return new DataContainer(this);
		}
				
		protected void Copy(DataContainer cloneMe)
		{
			try
			{
				// Clear would empty the source before it is read.
				if(cloneMe==this)
					throw new Exception("\n  Cannot copy itself over itself!");

				int rowIndex,colIndex;
				
				// Clear is virtual, so a derived override runs here as well.
				this.Clear();
				this.Name = cloneMe.Name;
				
				for(colIndex=0; colIndex<cloneMe.NumCols;colIndex++)
				{	
					this.AddColumn(cloneMe.GetColumnName(colIndex));			
				}
        		
				for(rowIndex=0; rowIndex<cloneMe.NumRows;rowIndex++)
				{
					//row id
					this.AddRow(cloneMe.GetRowId(rowIndex));

					//column data
					for(colIndex=0; colIndex<cloneMe.NumCols; colIndex++)
					{
						this.SetDataObject(rowIndex, colIndex, cloneMe.GetDataObject(rowIndex, colIndex));
					}
				}
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Faiure when trying to copy "+
					cloneMe.GetType().ToString()+" `"+cloneMe.name+"' onto "+
					this.GetType().ToString()+" `"+name+"'!");
			}
		}

		public virtual void Clear()
		{
			name="Blank";

			colIndices.Clear();
			colNames.Clear();

			rowIds.Clear();
			rowIndices.Clear();

			data.Clear();
		}	

		/// <summary>
		/// Replaces a cell with any object without a type check; both indices must already exist.
		/// </summary>
		protected void SetDataObject(int rowIndex, int colIndex, object newObject)
		{
			try
			{
				ArrayList column = (ArrayList)data[colIndex];
				column[rowIndex] = newObject;
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Failure when trying to set an object to `"+
					newObject.ToString()+"' at row index `"+rowIndex+"' and column index `"+colIndex+
					"' in "+this.GetType().ToString()+" `"+name+"'!");
			}
		}

		// pull out a reference not a copy
		protected object GetDataObject(int rowIndex, int colIndex)
		{
			try
			{
				ArrayList column = (ArrayList)data[colIndex];
				return column[rowIndex];
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Failure when trying to access an object at row index `"+
					rowIndex+"' and column index `"+colIndex+"' in "+this.GetType().ToString()+" `"+name+"'!");
			}
		}
		
		
		
		//trim ArrayList
		public virtual void Trim()
		{
			// Frees spare capacity only; the two SortedLists are left as they are.
			rowIds.TrimToSize();

			for(int colIndex=0; colIndex<colNames.Count; colIndex++)
			{
				((ArrayList)data[colIndex]).TrimToSize();
			}
			
			data.TrimToSize();
			colNames.TrimToSize();
		}

		//append one DataContainer to another
		public void Append(DataContainer newRows)
		{
			// All work happens on this copy, so a failure leaves this table unchanged.
			DataContainer copyOfTarget = new DataContainer(this);
			
			try
			{	
				// Only the counts are compared; names are checked by GetColIndexFromName below.
				if(copyOfTarget.NumCols != newRows.NumCols)
					throw new Exception("\n  Cannot append rows with an incorrect number of columns!");

				for(int rowIndex=0; rowIndex<newRows.NumRows; rowIndex++)
				{
					int id = newRows.GetRowId(rowIndex);
					
					int newRowIndex;
					
					try
					{
						newRowIndex = copyOfTarget.AddRow(id);
					}
					catch (Exception e)
					{	
						throw new Exception(e.Message+"\n  Duplicate row ids when trying to merge "+
						newRows.GetType().ToString()+" `"+newRows.name+"' to "+
						copyOfTarget.GetType().ToString()+" `"+copyOfTarget.name+"'!");
					}
					
					for(int colIndex=0; colIndex<copyOfTarget.NumCols; colIndex++)
					{
						// Columns are matched by name, so order may differ: target a,b with
						// newRows b,a sends newRows column 0 to index 1.
						int newColIndex = copyOfTarget.GetColIndexFromName(newRows.GetColumnName(colIndex));
						copyOfTarget.SetDataObject(newRowIndex, newColIndex, newRows.GetDataObject(rowIndex, colIndex));
					}
				}
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+
					"\n  Failure when trying to append "+newRows.GetType().ToString()+" `"+newRows.name+"' to "+
					this.GetType().ToString()+" `"+name+"'!"+
					"\n  The "+this.GetType().ToString()+" `"+name+"' remains unchanged.");
			}
					
			// Reached only when every row was added.
			Copy(copyOfTarget);
		}

		//merge one DataContainer to another
		public void Merge(DataContainer newCols)
		{
			// Adds each column of newCols, filling rows by id and adding missing ids as new rows;
			// on failure this table stays unchanged.
			DataContainer copyOfTarget = new DataContainer(this);
			
			try
			{
				for(int colIndex=0; colIndex<newCols.NumCols; colIndex++)
				{
					string newColName = newCols.GetColumnName(colIndex);
					
					int newColIndex;
					
					try
					{
						newColIndex = copyOfTarget.AddColumn(newColName);
					}
					catch (Exception e)
					{
						throw new Exception(e.Message+"\n  Duplicate column names when trying to merge "+
						newCols.GetType().ToString()+" `"+newCols.name+"' to "+
						this.GetType().ToString()+" `"+name+"'!");
					}
					
					for(int rowIndex=0; rowIndex<newCols.NumRows; rowIndex++)
					{
						int oldRowIndex;

						try
						{
							oldRowIndex = copyOfTarget.GetRowIndexFromId(newCols.GetRowId(rowIndex));
						}
						catch
						{
							// The new row gets NaN in every column. With target ids {1,2} and
							// newCols ids {2,3} adding column c, row 2 gets its value, row 3 is
							// added with NaN in the old columns, and row 1 keeps NaN in c.
							oldRowIndex = copyOfTarget.AddRow(newCols.GetRowId(rowIndex));
						}

						copyOfTarget.SetDataObject(oldRowIndex, newColIndex, newCols.GetDataObject(rowIndex, colIndex));
					}
				}
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+
					"\n  Failure when trying to merge "+newCols.GetType().ToString()+" `"+newCols.name+"' to "+
					this.GetType().ToString()+" `"+name+"'!"+
					"\n  The "+this.GetType().ToString()+" `"+name+"' remains unchanged.");
			}
			
			Copy(copyOfTarget);
		}

		//save and load
		public void Save(string fileName)
		{
			// Chooses the delimiter from the extension, then calls the overload below.
			string delim = Delimiter(fileName).ToString();

			Save(fileName, delim);
		}

		/// <summary>
		/// The base implementation writes nothing.
		/// </summary>
		public virtual void Save(string fileName, string delim)
		{
		}
		
		public virtual void Load(string fileName)
		{
		}
		
		//figure out what the delimiter is based on file name
		protected char Delimiter(string fileName)
		{
			// The match is case-sensitive and defaults to tab, so "DATA.CSV" gives tab. A name
			// shorter than three characters makes Substring throw.
			char delim = '\t';
      
			if(fileName.Substring(fileName.Length-3,3)=="txt") delim = '\t';
			if(fileName.Substring(fileName.Length-3,3)=="csv") delim = ',';
			
			return delim;
		}

		//functions for a quick and dirty peek at the saved header
		public static ArrayList GetDataHeader(string fileName)
		{
			if(fileName==null || fileName=="") throw new Exception("\n  The file `"+fileName+"' does not exist\n");
			
			ArrayList header = new ArrayList();
			// Closed in the finally below, on failure as well.
			FileStream fs = null;
			
			try
			{
				string line;				
				// Tabs and spaces only, whatever the extension, so a comma-separated header stays
				// one token.
				char[] delims = {'\t', ' '};
				
				StreamReader sr;
				
				try
				{
					// FileShare.None makes the open fail while another handle has the file.
					fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);					
					sr = new StreamReader(fs);
				}
				catch(Exception e)
				{
					throw new Exception(e.Message+
						"\n  Unable to open a stream to the file `"+fileName+"' for reading!");
				}
							
				// An empty file returns null, and Split throws, which is then wrapped below.
				line = sr.ReadLine();
				string[] tokens = line.Split(delims);
				
				// Starts at 1, so the first token is dropped; repeated delimiters yield empty
				// entries, and these are kept.
				for(int counter=1; counter<tokens.Length; counter++)
				{
					header.Add(tokens[counter]);
				}
				
				sr.Close();
                fs.Close();
			}
			catch(Exception e)
			{
				throw new Exception(e.Message+"\n  Failed to load the header from file `"+fileName+"'!");
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}

			return header;
		}
	}
}
