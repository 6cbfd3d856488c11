/*
 * Reads a tab-separated expression table into a DataSet and keeps the name-to-rank lookups that
 * ClusterNode.Load uses to place tree leaves. The first two lines describe the columns, from the
 * fourth field on. Each later line is one row: an identifier, an integer id, a name, and one value
 * per column. Row and column positions become ranks counting from 0. The two name-by-rank methods
 * turn a leaf's identifier and rank back into the label that keys Rows or Columns. The tree roots
 * are only stored here for callers to set and read.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace Zalbetia
{
	[Serializable]
	public class ClusterSummary
	{
		/// <summary>
		/// Pairs an identifier with its 0-based position. Two pairs are equal only when both parts
		/// match, and the hash uses the name alone, which stays consistent with Equals.
		/// </summary>
		[Serializable]
		public class NameRank
		{
			public int rank;
			public string name;
			
			public NameRank()
			{}
			public NameRank(string name, int rank)
			{
				this.name = name;
				this.rank = rank;
			}
			public override bool  Equals(object toCompare)
			{
				if(this.GetType() != toCompare.GetType()) {
					return false;
				}
				NameRank cToCompare = (NameRank) toCompare;
				if (cToCompare.name.Equals(this.name) && cToCompare.rank == this.rank) {
					return true;
				} else {
					return false;
				}

			}
			public override int  GetHashCode()
			{
				return name.GetHashCode();
			}
		}
		
		
		#region Fields

		private string name;
		private DataSet dset = null;
		
		/// <summary>
		/// rankByRow and rankByColumn map an identifier to its index, while rows and columns map a
		/// label to its NameRank. SortedList.Add throws on a repeated key, so duplicate identifiers
		/// or labels fail the whole load.
		/// </summary>
		private SortedList rankByRow = new SortedList();
		private SortedList rankByColumn = new SortedList();
		private SortedList rows = new SortedList();
		private SortedList columns = new SortedList();
		private ClusterNode rNode = null;
		private ClusterNode cNode = null;
		#endregion // Fields
		
		#region Constructors
		public ClusterSummary()
		{
		
		}
		#endregion //Constructors
		
		#region Properties

		public ClusterNode RowNode {get{return rNode;} set{rNode = value;}}
		public ClusterNode ColumnNode {get{return cNode;} set{cNode = value;}}
		public string Name { get { return name; } set { name = value; } }

		/// <summary>
		/// Dataset.
		/// </summary>
		public DataSet Dset
		{
			get
			{
				return dset;
			}
			set
			{
				dset = value;
			}
		}
		/// <summary>
		/// Rows.
		/// </summary>
		public SortedList Rows
		{
			get
			{
				return rows;
			}
			set
			{
				rows = value;
			}
		}
		/// <summary>
		/// Rank by row.
		/// </summary>
		public SortedList RankByRow
		{
			get
			{
				return rankByRow;
			}
			set
			{
				rankByRow = value;
			}
		}
		/// <summary>
		/// Rank by column.
		/// </summary>
		public SortedList RankByColumn
		{
			get
			{
				return rankByColumn;
			}
			set
			{
				rankByColumn = value;
			}
		}
		/// <summary>
		/// Columns.
		/// </summary>
		public SortedList Columns
		{
			get
			{
				return columns;
			}
			set
			{
				columns = value;
			}
		}
		#endregion // Properties
		
		#region Methods
		/// <summary>
		/// Scans every column entry in turn for one whose NameRank equals (name, rank) and returns
		/// its label key. Returns an empty string when nothing matches.
		/// </summary>
		public string GetArryNameByRank(string name, int rank)
		{
			String cName = "";
			NameRank rCol = new NameRank(name, rank);
			foreach( string strK in columns.GetKeyList() )
			{
				if (columns[strK].Equals(rCol))
				{
					cName = strK;
					break;
				}
			}
			return cName;
		}

		/// <summary>
		/// The same scan as above, over the row entries.
		/// </summary>
		public string GetGeneNameByRank(string name, int rank)
		{
			String rName = "";
			NameRank rRow = new NameRank(name, rank);
			foreach( string strK in rows.GetKeyList() )
			{
				if (rows[strK].Equals(rRow))
				{
					rName = strK;
					break;
				}
			}
			return rName;
		}


		public void Load(string fileName)
		{
			dset = new DataSet();
			// Closed in the finally below, on failure as well.
			FileStream file = null;
			StreamReader sR;

			try
			{
				dset.Clear();

				try
				{
					file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
					sR = new StreamReader(file);
				} catch (Exception e)
				{
					throw new Exception(e.Message + "\n  Unable to open a stream to the file `" + fileName + "' for reading!" );
				}
				// Line one gives the column labels and line two the matching identifiers; fields 0
				// to 2 of both lines are skipped. If the file has fewer than two lines, Split
				// fails on null and the load is rejected.
				string row1 = sR.ReadLine();
				string row2 = sR.ReadLine();
				char  delimiter = '\t';
				
				char[] charSplit = new char[]{ delimiter };
				String[] wordsTop = row1.Split(charSplit);
				String[] wordsBot = row2.Split(charSplit);
				for (int u = 3; u < wordsTop.Length; u++)
				{
					dset.AddColumn(wordsTop[u]);
					// Ranks start at the fourth field, so a column in field 5 gets rank 2.
					columns.Add(wordsTop[u], new NameRank(wordsBot[u], u-3));
					this.RankByColumn.Add(wordsBot[u],u-3);
				}

				
				dset.Name = new FileInfo(fileName).Name;
				
				int rowNumbers = 0;
				double numericValue = 0.0;	

				//////////////////////////////////////////////////////////////////////
				// loop through lines of file
				while ((row1 = sR.ReadLine()) != null)
				{
					// row1 contains protein name
					wordsBot = row1.Split(charSplit); // split the row tab delimited
					int protID;
					try
					{
						protID = Int32.Parse(wordsBot[1]);
					}
					catch (Exception e)
					{
						throw new Exception(e.Message + "\n  Format of row Id in the file `" + fileName + "' is not correct!");
					}
					dset.AddRow(protID, wordsBot[2]);
					// The count is checked after AddRow, so the row is already added by the time a
					// mismatch is thrown.
					if (dset.NumCols != wordsBot.Length - 3)
					{
						throw new Exception("\n  Number of values in row `" + wordsBot[2] + "' is not equal to the number of columns in file `" + fileName + "'!");
					}
					// A row's rank is its 0-based position after the two header lines.
					rows.Add(wordsBot[2], new NameRank(wordsBot[0], rowNumbers));
					this.RankByRow.Add(wordsBot[0], rowNumbers);
					for (int u = 0; u < wordsBot.Length - 3; u++)
					{
						// A lone "." marks a missing value and is stored as NaN. Other fields are
						// parsed with Double.Parse under the current culture.
						if (wordsBot[u + 3] == ".")
							dset.SetDataPoint(rowNumbers, u, Double.NaN);
						else
						{
							try
							{
								numericValue = Double.Parse(wordsBot[u + 3]);
							}
							catch (Exception e)
							{
								throw new Exception(e.Message + "\n  Data format of the file `" + fileName + "' is not correct!");
							}
							dset.SetDataPoint(rowNumbers, u, numericValue);
						}
					}
					rowNumbers++;
				}
				
				sR.Close();
				file.Close();
			}
			catch (Exception e)
			{
				// Every failure, including the inner messages built above, is rethrown with this
				// suffix. The finally block closes the stream whether or not reading finished.
				throw new Exception(e.Message + "\n  Failed to load a " + this.GetType().ToString() + " from the file `" + fileName + "'!");
			}
			finally
			{
				if (file != null)
				{
					file.Close();
				}
			}
			
			dset.Trim();
		}
		#endregion // Methods
	}
}
