/*
 * Declares a table of double values read by row and column index, with lookups between column
 * names and indices and between row ids and row indices; Log, Average, GeneratePercentage and
 * Filter derive further data sets or a Score from it.
 */
using System.Collections;
using System.Windows.Forms;


namespace Zalbetia {
    /// <summary>
    /// Interface for a DataSet class.
    /// </summary>
    public interface IDataSet {
        string Name {
            get;
            set;
        }

        int NumRows {
            get;
        }

        int NumCols {
            get;
        }
        
        double GetDataPoint(int rowIndex, int colIndex);
        string GetColumnName(int colIndex);
        int GetColIndexFromName(string colName);
        int GetRowId(int rowIndex);
        int GetRowIndexFromId(int rowId);
        string GetRowName(int rowIndex);
        IDataSet Log(string fileName, int logBase);
        IDataSet Average(string fileName, DataGrouping dataGroups);

        /// <summary>
        /// Same as the two-argument Average, but takes an explicit incZeros flag.
        /// </summary>
        IDataSet Average(string fileName, DataGrouping dataGroups, bool incZeros);
        Score GeneratePercentage(DataGrouping grouping);

        Score GeneratePercentage(DataGrouping grouping, bool incZeros);
        DataSet Filter(ArrayList rowList);
    }
}
