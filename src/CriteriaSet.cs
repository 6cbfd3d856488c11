using System;
using System.Collections;
using System.IO;

namespace Zalbetia
{
	/// <summary>
	/// A collections of Criteria with an operation that relies on values inputted (set for each criteria).
	/// Many criteria sets can share a criteria (ie. Many different sets might have a beoretical depth criteria.
	/// </summary>
	public class CriteriaSet
	{
		/// <summary>
		/// The developers can set some 'variables'. They actually remain equal to everything in the set (exp. numPass, which is the number of criteria that are true)
		/// </summary>
		protected struct columnValue
		{
			///<summary>The name of the column</summary>
			public string name;
			///<summary>The value of the column</summary>
			public double val; 
		} 

		//vars
		///<summary>A simple expression for determining if a criteria set has passed. Uses a custom variable, numPass, which is the number of true criterias.</summary>
		protected string pass;						
		///<summary>Set if the passing expression contains an operation on numPass</summary>
		protected double numPass;

		///<summary>The collection of criterias</summary>
		protected ArrayList criterias = new ArrayList();
		///<summary>The collection of column values (set for each datapoint to be evaluated</summary>
		protected ArrayList columnValues = new ArrayList();

		/// <summary>
		/// Empty constructor (use a .load(filename) or AddCriteria to add criteria to the set
		/// </summary>
		public CriteriaSet()
		{
		}

		/// <summary>
		/// Constructor (set).
		/// </summary>
		/// <param name="pass">An expression that returns true if a criteria set is passed. Consider using numPass, which is a variable that equals the number of criteria in the set that are true.</param>
		/// <param name="criterias">An arraylist of Criteria to add to this CriteriaSet</param>
		public CriteriaSet(string pass, ArrayList criterias)
		{
			// The pass expression is stored as given and only parsed when Passes() runs, so a
			// malformed expression surfaces there, not here.
			this.pass = pass;
			foreach(Criteria crit in criterias)
				AddCriteria(crit.Name,crit.Operator,crit.Value);
			
			// NaN marks numPass as not yet computed; the copy constructor carries the source's
			// value over as is.
			numPass = double.NaN;
		} 

		/// <summary>
		/// Copy Constructor
		/// </summary>
		/// <param name="cloneMe"></param>
		public CriteriaSet(CriteriaSet cloneMe)
		{
			// Criteria are deep-copied, but columnValue is a struct so each Add copies it by
			// value; the two sets share nothing after this.
			pass = cloneMe.Pass;
			numPass = cloneMe.NumPass;
			foreach(Criteria crit in cloneMe.Criterias)
				criterias.Add(new Criteria(crit));
			foreach(columnValue col in cloneMe.Columns)
				columnValues.Add(col);
		} 

		#region Public Properties

		/// <summary>
		/// Get/set the expression that determines passing or not of a set
		/// </summary>
		public string Pass{ get { return pass; } set{ pass = value; } } 
		
		/// <summary>
		/// Get/set the numpass value
		/// </summary>
		public double NumPass{ get { return numPass; } set{ numPass = value; } } 

		/// <summary>
		/// Get/set the collection of criterias in this set
		/// </summary>
		public ArrayList Criterias{ get { return criterias; } set{ criterias = value; } }

		/// <summary>
		/// Get/set the column names and values for those columns of the current datapoint
		/// </summary>		
		public ArrayList Columns{ get { return columnValues; } set{ columnValues = value; } }

		#endregion

		#region Public Functions

		/// <summary>
		/// Add a new criteria to the criteria set. Throws if a criteria with the name already exists in the set.
		/// </summary>
		/// <param name="name">name of the column</param>
		/// <param name="op">operator used to evaluate the criteria</param>
		/// <param name="val">value of the criteria to compare against</param>
		public void AddCriteria(string name, string op, double val)
		{
			// Criteria added this way count toward numPass; only the four-argument overload can
			// exclude one.
			AddCriteria(name,op,val,false);
		}

		/// <summary>
		/// Add a new criteria to the criteria set. Throws if a criteria with the name exists in the set.
		/// </summary>
		/// <param name="name">name of the column</param>
		/// <param name="op">operator used to evaluate the criteria</param>
		/// <param name="val">value of the criteria to compare against</param>
		/// <param name="ignoreNumPass">determines whether to ignore this criteria when computing the numPass variable</param>
		public void AddCriteria(string name, string op, double val, bool ignoreNumPass)
		{					
		    // Names must be unique within a set because Passes() binds each criterion's result as
		    // a variable under its name.
		    foreach(Criteria c in criterias) 
				if (name == c.Name)
					throw new Exception("Criteria "+name+" can not be added because it already exsits in set");

			// The new criterion goes last, so the order of criterias follows the order of adds and
			// the order of lines in a loaded file.
			Criteria toAdd = new Criteria(name,op,val, ignoreNumPass);
			criterias.Add(toAdd);
		}//addCriteria 

		/// <summary>
		/// Set the value of a column to val
		/// </summary>
		/// <param name="name">the name of the column</param>
		/// <param name="val">the value to set the column to.</param>
		public void SetColumnValue(string name, double val)
		{
			// Only names that appear in some criterion are accepted, so stray columns of a
			// datapoint cannot leak into the evaluation.
			bool found = false;
			
			//make sure col at least exists in criteria
			for(int i=0,size=criterias.Count;i<size && !found;i++)
				if(name == ((Criteria)criterias[i]).Name)
					found = true;

			if(found)
			{
				// Values are appended, never replaced, so setting the same column twice leaves two
				// entries; Passes() then binds the name twice and ClearVariables() is the way to
				// start a new datapoint.
				columnValue newCol;
				newCol.name = name; 
				newCol.val = val;
				columnValues.Add(newCol);
				numPass = double.NaN; //clear out old numPass val since we have new info ...
			}
			else
				throw new Exception(name+" is not part of this criteria set!");
		}//setColumnValue

		/// <summary>
		/// Evaluates all criteria.. set all of the column values with setColumnValue before using this! Returns -1 if a criteria set is not passed, else returns number of criteria passed
		/// </summary>
		public int Passes()
		{
			// Two levels of evaluation: each criterion becomes its own expression such as "depth >
			// 3", and its boolean result is then bound as a variable of the same name in the pass
			// expression.
			Expression passes = new Expression();
			passes.Function = pass;

			// This local hides the numPass field, so Passes() never writes the field.
			int numPass = 0;

			foreach(Criteria crit in criterias)
			{
				bool found = false;
				Expression uniCriteria = new Expression();
				// The expression text is built from Name, Operator and Value separated by spaces,
				// so a column name must itself be usable as a variable in the expression language.
				uniCriteria.Function = crit.Name +" "+ crit.Operator +" "+ crit.Value;

				foreach(columnValue col in columnValues)
				{
					if(crit.Name == col.name)
					{
						found = true;
						uniCriteria.AddSetVariable(crit.Name,col.val);
					}
				}

				// Every criterion needs a value for the current datapoint; one missing column
				// aborts the whole evaluation rather than counting as a fail.
				if(!found)
					throw new Exception("Column "+crit.Name+" does not have a value!");
				
				passes.AddSetVariable(crit.Name,uniCriteria.EvaluateB());
				// Criteria added with ignoreNumPass still appear as named variables in the pass
				// expression but are not counted; Load uses this for "rank".
				if(uniCriteria.EvaluateB() && !crit.IgnoreNumPass)
					numPass++;
			}

			// Example: three criteria of which two are true gives numPass = 2, so "numPass >= 1"
			// passes and 2 is returned, while "numPass >= 3" fails and -1 is returned.
			passes.AddSetVariable("numPass", numPass);
			
			// A passing set with zero counted criteria returns 0, which is distinct from the -1
			// failure value.
			if(!passes.EvaluateB())
				return -1;
			return numPass;
		}//pass()

		/// <summary>
		/// Removes all columns values. Good to call between buildign a dataset, unless you want an entire dataset based on the last row you evaluated.
		/// </summary>
		public void ClearVariables()
		{
			// Criteria and the pass expression are kept; only the per-datapoint values go.
			columnValues.Clear();
		}//clearVariables()
	
		/// <summary>
		/// Removes all values for criteria and columns
		/// </summary>
		public void Clear()
		{
			// Pass becomes empty here; Load sets a default right after, but direct callers must
			// set Pass again before calling Passes().
			pass = "";
			numPass = double.NaN;
			criterias.Clear();
			columnValues.Clear();
		}  

		/// <summary>
		/// Returns the collection of column names, simpler to access them otherwise :)
		/// </summary>
		/// <returns>The collection of all columns in the criteriaset</returns>
		public ArrayList GetColumns()
		{
			// Names come from the values set for the current datapoint, in the order they were
			// set, so the list is empty after ClearVariables() and can repeat a name.
			ArrayList cols = new ArrayList();
			foreach(columnValue col in columnValues)
				cols.Add(col.name);
			return cols;
		}//getColumns

		#endregion

		#region File Methods

		/// <summary>
		/// Load criteria from file.  Throws an exception if the file does not exist
		/// Sets the pass function to all criteria must be true by default. You can set this yourself afterwords if you so desire.
		/// </summary>
		/// <param name="fileName">The name of the file to load</param>
		/// <exception cref="Exception">Thrown for IO errors or poorly formatted input files</exception>
		public void Load(string fileName)
		{
			// Closed in the finally below, on failure as well.
			FileStream stream = null;
			try
			{
				// Clear runs before the file is opened, so a load that fails on a missing file
				// still leaves this set empty.
				Clear();

				// Open the file for reading (this will throw an exception if file does not exist).
				try
				{
					// FileShare.None locks the file against any other reader or writer while it is
					// being loaded.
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

				string readStr;
				// Fields are split on single spaces or tabs, so two separators in a row give an
				// empty field and the line is rejected as improper.
				char[] delimit = new char[]{' ','\t','\n'};

                // Default rule: at least one counted criterion must be true.
                this.pass = "numPass >= 1";
				while( (readStr = reader.ReadLine()) != null)
				{
					string[] strs = readStr.Split(delimit);						
				    try	
							{
					// A "rank" line is added as a criterion that is never counted, and the pass
					// rule changes so that rank must hold as well as at least one other criterion.
					if(strs[0] == "rank")
					{
						// Fields after the third are ignored; fewer than three fields or a
						// non-numeric value throws and is reported with the offending line.
						AddCriteria(strs[0],strs[1],double.Parse(strs[2]),true);	
						this.pass = "(rank) && (numPass >= 1)";                         
					}
					else
					    AddCriteria(strs[0],strs[1],double.Parse(strs[2]));	
							}
						catch(Exception e)
						{
						throw new Exception ("Improper entry in file " + fileName + ":\n" + readStr , e);
						} 
				}

				// Close the file.
				reader.Close();
				stream.Close();
			}
			catch( Exception exception )
			{
				// Each layer appends its own text to the message, so the final message reads from
				// the innermost cause outward.
				throw( new Exception( exception.Message + "\n  Failed to load a " + this.GetType().ToString() + " from the file `" + fileName + "'!" ) );
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
		}//load
		
		/// <summary>
		/// Save criteria to a SWQAS criteria text file.  
		/// </summary> 
		/// <param name="fileName">Name of the file.</param>
		/// <exception cref="Exception">Thrown for IO errors.</exception>
		public void Save(string fileName)
		{
			try
			{
				// Open the file to write (overwrite if it already exists).
				FileStream stream;
				try
				{
					// FileMode.Create truncates an existing file; Pass is not written, so a later
					// Load falls back to the default rule.
					stream = new FileStream( fileName, FileMode.Create );
				}
				catch( Exception exception )
				{
					throw( new Exception( exception.Message + "\n  Unable to open a stream to the file `" + fileName + "'!" ) );
				}

				// Get a stream reader for the file
				StreamWriter writer;
				try
				{
					writer = new StreamWriter( stream );
				}
				catch( Exception exception )
				{
					stream.Close();
					throw( new Exception( exception.Message + "\n  Unable to open the file `" + fileName + "' for writing!" ) );
				}

				// Each line is written in the same "name operator value" form that Load reads
				// back.
				foreach(Criteria crit in criterias)
					writer.WriteLine(crit.Name+" "+crit.Operator+" "+crit.Value.ToString());

				// Close the file.
				writer.Close();
				stream.Close();
			}
			catch( Exception exception )
			{
				throw( new Exception( exception.Message + "\n  Failed to save criteria to the file `" + fileName + "'!" ) );
			}
		}//Save
		#endregion
	}//class
}
