using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;

namespace Zalbetia
{
  /// <summary>
  /// MissedValues represents the data behind the Missed-Value chart.
  /// These are parsed out .mv files.
  /// To access just the columns missed on a certain run, use the method getColumnsMissedOnRun.
  /// </summary>
  [Serializable]
    public class MissedValues
  {
    public MissedValues()
    {
      this.threshold = 0.0f;
    }
    /// <summary>
    /// Sets dg before loading, then reads the file. Load throws if the file is absent or malformed.
    /// </summary>
    public MissedValues(string filename, DataGrouping datagr)
    {
      this.dg = datagr;
      this.Load(filename);
    }
    public float threshold;
    public DataGrouping dg;
    // Sorted list of key.value (int run - float percentage)
    public SortedList runs = new SortedList();
    // Index corresponds to the order of columns in the file:
    public ArrayList colNames = new ArrayList();
    /// <summary>
    /// key = colName, value = ArrayList of missed runs, sorted.
    /// </summary>
    public SortedList columns = new SortedList();
    /// <summary>
    /// Highlight a list of runs.
    /// </summary>
    public ArrayList highlightRuns = new ArrayList();

    public SummaryPercentages parent = null;

    /// <summary>
    /// Reads a tab-separated file. The first line holds the threshold in field 2, after a
    /// 4-character prefix, and the column names from field 3 on. Each later line holds a run
    /// number, a percentage, then one cell per column, where "*" marks that column as missed on
    /// that run. Every error is rethrown with the file name added.
    /// </summary>
    public void Load(string fileName)
    {
      try
      {
        char delimiter = '\t';

        // ------------------------------- Open file streams:
        FileStream fs;
        StreamReader sr;

        try
        {
          // FileShare.None keeps other writers and readers out while the file is parsed.
          fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
          sr = new StreamReader(fs);
        }
        catch(Exception e)
        {
          throw new Exception(e.Message+"\n  Unable to open a stream to the file `"+
            fileName+"' for reading!");
        }

        // ------------------------------- Load Summary Data:
        string str;   // String variable temporarily holding a line in the file.
        string[] trFile;
        
        str=sr.ReadLine();

        // Read threshold value:
        trFile = str.Split(new char[]{delimiter});
        // Only the text after the first four characters of field 2 is parsed as the threshold.
        try { this.threshold = float.Parse(trFile[1].Substring(4)); }  // "0.80".
        catch(Exception e) { throw new Exception(e.Message+"\n  File format incorrect, percentage threshold not found"); }
      
        // Read column names, starting at 2nd position:
        for(int i = 2;i<trFile.GetLength(0);i++)
        {
          this.colNames.Add(trFile[i]);
        }
        // Build column key.values:
        foreach(string colName in this.colNames)
        {
          // A repeated column name makes SortedList.Add throw, which fails the whole load.
          this.columns.Add(colName, new ArrayList());
        }

        // For each row, add the run and percentage, so that we can easily
        // calculate the percentage distributions later on:
        int run;
        while((str=sr.ReadLine())!=null)
        {
          trFile = str.Split(new char[]{delimiter});
        
          try
          {
            run=int.Parse(trFile[0]);
            // A repeated run number also throws here, because SortedList keys must be unique.
            runs.Add(run,float.Parse(trFile[1]));
          }
          catch(Exception e)
          {
            throw new Exception(e.Message+"\n  Data format of the file `"+
              fileName+"' is not correct!");
          }
          // Each row must have exactly two leading fields plus one cell per column.
          if(this.colNames.Count != trFile.GetLength(0)-2) 
            throw new Exception("\n  Number of values in row `"+trFile[0]+
              "' is not equal to the number of columns in file `"+fileName+"'!");

          for(int i=2;i<trFile.GetLength(0);i++)
          {
            if(trFile[i]=="*")
            {
              ((ArrayList)columns[this.colNames[i-2]]).Add(run);
            }
          }
        }
        // Close file streams:
        sr.Close();
        fs.Close();
      }
      catch(Exception e)
      {
        throw new Exception(e.Message+"\n  Failed to load a "+this.GetType().ToString()+
          " from the file `"+fileName+"'!");
      }
    }


    /// <summary>
    /// Returns the names of the columns missed on the given run, in sorted name order rather than
    /// file order. An unknown run gives an empty list.
    /// </summary>
    public ArrayList getColumnsMissedOnRun(int run)
    {
      ArrayList colsMissed = new ArrayList();

      // loop through all columns and their missed runs.
      foreach (string key in this.columns.GetKeyList())
      {
        foreach (int missedRun in (ArrayList)this.columns[key])
        {
          if (missedRun == run)
          {
            // A run appears at most once per row, so scanning a column stops at the first match.
            colsMissed.Add(key); break;
          }
        }
      }
      return colsMissed;
    }
  }
}
