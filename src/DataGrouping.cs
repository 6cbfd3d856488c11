using System;
using System.IO;
using System.Collections;

namespace Zalbetia
{
	/// <summary>
	/// A convient way to compare and display metrics by their groups (lab, field etc)
	/// </summary>
    [Serializable]
    public class DataGrouping
    {
		/// <summary>Represents a column with group id and column name</summary>
		[Serializable]
		private class Column
		{
			private int group;
			private string name;
			private string descriptor;

			//Constructors
			/// <summary>
			/// Empty Constructor.
			/// </summary>
			public Column(){}

			/// <summary>
			/// Copy Constructor.
			/// </summary>
			/// <param name="toCopy">Column to be copied.</param>
			public Column(Column toCopy)
			{
				descriptor = toCopy.Descriptor;
				group = toCopy.Group;
				name = toCopy.Name;
			}

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="grp">The group to be set up as.</param>
			/// <param name="colname">The column Name.</param>
			/// <param name="desc">The descriptor name.</param>
			public Column(int grp, string colname, string desc)
			{
				// Groups must be non-negative; SetGroup keeps the same rule.
				if(grp < 0)
					throw new Exception("\n  Error creating column: group value cannot be negative");
				
				group = grp;
				name = colname;
				descriptor = desc;
			}

			/// <summary>
			/// Gets the column name.
			/// </summary>
			public string Name
			{
				get{return name;}
			}

			/// <summary>
			/// Gets or sets the descriptor name.
			/// </summary>
			public string Descriptor
			{
				get{return descriptor;}
				set{descriptor = value;}
			}

			/// <summary>
			/// Gets or sets the group.
			/// </summary>
			public int Group
			{
				get{return group;}
				set{group = value;}
			}
		}

        //variables
        private string name;																//the name of this grouping set 
        /// <summary>
        /// The columns list and the columnIndices name map must stay in step; any change to the
        /// order of columns has to rebuild the map.
        /// </summary>
        private ArrayList columns = new ArrayList();										//arraylist of columns.	
        private SortedList columnIndices = new SortedList();								//sortedlist of column indices.	

		#region Constructor(s)
		/// <summary>
        /// Empty Constructor
        /// </summary>
        public DataGrouping()
        {           
            this.name = "none";
        }//constructor()

		/// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="toBeCopied">Grouping to be copied</param>
        public DataGrouping (DataGrouping toBeCopied)
        {        
            ArrayList columnsT = new ArrayList();
            SortedList columnIndicesT = new SortedList();

            // Keys and indices are copied one by one into a new list rather than sharing the
            // source's list.
            ICollection keyVals = toBeCopied.columnIndices.Keys;
            foreach(string key in keyVals) 
            {
                string col = key;
                int index = (int)(toBeCopied.columnIndices[key]);
                columnIndicesT.Add(col,index); //copy the sortedlist
            }

            // Each column is recreated through the checking constructor, so a negative group in
            // the source would throw here.
            foreach(Column col in toBeCopied.columns)
                columnsT.Add(new Column(col.Group, col.Name, col.Descriptor)); //copy the columns
            
            this.columns = columnsT;
            this.columnIndices = columnIndicesT; //copy the indices
            this.name = toBeCopied.name;
        }//constructor(DataGrouping)

		/// <summary>
		/// The file constructor
		/// </summary>
		/// <param name="fileName">The filename of the datagrouping file to read in.</param>
		/// <param name="dataset">A dataset to load columns from if fileName given is null.</param>
		public DataGrouping(string fileName, DataSet dataset)
		{
			this.Load(fileName, dataset);
		}//constructor(filename)
		#endregion

		#region Public properties
		/// <summary>
		/// Gets the number of columns in this datagroup.
		/// </summary>
		public int NumCols
		{
			get{return this.columns.Count;}
		}

		/// <summary>
		/// Gets the number of unique group ids.
		/// </summary>
		public int NumGroupIds
		{
			get{return this.GetUniqueGroups().Count;}
		}

		/// <summary>
		/// Gets the number of unique group descriptors.
		/// </summary>
		public int NumGroupDescriptors
		{
			get{return this.GetUniqueDescriptors().Count;}
		}

		/// <summary>
		/// Gets or sets the name of the datagrouping.
		/// </summary>
		public string Name
		{
			get{return name;}
			set{name = value;}
		}

		#endregion

		#region Public methods
		/// <summary>
		/// Adds a column. Throws an exception if this column ID already exists
		/// </summary>
		/// <param name="name">The column name</param>
		/// <param name="descriptor">The group name</param>
		public void Add(string name, string descriptor)
		{
			// Group 0 is the default, the same group given to otherwise unassigned columns in Load
			// and MultiLoad.
			this.Add (name, descriptor,0);
		}

        /// <summary>
        /// Adds a column. Throws an exception if this column ID already exists
        /// </summary>
        /// <param name="name">The column name</param>
        /// <param name="descriptor">The group name</param>
		/// <param name="group">The group id.</param>
        public void Add (string name, string descriptor, int group)
        {
            if (columnIndices.ContainsKey(name))
                throw new Exception ("\n  Error in DataGrouping: trying to add column with duplicate ID");

            Column column = new Column(group,name,descriptor);
            columns.Add(column);
            // The index is taken after the add, so it is always the last position.
            int index = columns.IndexOf(column);
            columnIndices.Add(name,index);
        }//Add()

        /// <summary>
        /// Removes a column.
        /// </summary>
        /// <param name="colIndex">The column index.</param>
        public void Remove(int colIndex)
        {
            try
            {
	            // The name is looked up before RemoveAt, since the index would point to the next
	            // column afterwards.
	            columnIndices.Remove(this.GetName(colIndex));
                columns.RemoveAt(colIndex);
            }
            catch(Exception e)
            {
				throw new Exception(e.Message + "\n  Error in DataGrouping: trying to remove a column with nonexistant index");
            }
			// Every column after the removed one shifts down by one, so the whole name map is
			// rebuilt.
			this.RebuildColumnIndices();
        }

		/// <summary>
		/// Rebuilds the column name to index lookup from the current column order.
		/// </summary>
		private void RebuildColumnIndices()
		{
			// IndexOf finds the first equal reference, which is correct because each Column object
			// is stored once.
			columnIndices.Clear();
			foreach(Column col in columns)
				columnIndices.Add(col.Name, columns.IndexOf(col));
		}

        /// <summary>
        /// Gets the column name for the given index. Throws if the index is invalid.
        /// </summary>
        /// <param name="colIndex">The column index</param>
        public string GetName(int colIndex)
        {
            try 
            { 
                return ((Column)columns[colIndex]).Name; 
            }
            catch(Exception e) { 
                throw new Exception(e.Message + "\n  Error in DataGrouping: attempting to access a column id out of bounds"); 
            }
        }

        /// <summary>
        /// Gets the group name for the given col index. Throws if index is invalid
        /// </summary>
        /// <param name="colIndex">The column index.</param>
        public int GetGroup(int colIndex)
        {
            try 
            { 
                return ((Column)columns[colIndex]).Group; 
            }
            catch(Exception e) { 
                throw new Exception(e.Message + "\n  Error in DataGrouping: attempting to access a column group out of bounds");  
            }
        }

        /// <summary>
        /// Gets the group name for a given column name. Throws if column name is invalid
        /// </summary>
        /// <param name="name">The column name.</param>
        public int GetGroup(string name)
        {
            if (!columnIndices.ContainsKey(name))
                throw new Exception ("\n  Error in DataGrouping: Attempting to get Group on nonexistant column ID");
            else
                return ((Column)(columns[(int)columnIndices[name]])).Group;          
        }

		/// <summary>
		/// Sets the group id for a given column index.
		/// </summary>
		/// <param name="colIndex">The column index.</param>
		/// <param name="group">The group id.</param>
		public void SetGroup(int colIndex, int group)
		{
			if(group < 0)
				throw new Exception ("\n  Error in DataGrouping: Cannot change group value to negative");
			try 
			{ 
				((Column)columns[colIndex]).Group = group;  
			}
			catch (Exception e) 
			{ 
				throw new Exception (e.Message + "\n  Error in DataGrouping: tring to set a group for a column index out of bounds"); 
			}		
		}

        /// <summary>
        /// Sets the group id for a given column id
        /// </summary>
        /// <param name="name">The column id.</param>
        /// <param name="group">The group id.</param>
        public void SetGroup(string name, int group)
        {
			if(group < 0)
				throw new Exception ("\n  Error in DataGrouping: Cannot change group value to negative");
	        if (!columnIndices.ContainsKey(name))
				throw new Exception ("\n  Error in DataGrouping: tring to set a group for a column with nonexistant name");
			((Column)(columns[(int)columnIndices[name]])).Group = group;             
        }

        /// <summary>
        /// Gets the group descriptor for a given column index. Throws if col index is invalid
        /// </summary>
        /// <param name="colIndex">The column index.</param>
        public string GetDescriptor(int colIndex)
        {
            try 
            { 
                return ((Column)columns[colIndex]).Descriptor;  
            }
            catch (Exception e) {
                throw new Exception (e.Message + "\n  Error in DataGrouping: trying to get descriptor for a column index out of bounds");
            }
        }

        /// <summary>
        /// Gets the group descriptor for a given column name. Throws if name doesn't exist
        /// </summary>
        /// <param name="name">The column name.</param>
        public string GetDescriptor(string name)
        {
			if (!columnIndices.ContainsKey(name))
				throw new Exception ("\n  Error in DataGrouping: tring to get a descriptor for a column with nonexistant ID");
			else
				return ((Column)(columns[(int)columnIndices[name]])).Descriptor;             
        }

        /// <summary>
        /// Gets the index of the column with the specified name.
        /// Throws if not found
        /// </summary>
        /// <param name="name">The column name.</param>
        public int GetIndex(string name) {
            if (!columnIndices.ContainsKey(name))
                throw new Exception ("\n  Error in DataGrouping: trying to get index for a column with nonexistant ID");
            return (int)columnIndices[name];
        }
		
		/// <summary>
		/// Gets the column name and group desciptor of the given index.
		/// </summary>
		/// <param name="index">The column index.</param>
		/// <returns>A string array where element [0] is the column name and element [1] is the group descriptor</returns>
		public string[] GetColumnInfo(int index)
		{
			// Only the upper bound is checked here; a negative index fails in the ArrayList access
			// with its own exception.
			if(index >= this.NumCols)
				throw new Exception("\n  Error in DataGrouping: attempting to index column out of bounds");
		
			string[] toRet = new string[2];
			toRet[0] = ((Column)columns[index]).Name;
			toRet[1] = ((Column)columns[index]).Descriptor;

			return toRet;
		}

        /// <summary>
        /// Removes all columns in the group
        /// </summary>
        public void Clear()
        {
            columnIndices.Clear();
            columns.Clear();
        }

		/// <summary>
		/// Gets the ArrayList of unique group descriptors in the DataGroup
		/// </summary>
		/// <returns>ArrayList of unique group descriptors in the DataGroup</returns>
		public ArrayList GetUniqueDescriptors () 
		{
			ArrayList uniqueDescriptors = new ArrayList();
    
			for (int index=0; index<columns.Count; index++) 
			{
				// Entries keep the order in which each value first appears in the columns.
				if (uniqueDescriptors.Contains(((Column)columns[index]).Descriptor) == false) 
					uniqueDescriptors.Add(((Column)columns[index]).Descriptor);
			}

			return uniqueDescriptors;
		} 

        /// <summary>
        /// Gets the ArrayList of unique group descriptors in the DataGroup for a given group id.
        /// </summary>
        /// <param name="group">The group id.</param>
        /// <returns>ArrayList of unique group descriptors in the DataGroup for a given group id.</returns>
        public ArrayList GetUniqueDescriptorsForGroup(int group)
        {
            ArrayList uniqueDescriptors = new ArrayList();
    
            for (int index=0; index<columns.Count; index++) 
            {
                if ( ((Column)columns[index]).Group ==  group && uniqueDescriptors.Contains(((Column)columns[index]).Descriptor) == false) 
                    uniqueDescriptors.Add(((Column)columns[index]).Descriptor);
            }

            return uniqueDescriptors;
        } 

		/// <summary>
		/// Gets the ArrayList of unique group ids in the DataGroup
		/// </summary>
		/// <returns>ArrayList of unique group ids in the DataGroup</returns>
		public ArrayList GetUniqueGroups () 
        {
            ArrayList uniqueGroups = new ArrayList();
	    
            for (int index=0; index<columns.Count; index++) 
            {
                if (uniqueGroups.Contains(((Column)columns[index]).Group) == false) 
                    uniqueGroups.Add(((Column)columns[index]).Group);
            }

            return uniqueGroups;
        } 

		/// <summary>
		/// Get all column names for a specified group descriptor
		/// </summary>
		/// <param name="descriptor">The descriptor to find columns for</param>
		/// <returns>Arraylist of Column Names</returns>
		public ArrayList GetColumnsForDescriptor(string descriptor) 
		{
			ArrayList columnIdsForGroup = new ArrayList();
    
			for (int i=0; i<columns.Count; i++) 
			{
				if (((Column)columns[i]).Descriptor == descriptor)
					columnIdsForGroup.Add(((Column)columns[i]).Name);
			}

			return columnIdsForGroup;
		} 

		/// <summary>
		/// Gets all column names for a given specified group id
		/// </summary>
		/// <param name="group">The group</param>
		/// <returns>Arraylist of Column Names</returns>
		public ArrayList GetColumnsForGroup(int group) 
		{
			ArrayList columnIdsForGroup = new ArrayList();
    
			for (int i=0; i<columns.Count; i++) 
			{
				if (((Column)columns[i]).Group == group)
					columnIdsForGroup.Add(((Column)columns[i]).Name);
			}

			return columnIdsForGroup;
		} 

		/// <summary>
		/// Randomizes the order of the datagrouping for sampling.
		/// </summary>
		public void RandomizeOrder()
		{
			try
			{
			// The list is shuffled by picking random positions and skipping those already taken.
			ArrayList unsorted = columns;
			ArrayList sorted = new ArrayList(unsorted.Count);

			// Seeding from the current millisecond limits the seed to 0..999, so orders repeat
			// between runs.
			Random rand = new Random(DateTime.Now.Millisecond);

			int random;

			for(int i=0;i<unsorted.Count;)
			{
				random = rand.Next(unsorted.Count);

				//edge case if the first elem in sorted is never put in...
				if(i==(unsorted.Count-1) && !sorted.Contains(unsorted[0]))
					random = 0;			

				if(sorted.Contains(unsorted[random]))
					continue;
						
				sorted.Add(unsorted[random]);
				i++;			
			}

			// The name map is rebuilt, so lookups by name follow the new positions.
			columns = sorted;
			RebuildColumnIndices();
			} catch {}
		}//randomize

		#endregion

		#region File Methods
		/// <summary>
		/// Load the data grouping from a SWQAS-type textfile (with column headers)
		/// </summary>
		/// <param name="fileName">Name of file</param>
		/// <exception cref="Exception">Thrown for IO errors/poor formatting</exception>
		public void Load(String fileName)
		{
			this.Load(fileName,null);
		}

		/// <summary>
		/// Loads the DataGroupings from the file, performs validation. 
		/// If the filename is null it will put all columns in from the dataset in a group named 'Null'
		/// </summary>
		/// <param name="fileName">The file to load from</param>
		/// <param name="dataset">The DataSet to verify that the same # of columns are in this DataGrouping</param>
		/// <exception cref="Exception">Thrown for IO errors, formatting errors, number of columns in the DataGroup != # of columns in DataSet</exception>
		public void Load(String fileName, DataSet dataset)
		{
			name = "none";
			// Closed in the finally below, on failure as well.
			FileStream stream = null;
			try 
			{
				// Clear runs before any file checks, so a failed load leaves this grouping empty.
				Clear();
				
				if(fileName == null)
				{
					// With no file, every dataset column goes into group 0 with descriptor "Null";
					// the dataset must not be null in this case.
					for(int i=0;i<dataset.NumCols;i++)
						this.Add(dataset.GetColumnName(i),"Null",0);
				}
				else
				{
					// Open the file for reading (this will throw an exception if file does not exist).
					try 
					{ 
						stream = new FileStream( fileName, FileMode.Open, FileAccess.Read, FileShare.None );
					}
					catch( Exception exception ) 
					{
						throw( new Exception( exception.Message + "\n  Unable to open a stream to the file `" + fileName + "'!" ) );
					}

					// Get a stream reader for the file
					StreamReader reader;
					try 
					{ 
						reader = new StreamReader( stream ); 
					}
					catch( Exception exception ) 
					{
						stream.Close();
						throw( new Exception( exception.Message + "\n  Unable to open the file `" + fileName + "' for reading!" ) );
					}

					// The first line is a header and is skipped.
					string readStr = reader.ReadLine();
					char delimit = '\t';
					// The delimiter follows the last three characters of the name: "csv" means
					// comma, anything else means tab; a name shorter than three characters throws.
					if(fileName.Substring(fileName.Length-3,3) == "txt")
						delimit = '\t';
					if(fileName.Substring(fileName.Length-3,3) == "csv")
						delimit =',';

					char[] toSplit = {delimit};
					while( (readStr = reader.ReadLine()) != null)
					{					
						string[] row = readStr.Split(toSplit);
						// Each row is name, group and an optional descriptor; without one the
						// descriptor becomes "Group " followed by the group number.
						int group = int.Parse(row[1]);
						this.Add( row[0], row.Length < 3 ? "Group "+group : row[2], group);
					}

					// The column count is only checked after all rows have been added, so a
					// mismatch still throws after this grouping has been filled.
					if(dataset != null && dataset.NumCols != NumCols)
					{
						// Close the file.
						reader.Close();
						stream.Close();
						throw(new Exception("\n  Number of columns in DataSet is not equal to the number of rows in file `"+fileName+"'!"));
					}
					// Close the file.
					reader.Close();
					stream.Close();
				}//fileName != null
			}
			catch (Exception exception) 
			{
				throw(new Exception(exception.Message+"\n  Failed to read a "+this.GetType().ToString()+" from the file `"+fileName+"'!" ));
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
		}//Load

		/// <summary>
		/// Load a series a datagroupings from a file (1 name followed by the groups of column headers) on consecutive lines
		/// with the commands #datapoints #information #platform #landuse #period #source to differentiate what deals with what
		/// and on each line for the type of grouping the column headers that occur in that typee seperated by : ('#IsLocalwq: 12.03.91, 12.01.65' belongs on #information line &
		/// will be matched to any column in the informationset with that value somewhere. If it is at the beginning it is the name of that metric... 
		/// if it is in the middle (2,3) it is the group
		/// (asterisks are accepted as wildcards at the end of values '#IsLocalwq: 12.*' will match anhy value in IsLocalwq that starts with 12.)
		/// When done with the datagroubings, start another with a blank line and then the name
		/// </summary>
		/// <param name="fileName">The filename to load from</param>
		/// <param name="data">The dataset to match the names of the columns to (taken from Information set)</param>
		/// <param name="info">The Information set to read metadata from</param>
		/// <returns>A arraylist of datagroupings </returns>
		public static ArrayList MultiLoad(string fileName, IDataSet data, InformationSet info)
		{
			ArrayList toRet = new ArrayList();
			try 
			{
				DataGrouping dGroup;

				// Open the file for reading (this will throw an exception if file does not exist).
				FileStream stream;
				try 
				{ 
					stream = new FileStream( fileName, FileMode.Open, FileAccess.Read, FileShare.None );
				}
				catch( Exception exception ) 
				{
					throw( new Exception( exception.Message + "\n  Unable to open a stream to the file `" + fileName + "'!" ) );
				}

				// Get a stream reader for the file
				StreamReader reader;
				try 
				{ 
					reader = new StreamReader( stream ); 
				}
				catch( Exception exception ) 
				{
					stream.Close();
					throw( new Exception( exception.Message + "\n  Unable to open the file `" + fileName + "' for reading!" ) );
				}
				
				// Format of a grouping line: the group number, then a list of
				// "column(value,value)" entries separated by ':' or ';'.
				char[] toSplit = {':',';'};
				char[] toSplitValues = {'(',',',')'};

				//the read lines
				string readStr = reader.ReadLine(),toAdd;
				string[] row,values;
				string column;
				
				//loop the file...
				do
				{					
					//there are two type of datagroupings, major and minor type.. major type is the one generated by default and shown .. minor type is additional ones (you can tell because they will have a descriptor)
					//reset vars
					dGroup = new DataGrouping();
					// The first line of each block is the grouping's name.
					dGroup.Name = readStr; 
					readStr = reader.ReadLine();

					//for all the groupings
					do
					{					
						row = readStr.Split(toSplit);
						int grp = int.Parse(row[0]);
						// Lines with a group outside 0 to 2 are skipped.
						if(grp<0 || grp>2) //it is not valid if not 0 - 2
						{
							readStr = reader.ReadLine(); 
							continue;
						}

						//for all the columns in the current type
						for(int i=1;i<row.Length;i++)
						{
							values = row[i].Split(toSplitValues);
							column = values[0];
							//for all the values in the current column
							for(int j=1;j<values.Length;j++)
							{
								//look for matching column names in report set
								for(int k=0;k<data.NumCols;k++)
								{
									toAdd = data.GetColumnName(k);
									try
									{
										// GetIndex throws for an unknown name, so the catch block
										// below runs only for columns not yet added; a column
										// keeps the first group it matched.
										dGroup.GetIndex(toAdd); //column is already in here... don't do anything 
									}
									catch
									{
										//check if this column has a matching value
										//set the value, if the thing is not found then it will end up null...
										string valueInReportSet = null; //valueInReportSet is the value from the col we are looking for which report set column *k* contains the data for, 
										try
										{	
											// Any lookup failure leaves the value null, so a
											// dataset column unknown to the information set is
											// just not matched.
											valueInReportSet = info.GetDataPoint(info.GetRowIndexFromId(toAdd),
												info.GetColIndexFromName(column));
										}catch{}

										// Matching is exact string equality.
										if(valueInReportSet == values[j] && valueInReportSet != null)
											dGroup.Add(toAdd,valueInReportSet,grp);
									}
								}
							//end report column headers 
							}
						//end values per line		
						}//end all cols in a row
					
						// A blank line or the end of the file closes the current grouping.
						readStr = reader.ReadLine(); //move on to next line ...
						
					}while(readStr != "" && readStr != null); //end grouping add loop
					
					//look for unfound columns and add them to null
					for(int j=0;j<data.NumCols;j++)
					{
						toAdd = data.GetColumnName(j);
						try
						{
							// Columns that matched nothing are added to group 0 with descriptor
							// "null", so every grouping covers all dataset columns.
							dGroup.GetIndex(toAdd); //guess if it is in... then it is added
						}catch{ dGroup.Add(toAdd,"null",0);}
					}

					//add grouping to return value spot...
					if(dGroup.GetColumnsForGroup(1).Count + dGroup.GetColumnsForGroup(2).Count > 0) 
						toRet.Add(dGroup);
					
					// progress to next lineso we can see if we need to do another perm		
					readStr = reader.ReadLine();
					
				}while(readStr != null); //end file

				// Close the file.
				reader.Close();
				stream.Close();
			}
			catch (Exception exception) 
			{
				// The stack trace is appended to the message so the inner failure location
				// survives being rewrapped.
				throw(new Exception(exception.Message+exception.StackTrace+"\n  Failed to load DataGroupings from the file `"+fileName+"'!" ));
			}

			return toRet;		
		}//MultiLoad


		/// <summary>
		/// Save the DataGrouping to an external text file (in SWQAS format)
		/// </summary>
		/// <param name="fileName">The file name to save to</param>
		/// <exception cref="Exception">Thrown for IO errors</exception>
		public void Save(string fileName)
		{
			FileStream stream;
			StreamWriter writer;
			String delimit; 
			try 
			{
				delimit = "\t";
				// Open the file to write (overwrite if it already exists).
				try 
				{ 
					stream = new FileStream( fileName, FileMode.Create ); 
				}
				catch( Exception exception ) 
				{
					throw( new Exception( exception.Message + "\n  Unable to open a stream to the file `" + fileName + "'!" ) );
				}

				// Get a stream writer for the file
				try 
				{ 
					writer = new StreamWriter( stream ); 
				}
				catch( Exception exception ) 
				{
					stream.Close();
					throw( new Exception( exception.Message + "\n  Unable to open the file `" + fileName + "' for writing!" ) ); 
				}
				// The delimiter uses the same extension rule as Load, so a saved file loads back
				// with the same separator.
				if(fileName.Substring(fileName.Length-3,3) == "txt")
					delimit = "\t";
				if(fileName.Substring(fileName.Length-3,3) == "csv")
					delimit = ",";

				// Load skips this header line.
				writer.WriteLine("Name"+delimit+"Group"+delimit+"Descriptor");

				foreach(Column col in columns)
				{
					writer.WriteLine(col.Name+delimit+col.Group+delimit+col.Descriptor);
				}//forcols

				// Close the writer
				writer.Close();
				stream.Close();
			}							
			catch (Exception exception) 
			{
				throw (new Exception (exception.Message + "\n  Failed to write "+this.GetType().ToString()+" `"+name+"' to the file `"+fileName+"'!"));
			}
		}//save		

		#endregion

		/// <summary>
		/// For Easy testing of 10 fold XVal.. splits the datagroup into kFold groups... "samples" from column group 1 first, then from the rest..
		/// kFold is capped at the total number of points in groups 1 and 2.
		/// </summary>
		/// <param name="kFold">The amount to geberate</param>
		/// <returns>An ArrayList of ArrayLists of column names per group</returns>
		public ArrayList GenerateKGroups(int kFold)
		{
			ArrayList retVal = new ArrayList(); //list containing lists of column names per group

			//make sure we can work with this
			ArrayList spl = GetColumnsForGroup(1); //these are the sample points
			ArrayList resis = GetColumnsForGroup(2); //we can generate test sets from resis points all day long...
			int numSpl = spl.Count;
			int numResi = resis.Count;
			// Only groups 1 and 2 are split; other groups are left out.
			int numTot = numSpl+numResi;

			//if we can't split them up into k sets...
			if(kFold < 2)
				return retVal;
			
            //rare case of way more... we'll cap it ...
	        if(kFold > numTot)
	            kFold = numTot;
	            
			//add spl first.. and reslds that
			spl.AddRange(resis);

			for(int i=0;i<kFold;i++)
			{
				ArrayList cGroup = new ArrayList();
				// Points are dealt round robin: with 7 points and k = 3 the groups hold indexes
				// {0,3,6}, {1,4} and {2,5}, so group sizes differ by at most one.
				for(int j=0;j<numTot;j++)
					if(j%kFold == i) //if we have the right mod..
						cGroup.Add((string)spl[j]);

				retVal.Add(cGroup);
			}//ea group

			return retVal;
		}//generateKGroups
	}//class
}//ns
