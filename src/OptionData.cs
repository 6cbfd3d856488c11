/*
 * Stores the program's option settings in protected fields behind get/set properties, and saves
 * them to or loads them from a plain text file with one "label : value" line per setting. Save
 * writes 20 values in a fixed order, in four groups separated by blank lines. Load reads the lines
 * back by position only: it skips the same three blank lines and parses the text after the colon
 * on each of the others. The labels are never checked, so both methods must list the settings in
 * the same order, and any change to one must be made to the other.
 */
using System;
using System.IO;

namespace Zalbetia
{
  public class OptionData
  {
    // Boolean variables: true - enable, false - disable
    // General Options Parameter
    protected bool autoLoadLog;
    /// <summary>
    /// Fields with no initializer and no assignment in the parameterless constructor start at the
    /// C# defaults, false or 0, until Load or a property sets them.
    /// </summary>
    protected bool autoLoadInfo;

    // Training Method Parameters
    protected int numCrossValidation;
    protected bool crossValidationRandom;
    protected int numDistancePerm;

    // Output Types Parameters
    protected bool autoSaveScr;
    protected bool idvTrainOut;
    protected bool idvTestOut;
    protected bool filtTrainDat;
    protected bool filtTestDat;
    /// <summary>
    /// These initial values are assigned again in the parameterless constructor, so both places
    /// must change together to alter a default.
    /// </summary>
    protected bool sumChartLocation=true;
    protected int sumChartWidth=1024;
    protected int sumChartHeight=768;

    // Cluster Parameters
    protected int clusterWidth=1024;
    protected int clusterHeight=768;
    protected bool mzInc;
    protected bool mzLab;
    protected bool spInc;
    protected bool spLab;
    protected bool spGrp;

    // Overloaded Constructors
    public OptionData()
    {
      // Default some parameters
      this.autoLoadLog=true;
      this.autoSaveScr=true;
      this.idvTrainOut=true;
      this.idvTestOut=true;
      this.filtTrainDat=true;
      this.filtTestDat=true;
      this.sumChartLocation=true;
      this.sumChartWidth=1024;
      this.sumChartHeight=768;
      this.clusterWidth=1024;
      this.clusterHeight=768;
    }
    /// <summary>
    /// The defaults are set by this() first, and then Load overwrites all 20 fields from the file.
    /// If Load throws partway, the fields parsed before the failing line keep their file values and
    /// the rest keep their defaults.
    /// </summary>
    public OptionData(string fileName) : this()
    {
      this.Load(fileName);
    }

    // Get functions
    public bool AutoLoadLog
    {
      get { return this.autoLoadLog; }
      set { this.autoLoadLog=value; }
    }
    public bool AutoLoadInfo
    {
      get { return this.autoLoadInfo; }
      set { this.autoLoadInfo=value; }
    }
    public int NumCrossValidation
    {
      get { return this.numCrossValidation; }
      set { this.numCrossValidation=value; }
    }
    public bool CrossValidationRandom
    {
      get { return this.crossValidationRandom; }
      set { this.crossValidationRandom=value; }
    }
    public int NumDistancePerm
    {
      get { return this.numDistancePerm; }
      set { this.numDistancePerm=value; }
    }
    public bool AutoSaveScr
    {
      get { return this.autoSaveScr; }
      set { this.autoSaveScr=value; }
    }
    public bool IdvTrainOut
    {
      get { return this.idvTrainOut; }
      set { this.idvTrainOut=value; }
    }
    public bool IdvTestOut
    {
      get { return this.idvTestOut; }
      set { this.idvTestOut=value; }
    }
    public bool FiltTrainDat
    {
      get { return this.filtTrainDat; }
      set { this.filtTrainDat=value; }
    }
    public bool FiltTestDat
    {
      get { return this.filtTestDat; }
      set { this.filtTestDat=value; }
    }
    public bool SumChartLocation
    {
      get { return this.sumChartLocation; }
      set { this.sumChartLocation=value; }
    }
    public int SumChartWidth
    {
      get { return this.sumChartWidth; }
      set { this.sumChartWidth=value; }
    }
    public int SumChartHeight
    {
      get { return this.sumChartHeight; }
      set { this.sumChartHeight=value; }
    }
    public int ClusterWidth
    {
      get { return this.clusterWidth; }
      set { this.clusterWidth=value; }
    }
    public int ClusterHeight
    {
      get { return this.clusterHeight; }
      set { this.clusterHeight=value; }
    }
    public bool MzInc
    {
      get { return this.mzInc; }
      set { this.mzInc=value; }
    }
    public bool MzLab
    {
      get { return this.mzLab; }
      set { this.mzLab=value; }
    }
    public bool SpInc
    {
      get { return this.spInc; }
      set { this.spInc=value; }
    }
    public bool SpLab
    {
      get { return this.spLab; }
      set { this.spLab=value; }
    }
    public bool SpGrp
    {
      get { return this.spGrp; }
      set { this.spGrp=value; }
    }

    // Function to load OPT file
    public void Load(string path)
    {
      // Every failure inside is caught by the outer handler and rethrown as a plain Exception with
      // the path appended, so an open failure carries two added lines: "Unable to open a stream…"
      // and then "Failed to load the options…".
      try
      {
        // Declaration of variables
        FileStream toBeLoaded;
        StreamReader myReader;
        string readLineFromFile;
        string[] splittedString;
        char[] splitCharArray = new char[1];
        splitCharArray[0] = ':';

        // FileShare.Read lets other readers open the file at the same time, but not writers.
        try
        {
          // FileStream initiation.
          toBeLoaded = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        catch (Exception e)
        {
          throw new Exception(e.Message+"\n  Unable to open a stream to the file `"+
            path+"'!");
        }

        try
        {
          // Open file for reading.
          myReader = new StreamReader(toBeLoaded);
        }
        catch (Exception e)
        {
          // The stream is closed before rethrowing because the reader that would normally close it
          // was never created.
          toBeLoaded.Close();
          throw new Exception(e.Message+"\n  Unable to open the file `"+
            path+"' for reading!");
        }

        // Check each line by splitting it at ':' and parse the 2nd part
        // to boolean or int. Blank lines separate the sections.

        // General Options:
        readLineFromFile=myReader.ReadLine();
        // Splitting at ':' leaves the value with a leading space; for example "Auto load logged
        // data : True" gives " True". Boolean.Parse and Int32.Parse both accept that surrounding
        // white space. A line without a colon leaves no element at index 1 and throws. A missing
        // line makes ReadLine return null, and Split then throws.
        splittedString = readLineFromFile.Split(splitCharArray);
        this.autoLoadLog = Boolean.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.autoLoadInfo = Boolean.Parse(splittedString[1]);

        // Training Method:
        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        // The integer settings take no range check here; any value Int32.Parse accepts is stored,
        // including zero or a negative number.
        this.numCrossValidation = Int32.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.crossValidationRandom = Boolean.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.numDistancePerm = Int32.Parse(splittedString[1]);

        // Output Types:
        readLineFromFile=myReader.ReadLine();
        // The first read consumes the blank line that Save writes between groups, and its content
        // is discarded. If the file has no blank line here, the first Output Types line is lost
        // and every later value shifts by one.
        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.autoSaveScr = Boolean.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.idvTrainOut = Boolean.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.idvTestOut = Boolean.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.filtTrainDat = Boolean.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.filtTestDat = Boolean.Parse(splittedString[1]);

        // Summary Chart:
        readLineFromFile=myReader.ReadLine();
        // Skips the blank line before the Summary Chart group, in the same way as the Output Types
        // group.
        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.sumChartLocation = Boolean.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.sumChartWidth = Int32.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.sumChartHeight = Int32.Parse(splittedString[1]);

        // Cluster:
        readLineFromFile=myReader.ReadLine();
        // Skips the blank line before the Cluster group. Anything after the spGrp line is never
        // read.
        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.clusterWidth = Int32.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.clusterHeight = Int32.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.mzInc = Boolean.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.mzLab = Boolean.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.spInc = Boolean.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.spLab = Boolean.Parse(splittedString[1]);

        readLineFromFile=myReader.ReadLine();
        splittedString = readLineFromFile.Split(splitCharArray);
        this.spGrp = Boolean.Parse(splittedString[1]);

        // Close file streams.
        myReader.Close();
        toBeLoaded.Close();

      }
      catch (Exception e)
      {
        // The inner messages come first and this line is appended last, so the most specific cause
        // leads the text.
        throw new Exception(e.Message+"\n  Failed to load the options from the file `"+path+"'!");
      }
    }

    // Function to save OPT file
    public void Save(string path)
    {
      // Writes the same 20 settings in the order Load expects, with blank lines after the 5th,
      // 10th and 13th values.
      try
      {
        // Declaration of variables.
        FileStream toBeSaved;
        StreamWriter myWriter;

        // FileMode.Create truncates an existing file or creates a new one, and FileShare.None
        // blocks any other access while writing.
        try
        {
          // FileStream initiation.
          toBeSaved = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None);
        }
        catch (Exception e)
        {
          throw new Exception(e.Message+"\n  Unable to open a stream to the file `"+
            path+"'!");
        }

        try
        {
          // Open file for writing.
          myWriter = new StreamWriter(toBeSaved);
        }
        catch (Exception e)
        {
          // As in Load, the stream is closed here because no writer exists yet to close it.
          toBeSaved.Close();
          throw new Exception(e.Message+"\n  Unable to open the file `"+
            path+"' for writing!");
        }

        // Write all parameters to file.
        myWriter.WriteLine("Auto load logged data : " + this.autoLoadLog);
        // Booleans concatenate as "True" or "False", and Boolean.Parse in Load reads both back
        // regardless of case.
        myWriter.WriteLine("Auto load info set : " + this.autoLoadInfo);
        myWriter.WriteLine("Number of Cross Validation : " + this.numCrossValidation);
        myWriter.WriteLine("Cross Validation Random : " + this.crossValidationRandom);
        myWriter.WriteLine("Distance Pvalue Permutation Number : " + this.numDistancePerm);
        // This blank line, and the two below, are the separators that Load reads and discards;
        // removing one would shift every later value Load parses.
        myWriter.WriteLine();
        myWriter.WriteLine("Auto Save Scores : " + this.autoSaveScr);
        myWriter.WriteLine("Individual Training ouput : " + this.idvTrainOut);
        myWriter.WriteLine("Individual Testing output : " + this.idvTestOut);
        myWriter.WriteLine("Filtered training data : " + this.filtTrainDat);
        myWriter.WriteLine("Filtered testing data : " + this.filtTestDat);
        myWriter.WriteLine();
        // The label text can be changed freely, as Load ignores it. It must not contain a colon,
        // though, because Load takes the value from the second piece after splitting at ':'.
        myWriter.WriteLine("Summary Chart Location (true - in the distance output folder / flase - in a universal images folder) : " + this.sumChartLocation);
        myWriter.WriteLine("Summary Chart Width (pixels) : " + this.sumChartWidth);
        myWriter.WriteLine("Summary Chart Height (pixels) : " + this.sumChartHeight);
        myWriter.WriteLine();
        myWriter.WriteLine("Cluster Width (pixels) : " + this.clusterWidth);
        myWriter.WriteLine("Cluster Height (pixels) : " + this.clusterHeight);
        myWriter.WriteLine("Mz Value include cluster : " + this.mzInc);
        myWriter.WriteLine("Mz Value with labels : " + this.mzLab);
        myWriter.WriteLine("Spectra include cluster : " + this.spInc);
        myWriter.WriteLine("Spectra with labels : " + this.spLab);
        myWriter.WriteLine("Spectra with group coloration : " + this.spGrp);


        // Close file streams.
        myWriter.Close();
        // The writer is closed before the stream so that its buffered text is flushed to the file
        // first.
        toBeSaved.Close();
      }
      catch (Exception e)
      {
        throw new Exception(e.Message+"\n  Failed to save the options to the file `"+path+"'!");
      }
    }
  }
}
