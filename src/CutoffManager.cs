using System;
using System.Collections;
using System.IO;

namespace Zalbetia
{
	/// <summary>
	/// A criteria manager that also generates all possible combinations of criteria sets based on input.
	/// AddColumnCriteria() Is used to add criteria of a certain type.  It is completely flexible as to type.
	/// IE one could add a cutoffManager filled with Zalbetia.CutoffCriteria or a CutoffManager filled with some custom CIBCriteria.
	/// </summary>
    [Serializable]
	public class CutoffManager : CriteriaManager
	{
		//vars
		private CombinationManager comboManager;

		///<summary>Get the numPassOp (can be blank)</summary>
		public string NumPassOp
		{
			// Empty until the first numPass criterion is added.
			get { return numPassOp;}
		}

		///<summary>Get the numPasses</summary>
		public ArrayList NumPasses
		{
			// Returns a copy so callers cannot change the list behind the combination count.
			get { return new ArrayList(numPasses); }	    
		}

		///<summary>Returns the number of possible combinations based on the values &  operators the cutoffmanager was fed.</summary>
		public int NumCombinations
		{
			// The product of the option counts of every column plus the numPass slot; for example
			// two columns with 3 and 4 values and two numPass values give 3*4*2 = 24.
			get {return comboManager.NumCombinations;}
		}

		/// <summary>
		/// Returns true if prefilter is null or blank
		/// </summary>
		public bool PreFilterIsNull
		{
			get { 
				// Only a filter string that was set counts; the generated filter from PreFilter is
				// not taken into account.
				return (preFilter == null || preFilter == "");
			}
		}

		/// <summary>
		/// Returns the prefilter as it was passed in constructor, or it can be set.
		/// By default PreFilter will attempts to figure out the prefilter from the given criteria, By passing in a prefilter, this behavoir is overriden
		/// </summary>
		public override string PreFilter
		{
			get { 
				// With no explicit prefilter, the filter is built as the loosest union of all
				// cutoffs, so any row that could pass some combination gets through.
				if(preFilter == null || preFilter == "")
				{
					string filter = "";

					foreach(ColumnCriteria col in colCriteria)
					{ 
						// A sorted copy, so the column's own list keeps the order that GetCriteria
						// indexes into.
						ArrayList values = new ArrayList(col.Values);
						values.Sort();

						//build filter based off of the values
						if(col.Operator.StartsWith(">"))
							filter += col.ColumnName +" "+ col.Operator +" "+ values[0].ToString();
						else if(col.Operator.StartsWith("<"))
							filter += col.ColumnName +" "+ col.Operator +" "+  values[values.Count-1].ToString();
						else if(col.Operator.Equals("==") || col.Operator.StartsWith("!"))
						{
							// Equality and "!" operators cannot collapse to one bound, so each
							// value becomes its own clause joined by OR.
							filter += col.ColumnName +" "+ col.Operator +" "+ values[0].ToString();
							for(int i=1;i<values.Count;i++)
								filter += " || "+ col.ColumnName +" "+ col.Operator +" "+ values[i].ToString();
						}

						// A column whose operator matches no branch adds nothing, but if it is
						// last a trailing " || " from the previous column stays in the filter.
						if(filter != "" && colCriteria.IndexOf(col) != colCriteria.Count-1)
							filter += " || ";
					}//foreach col

					return filter;
				}
				else
					return preFilter;
			}//getter
		}//prefilterprop

		//non-inherited
		protected ArrayList numPasses = new ArrayList();						//list of passing criteria to test (unique).
		protected string numPassOp;

		/// <summary>
		/// Creates an empty cutoff manager... use other methods to do stuff!
		/// </summary>
		public CutoffManager() 
		{ 
			comboManager = new CombinationManager();
			this.numPassOp = "";
  		    this.name = "cutoff";
		}

		/// <summary>
	    /// Copy constructor
	    /// </summary>
	    /// <param name="cloneMe">The cutoffmanager to clone</param>
	    public CutoffManager(CutoffManager cloneMe) : base(cloneMe)
		{ 
			// A fresh combination manager is rebuilt from the copied sizes so the clone does not
			// share index state with the source.
			comboManager = new CombinationManager();
			this.numPasses = cloneMe.NumPasses;
			this.numPassOp = cloneMe.numPassOp;
			ArrayList cSet = new ArrayList();
			foreach(ColumnCriteria cc in cloneMe.ColCriteria)
				cSet.Add(cc.Values.Count);

			// With no numPass values there is still one slot for the default rule, so the
			// combination count never becomes zero because of numPass.
			if(numPasses.Count <= 0)		
				cSet.Add(1);
			else 
				cSet.Add(numPasses.Count);			
			comboManager.BaseSet = cSet;
		    this.name = cloneMe.name;
		}//copy cons

		public override void Add (string colName, string colOperator, double valueToAdd)
		{	                       
			// The operator is checked first so that numPass lines are validated too.
			if(!Criteria.IsOperator(colOperator)) //is it an operator we can deal with
				throw new Exception(colName+" "+colOperator+" is not valid for a cutoff criterion");

           //For pass condition
			if(colName.Equals("numPass"))
            {				
				// All numPass values must share the operator of the first; a different operator or
				// a repeat value throws.
				if(numPasses.Count == 0)
				{
					numPassOp = colOperator;
					numPasses.Add((int)valueToAdd); //will cast (floor), if you try to add 1.5 it will look for exactly 1 criteria to pass...
				} 
				else if(colOperator == this.numPassOp && !numPasses.Contains((int)valueToAdd))
					numPasses.Add((int)valueToAdd);
				else
					throw new Exception("numPass operator incorrect.");
            } 
            else //handle the default - a normal column
				base.Add(colName, colOperator, valueToAdd);
			
			// Rebuilt after every add so NumCombinations and GetCriteria always reflect the
			// current values.
			RebuildCombinationManager();
		}//add()

		public override bool Remove(string colName, string colOperator, string valueToRemoveAsString)
		{
			double valueToRemove;
			try
			{
				// Parsing follows the current culture.
				valueToRemove = double.Parse(valueToRemoveAsString);
			}
			catch
			{
				throw new Exception("CutoffManager: value passed in to remove: "+valueToRemoveAsString+" is not a double!");
			}

			return Remove(colName, colOperator, valueToRemove);
		}//remove

		public override bool Remove(string colName, string colOperator, double valueToRemove)
		{
			// Removing a numPass value always reports success, even when the value was not
			// present.
			bool done = true;
			//For pass condition ...
			if(colName.Equals("numPass"))
				numPasses.Remove((int)valueToRemove);
			else
				done = base.Remove(colName, colOperator, valueToRemove);

			RebuildCombinationManager();
			return done;
		}//remove

		/// <summary>
		/// Updates the comboManager to use the latest info in the cutoffmanager...
		/// </summary>
		private void RebuildCombinationManager()
		{
			// One entry per column with its number of values, then one entry for the numPass
			// choices, always last; GetCriteria relies on that order.
			ArrayList cSet = new ArrayList();
			foreach(ColumnCriteria cc in this.ColCriteria)
				cSet.Add(cc.Values.Count);

			if(numPasses.Count <= 0)
				cSet.Add(1);
			else 
				cSet.Add(numPasses.Count);
			
			comboManager.BaseSet = cSet;
		}

		/// <summary>
	    /// Save the cutoff manager to a file in SWQAS format (w/ NumPasses appended as last line)
	    /// </summary>
	    /// <param name="filename">Name of file to save</param>
	    /// <exception cref="Exception">Thrown for IO errors.</exception>
		public override void Save(string filename)
		{
	        // The base writes the file first; numPass lines are then appended so Load sees them as
	        // ordinary criteria lines.
	        base.Save(filename);
			
			try
			{
				// Open the file to append about the number of passes (default to 1 if not yet set)
				FileStream stream;
				try
				{
					stream = new FileStream( filename, FileMode.Append );
				}
				catch( Exception exception )
				{
					throw( new Exception( exception.Message + "\n  Unable to open a stream to the file `" + filename + "'!" ) );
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
					throw( new Exception( exception.Message + "\n  Unable to open the file `" + filename + "' for appending!" ) );
				}
				
				// When no numPass values are set, the default rule is written so the file states
				// the pass rule explicitly.
				if(this.NumPasses.Count > 0 && this.NumPassOp != null && this.NumPassOp != "")
					foreach(int num in this.NumPasses)
						writer.WriteLine("numPass "+this.NumPassOp+" "+num);
				else
					writer.WriteLine("numPass >= 1");

				// Close the file.
				writer.Close();
				stream.Close();
			}
			catch( Exception exception )
			{
				throw( new Exception( exception.Message + "\n  Unable to append numPass info to "+filename ) );
			}
	    }

		public override CriteriaSet GetCriteria(int criteriaNumber)
		{
			// Callers number combinations from 1.
			criteriaNumber--; //set to zero base
			CriteriaSet toGen = new CriteriaSet();
			
			// The last index picks the numPass value, and the others pick one value per column in
			// ColCriteria order.
			ArrayList indices = comboManager.Combination(criteriaNumber); //will return too many indices ..by 1 because numpass factors in ...
			for(int i=0;i<indices.Count-1;i++)
			{
				ColumnCriteria c = (ColumnCriteria)ColCriteria[i];
				toGen.AddCriteria(c.ColumnName,c.Operator,(double)c.Values[(int)indices[i]]); 
			}

			// With no numPass values the single numPass slot stands for the default rule.
			if(numPasses.Count == 0)
				toGen.Pass = "numPass >= 1";
			else
				toGen.Pass = "numPass "+this.numPassOp+" "+(int)(numPasses[(int)indices[indices.Count-1]]) ;

			return toGen;
		} //getCriteria;
	}//class
} 
