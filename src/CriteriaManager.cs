using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.IO;
namespace Zalbetia
{
   

    /// <summary>
    /// Summary description for CriteriaManager.
    /// </summary>
    [Serializable]
    public class CriteriaManager
    {
        /// <summary>
        /// ColumnCriteria -  A helper class for a CriteriaManager.  However, it could be used by other objects.  This encapsulates column names, 
        /// the use of an operator and a values to
        /// keep track of columns and values in a CriteriaManager.   
        /// </summary>
        [Serializable]
        public class ColumnCriteria
        {
            private string columnName;

            /// <summary>
            /// The name of the column
            /// </summary>
            public string ColumnName
            {
                set
                {
                    columnName = value;
                }
                get
                {
                    return columnName;
                }
            }

            ArrayList values = new ArrayList();
            string @operator;
            /// <summary>
            /// The operator that will be shared 
            /// among all of the numbers
            /// </summary>
            public string Operator
            {
                set
                {
                    @operator = value;
                }
                get
                {
                    return @operator;
                }
            }

            /// <summary>
            /// An array list of double numbers
            /// </summary>
            public ArrayList Values
            {
                set
                {
                    values = value;
                }
                get
                {
                    return values;
                }
            }

            /// <summary>
            /// Constructor. 
            /// </summary>
            public ColumnCriteria() { }


        }

        /// <summary>
        /// The text format written by Save is: name, blank line, user prefilter, blank line,
        /// function, blank line, then one "column op value" line per value.
        /// </summary>
        protected string preFilter;
        protected string userPreFilter;
        protected string function;
        protected string signLead;
        protected int distancePermNum = 0;
        protected string name;
        protected ArrayList signFollow = new ArrayList();
        protected ArrayList standardize = new ArrayList();
        protected ArrayList colCriteria = new ArrayList();

        /// <summary>
        /// A clean CriteriaManager constructor
        /// </summary>

        public CriteriaManager() { }


        public virtual int DistancePermNum
        {
            get
            {
                return distancePermNum;
            }
            set
            {
                distancePermNum = value;
            }
        }


        public virtual string PreFilter
        {
            get
            {
                return preFilter;
            }
            set
            {
                preFilter = value;
            }
        }


        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }


        public string UserPreFilter
        {
            get
            {
                return userPreFilter;
            }
            set
            {
                userPreFilter = value;
            }
        }


        public string Function
        {
            get
            {
                return function;
            }
            set
            {
                function = value;
            }
        }


        public string SignLead
        {
            get
            {
                return signLead;
            }
            set
            {
                signLead = value;
            }
        }


        public ArrayList SignFollow
        {
            get
            {
                return signFollow;
            }
            set
            {
                signFollow = value;
            }
        }


        public ArrayList ColCriteria
        {
            get
            {
                return colCriteria;
            }
            set
            {
                colCriteria = value;
            }
        }

        /// <summary>
        /// A copy constructor
        /// </summary>
        /// <param name="cloneMe">The object to be copied</param>
        public CriteriaManager(CriteriaManager cloneMe)
        {
            // SignFollow is shared with the source, not copied, while the column criteria are
            // copied deeply. PreFilter is copied, but Save does not write it.
            distancePermNum = cloneMe.DistancePermNum;
            preFilter = cloneMe.PreFilter;
            userPreFilter = cloneMe.UserPreFilter;
            function = cloneMe.Function;
            signLead = cloneMe.SignLead;
            signFollow = cloneMe.SignFollow;
            // Reads the Standardize getter, which derives the list fresh from the function text.
            standardize = new ArrayList(cloneMe.Standardize);
            colCriteria = new ArrayList();
            ColumnCriteria newColCrit;
            foreach (ColumnCriteria colCrit in cloneMe.ColCriteria)
            {
                newColCrit = new ColumnCriteria();
                newColCrit.ColumnName = colCrit.ColumnName;
                newColCrit.Operator = colCrit.Operator;
                foreach (double d in colCrit.Values)
                {
                    newColCrit.Values.Add(d);
                }
                colCriteria.Add(newColCrit);
            }
            Name = cloneMe.Name;
        }
        /// <summary>
        /// Loading adds to an empty column list, so duplicate values inside the file are collapsed
        /// by Add.
        /// </summary>
        public CriteriaManager(String fileName)
        {
            distancePermNum = 0;
            Load(fileName);
        }

        /// <summary>
        /// Saves the details of the current CriteriaManager 
        /// to a text file.
        /// </summary>
        /// <param name="filename"></param>
        public virtual void Save(string fileName)
        {
            try      // Catch for any errors that occur
            {
                FileStream file;
                StreamWriter fileStream;        // Declare file and stream


                try
                {
                    // FileMode.Create truncates any existing file.
                    file = new FileStream(fileName, FileMode.Create,
                                                FileAccess.Write, FileShare.Write);
                }
                catch (Exception exce)      // Catch errors when 
                {                    // attempting to open the file 
                    throw new Exception(exce.Message + "\n" +
                        "  Unable to open a stream to the file `" +
                                fileName + "'!");
                }


                try
                {
                    fileStream = new StreamWriter(file);
                }
                catch (Exception exce)     // Catch errors in attempting to 
                {				// open a stream reader 
                    // The file is closed here because the writer never took ownership of it.
                    file.Close();
                    throw new Exception(exce.Message + "\n" +
                        "  Unable to open the file `" +
                        fileName + "' for writing!");
                }


                // The line order must match what Load reads back, including the blank separator
                // lines.
                fileStream.WriteLine(Name);
                fileStream.WriteLine();
                fileStream.WriteLine(userPreFilter);
                fileStream.WriteLine();
                fileStream.WriteLine(function);
                fileStream.WriteLine();

                foreach (ColumnCriteria colCrit in colCriteria)
                {
                    foreach (double d in colCrit.Values)
                    {
                        // d.ToString uses the current culture, so a file saved under a
                        // comma-decimal culture only parses back under a comma-decimal culture.
                        fileStream.WriteLine(colCrit.ColumnName + " " + colCrit.Operator + " " + d.ToString());
                    }
                }

                fileStream.Close();				// Close the file
                file.Close();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\n" +
                                      "  Failed to save criteria to the file `" +
                                        fileName + "'!");
            }
        }


        /// <summary>
        /// Loads a criteria manager that was saved to a text file
        /// </summary>
        /// <param name="filename"></param>
        public void Load(string fileName)
        {
            try
            {
                string line;			// Declare file and stream for reading
                FileStream file;
                StreamReader fileStream;

                try
                {
                    file = new FileStream(fileName, FileMode.Open,
                                 FileAccess.Read, FileShare.None);
                }
                catch (Exception exce)       // Catch errors in attempting to open the file
                {
                    throw new Exception(exce.Message + "\n" +
                        "  Unable to open a stream to the file `" +
                                fileName + "'!");
                }

                try
                {
                    fileStream = new StreamReader(file);
                }
                catch (Exception exce)      // Catch errors in attempt to 
                {				// open the file for reading  
                    file.Close();
                    throw new Exception(exce.Message + "\n" +
                        "  Unable to open the file `" +
                        fileName + "' for reading!");
                }


                // The three blank separator lines are read and discarded. Any prefilter or
                // function text containing a newline breaks this layout.
                Name = fileStream.ReadLine();
                line = fileStream.ReadLine();
                userPreFilter = fileStream.ReadLine();
                line = fileStream.ReadLine();
                function = fileStream.ReadLine();
                line = fileStream.ReadLine();
                // Each line is split on single spaces or tabs, so a column name containing a
                // space, or a double space, shifts the fields and throws.
                char[] tokenChars = { ' ', '\t', '\n' };	// Delimiter characters
                while ((line = fileStream.ReadLine()) != null) //read the next col name
                {

                    string[] nextCol = line.Split(tokenChars);
                    try
                    {
                        // Each parsed line goes through Add, so the virtual override of a derived
                        // class applies, and a conflicting operator for the same column aborts the
                        // whole load.
                        Add(nextCol[0], nextCol[1], double.Parse(nextCol[2]));
                    }
                    catch (Exception e)
                    {
                        fileStream.Close();
                        file.Close();
                        throw new Exception("Improper entry in file " + fileName + ":\n" + line, e);
                    }

                }
                fileStream.Close();	// Close the file
                file.Close();
            }
            catch (Exception e)
            {
                // All failures are rewrapped with the runtime type name; the inner messages
                // survive only as text.
                throw new Exception(e.Message + "\n" +
                                      "  Failed to load a " + this.GetType().ToString() + " from the file `" +
                                        fileName + "'!");
            }
        }


        /// <summary>
        /// Reads consecutive manager blocks. Each has a name line, then the prefilter and function
        /// with separators, a sign line, a blank, then criteria lines up to "----", a blank line,
        /// or the end of file.
        /// </summary>
        public static ArrayList MultiLoad(string fileName)
        {
            ArrayList managers = new ArrayList();
            //we want to match this string -- tops1, tops2, toP72, top8,top4
            Regex reTop = new Regex("^top[^0-9]*([1-9][0-9]*).*$", RegexOptions.IgnoreCase);
            char[] delims = { ' ', '\t' };
            try
            {
                string line;			// Declare file and stream for reading
                FileStream file;
                StreamReader fileStream;
                CriteriaManager myCriteria;

                try
                {
                    file = new FileStream(fileName, FileMode.Open,
                                 FileAccess.Read, FileShare.None);
                }
                catch (Exception exce)       // Catch errors in attempting to open the file
                {
                    throw new Exception(exce.Message + "\n" +
                        "  Unable to open a stream to the file `" +
                                fileName + "'!");
                }

                try
                {
                    fileStream = new StreamReader(file);
                }
                catch (Exception exce)      // Catch errors in attempt to 
                {				// open the file for reading  
                    file.Close();
                    throw new Exception(exce.Message + "\n" +
                        "  Unable to open the file `" +
                        fileName + "' for reading!");
                }

                while ((line = fileStream.ReadLine()) != null)//Read the name first line
                {

                   
                    
                    Match m = reTop.Match(line);
                    if (m.Success)
                    {
                        myCriteria = new TopNManager();
                        // MaxN is the number in the name, for example 50 from "top50". A number too
                        // large for an int leaves the default.
                        try
                        {
                            ((TopNManager)myCriteria).MaxN = int.Parse(m.Groups[1].Value);
                        }
                        catch
                        { }
                    }
                    else
                        myCriteria = new CutoffManager();
                    myCriteria.Name = line;
                    line = fileStream.ReadLine();
                    myCriteria.userPreFilter = fileStream.ReadLine();
                    line = fileStream.ReadLine();
                    myCriteria.function = fileStream.ReadLine();
                    line = fileStream.ReadLine();

                    line = fileStream.ReadLine();
                    // The first token is the lead sign and the rest of the line splits into the
                    // follow signs. A sign line without a delimiter has no signs[1] and throws.
                    string[] signs = line.Split(delims, 2);
                    myCriteria.SignLead = signs[0];
                    myCriteria.SignFollow = new ArrayList(signs[1].Split(delims));
                    line = fileStream.ReadLine();
                    line = fileStream.ReadLine();//if it is a blank or null, thn there is no data
                    // A block that ends right after its sign line is discarded rather than added.
                    if (line == null)
                        break;
                    //this loop over ColumnCriterias,
                    while (line != "----" && line != null && line != "")
                    {

                        string[] nextCol = line.Split(delims);
                        try
                        {
                            myCriteria.Add(nextCol[0], nextCol[1], double.Parse(nextCol[2]));
                        }
                        catch (Exception e2)
                        {
                            fileStream.Close();
                            file.Close();
                            throw new Exception("Improper entry in file " + fileName + ":\n" + line, e2);
                        }
                        line = fileStream.ReadLine();
                    }

                    managers.Add(myCriteria);

                }


                fileStream.Close();	// Close the file
                file.Close();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message + "\n" +
                                      "  Failed to load CriteriaManagers from the file `" +
                                        fileName + "'!");
            }

            return managers;

        }

        /// <summary>
        /// Gets all of the columns names from this criteria manager.
        /// </summary>
        /// <returns>An array list of column names</returns>
        public ArrayList GetColumns()
        {
            ArrayList cols = new ArrayList();

            foreach (ColumnCriteria colCrit in ColCriteria)
            {

                cols.Add(colCrit.ColumnName);
            }

            return cols;
        }

        /// <summary>
        /// Gets the operator used for a particular column that has values along with it
        /// in the criteria manager
        /// </summary>
        /// <param name="colName">the name of the column</param>
        /// <returns>A string representing the operator</returns>
        public string GetOperator(string colName)
        {
            // Matching is exact and case-sensitive; the first match wins.
            bool found = false;
            foreach (ColumnCriteria colCrit in ColCriteria)
            {
                if (colCrit.ColumnName.Equals(colName))
                {
                    found = true;
                    return colCrit.Operator;
                }
            }
            // Any miss throws, so the final return is never reached.
            if (!found)
                throw new Exception("Column named " + colName + " not found!");
            return "";

        }

        /// <summary>
        /// Gets the values of a column in an array list that has values along with it
        /// </summary>
        /// <param name="colName">the column's name</param>
        /// <returns>an array list of strings</returns>
        public ArrayList GetValues(string colName)
        {
            bool found = false;
            foreach (ColumnCriteria colCrit in ColCriteria)
            {
                if (colCrit.ColumnName.Equals(colName))
                {
                    found = true;
                    ArrayList myStr = new ArrayList();
                    foreach (double d in colCrit.Values)
                    {
                        // Returns the values as strings formatted in the current culture, in
                        // insertion order.
                        myStr.Add(d.ToString());
                    }
                    return myStr;
                }
            }
            if (!found)
                throw new Exception("Column named " + colName + " not found!");
            return new ArrayList();

        }

        /// <summary>
        /// Adds a criteria to the manager;  For example, Add("score", ">", 1).
        /// </summary>
        /// <param name="scoreName">the name of the column, such as :score, or :size</param>
        /// <param name="critOperator">the operator to use: &lt;,&lt;=, &gt;,&gt;= to use</param>
        /// <param name="valueToAdd">the value</param>
        /// <returns></returns>
        public virtual void Add(string scoreName, string critOperator, double valueToAdd)
        {
            ColumnCriteria colCrit = null;
            foreach (ColumnCriteria cc in ColCriteria)
            {
                if (cc.ColumnName.Equals(scoreName))
                {
                    colCrit = cc;
                    break;
                }
            }
            // The first value fixes the column's operator for all later adds.
            if (colCrit == null)//didn't find column criteria
            {
                colCrit = new ColumnCriteria();
                colCrit.ColumnName = scoreName;
                colCrit.Operator = critOperator;
                colCrit.Values = new ArrayList();
                colCrit.Values.Add(valueToAdd);
                ColCriteria.Add(colCrit);
                return;
            }
            else//Do checks
            {
                if (!colCrit.Operator.Equals(critOperator))
                    throw new Exception("Existing column criteria for " + colCrit.ColumnName + " has operator " + colCrit.Operator + "\n Conflicts with attempt to use operator " + critOperator);//make sure operator is the same for all values in the column
                // Duplicate values are skipped silently; the check is exact double equality.
                if (!colCrit.Values.Contains(valueToAdd))//it is not a duplicate
                    colCrit.Values.Add(valueToAdd);//add it
            }


        }//end add


        /// <summary>
        /// Removes a double value from the criteria with specified operator
        /// the operator and the column
        /// </summary>
        /// <param name="colName">the name of the column</param>
        /// <param name="colOperator">the operator</param>
        /// <param name="valueToRemoveAsString">the double value as a string</param>
        /// <returns></returns>
        public virtual bool Remove(string colName, string colOperator, string valueToRemoveAsString)
        {
            double d;
            try
            {
                d = double.Parse(valueToRemoveAsString);
            }
            catch
            {

                throw new Exception("CriteriaManager: value passed in to remove: " + valueToRemoveAsString + " is not a double!");


            }
            return Remove(colName, colOperator, d);
        }
        
        /// <summary>
        /// Removes a value from the criteria with specified operator
        /// the operator and the column
        /// </summary>
        /// <param name="colName">the name of the column</param>
        /// <param name="colOperator">the operator</param>
        /// <param name="valueToRemove">the double value</param>
        /// <returns>true if success;  false if failed</returns>
        public virtual bool Remove(string colName, string colOperator, double valueToRemove)
        {
          
            foreach (ColumnCriteria colCrit in ColCriteria)
            {

                // Both the column name and the operator must match.
                if (colCrit.ColumnName.Equals(colName) && colCrit.Operator.Equals(colOperator))
                {
                    // When only one value is left, the whole column entry is removed if that value
                    // is valueToRemove, and true is returned.
                    if (colCrit.Values.Count <= 1)//remove the criteria, its the only value here
                    {
                        if (colCrit.Values.Count == 1 && !colCrit.Values.Contains(valueToRemove))
                        {
                            return false;
                        }
                        ColCriteria.Remove(colCrit);
                        return true;

                    }
                    else//otherwise, just take that value out.
                    {
                        try
                        {
                            // ArrayList.Remove does not throw when the item is missing, so this
                            // returns true even when the value was not present.
                            colCrit.Values.Remove(valueToRemove);
                            return true;
                        }
                        catch
                        {
                        }

                    }



                }
            }
            return false;
        }//End of Remove

       
        /// <summary>
        /// The base class has no criteria sets and returns null; derived managers are expected to
        /// override it.
        /// </summary>
        public virtual CriteriaSet GetCriteria(int criteriaNumber)
        {
            return null;
        }


        /// <summary>
        /// The getter rebuilds the list from the function text on every call, which throws away
        /// anything given to the setter. A variable named "x_std" adds "x" once.
        /// </summary>
        public ArrayList Standardize
        {
            get
            {
                standardize.Clear();
                if (function == null || function == "")
                    return standardize;
                Expression e;
                e = new Expression(function);
                ArrayList vars = e.GetFunctionVariables();
                string standardizeCol;
                foreach (string s in vars)
                {
                    if (s.EndsWith("_std"))
                    {
                        standardizeCol = s.Substring(0, s.Length - 4);
                        if (!standardize.Contains(standardizeCol))
                            standardize.Add(standardizeCol);

                    }
                }
                return standardize;

            }
            set
            {
                standardize = value;
            }
        }
    }
   
   
}
