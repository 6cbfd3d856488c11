/*
 * Clusters the rows and the columns of a data set hierarchically and writes the results as three
 * tab-separated files: a .gtr tree for rows, an .atr tree for columns and a .cdt data table.
 * Hierarchical drops columns outside groups 1 and 2 and derives the output names from fileName,
 * pathName and partialRowNum. It then runs HierarchicalCluster once for rows (transpose 0) and
 * once for columns (transpose 1); each run builds a lower-triangular distance matrix, merges it
 * through TreeCluster, writes one node line per merge and calls TreeSort. SaveCluster runs last
 * and writes the table in the order held in rowIndices and colIndices. The metric and method
 * characters set through SetMetric are read by every step, so they must be set before Hierarchical
 * runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Zalbetia
{
    /// <summary>
    /// Cluster extends DataSet to be able to do Hierarchical clustering.
    /// </summary>
    public partial class Cluster: DataSet
    {
        /// <summary>
        /// Set only by the constructors that take a file name; the parameterless and copy
        /// constructors leave it null, and Hierarchical derives every output name from it.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Picks the row distance in DistanceMatrix: 'u' is uncentered correlation, 'c' is Pearson
        /// and 's' is Spearman; any other value leaves every distance at 0. SaveCluster treats 'n'
        /// as keeping file order and '\0' as leaving out the GID column.
        /// </summary>
        private char geneMetric = 'u';
        /// <summary>
        /// Same codes as geneMetric, applied to columns; in SaveCluster 'n' keeps file column order
        /// and '\0' leaves out the AID row.
        /// </summary>
        private char arrayMetric = 'u';
        /// <summary>
        /// Linkage code read by TreeCluster: 'a', 's' (minimum) or 'm' (maximum); any other value
        /// merges nothing.
        /// </summary>
        private char method = 'a';
        /// <summary>
        /// Prefixed directly to bare file names, so it needs its own trailing separator, e.g.
        /// "out/".
        /// </summary>
        private string pathName = "";
        /// <summary>
        /// Nonzero only after the partial-load constructor; Hierarchical then adds "_N" to each
        /// output name.
        /// </summary>
        private int partialRowNum = 0;

        /// <summary> 
        /// Constructor
        /// </summary> 
        public Cluster()
        { }

        /// <summary> 
        /// Constructor
        /// </summary> 
        public Cluster(Cluster cloneMe) : base(cloneMe)
        { }

        /// <summary> 
        /// Constructor.  Takes a DataSet and the name of its file.
        /// </summary> 
        public Cluster(DataSet toCopy, string fileName): base(toCopy)
        {
            // The data comes from toCopy; the name is kept only to derive output file names.
            this.fileName = fileName;
        }

        // Loads data from input file.
        public Cluster(string fileName): base()
        {
            this.fileName = fileName;
            Load(fileName);
        }

        // Loads data from part of the input file, for testing.
        public Cluster(string fileName, int numRows)
        {
            this.fileName = fileName;
            this.partialRowNum = numRows;
            // Reads numRows rows through LoadPart and remembers the count so the output names
            // differ from a full run.
            LoadPart(fileName, 1, numRows);
        }

        public string PathName
        {
            get { return pathName; }
            set { pathName = value; }
        }

        /// <summary>
        /// Must be called before Hierarchical; otherwise the defaults of uncentered correlation for
        /// both axes and 'a' linkage are used.
        /// </summary>
        public void SetMetric(char geneMetric, char arrayMetric, char method)
        {
            this.geneMetric = geneMetric;
            this.arrayMetric = arrayMetric;
            this.method = method;
        }

        /// <summary>
        /// Goes through the copy constructor, so the copy has no fileName or pathName, and its
        /// metrics are back at their defaults.
        /// </summary>
        public Cluster Copy()
        {
            return new Cluster(this);
        }

        /// <summary>
        /// Pairs a value with its original position so that, once sorted, each entry still tells
        /// where it came from.
        /// </summary>
        private struct cValue
        {
            public int index;
            public double val;
        }

        /// <summary>
        /// Orders by value and breaks equal values by original index, so equal values keep their
        /// input order and GetRank finds each run of ties as adjacent entries.
        /// </summary>
        private class Asc : IComparer
        {
            int IComparer.Compare(Object o1, Object o2)
            {
                cValue a = (cValue)o1;
                cValue b = (cValue)o2;

                if (a.val == b.val)
                {
                    return a.index.CompareTo(b.index);
                }
                else
                {
                    return a.val.CompareTo(b.val);
                }
            }
        }

        /// <summary>
        ///  Sort objects in ascending order.
        /// </summary>
        private void Sort(int n, double[] data, ref SortedList indices)
        {
            // Fills indices so that key k holds the original index of the k-th smallest value; for
            // data {3,1,2} the result is {0:1, 1:2, 2:0}. SortedList.Add throws on a duplicate
            // key, so indices must arrive empty.
            ArrayList arr = new ArrayList();

            // One struct is reused; each Add boxes a copy, so later writes do not change entries
            // already added.
            cValue val;
            for (int i = 0; i < n; i++)
            {
                val.index = i;
                val.val = data[i];
                arr.Add(val);
            }
            arr.Sort(new Asc());

            for (int i = 0; i < n; i++)
            {
                indices.Add(i, ((cValue)arr[i]).index);
            }
        }

        /// <summary>
        ///  Saves tree data into a cdt file format.
        ///  The geneMetric and arrayMetric parameters
        ///  were added so it knows if we need to write the geneID and
        ///  the arrayIDs to the cdt file.
        /// </summary>
        private void SaveCluster(string fileName, DataGrouping grouping, char geneMetric, char arrayMetric)
        {
            // Closed in the finally below, on failure as well.
            FileStream fs = null;
            // Any failure inside, including the open failure below, is rethrown with the data set
            // name and target file appended.
            try
            {
                StreamWriter sw;

                try
                {
                    fs = new FileStream(fileName, FileMode.Create);
                    sw = new StreamWriter(fs);
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message + "\n  Unable to open a stream to the file `" + fileName + "' for writing!");
                }

                // The header's leading cells must match the row lines: GID only when gene IDs are
                // written, then id and NAME.
                if (geneMetric != '\0')
                {
                    // needed for programs like TreeView
                    sw.Write("GID\t");
                }
                sw.Write("id\tNAME");

                //pad the names so that they all have the same length

                int maxLength = 0;

                // Only columns in a nonzero group set the pad width.
                foreach (string colName in colNames)
                {
                    if (grouping.GetGroup(colName) != 0)
                    {
                        if (colName.Length > maxLength)
                        {
                            maxLength = colName.Length;
                        }
                    }
                }

                string paddedName = "";

                //add an extra "column" name lines with 1's if they are in group 1 and
                //1's and 2's if they are in group 2
                int[] tmpColIndices = new int[NumCols];
                // The loops below use tmpRowIndices and tmpColIndices so that every line is
                // written in the same order.
                int i, j;
                // tmpColIndices[i] is the original column index written at output position i. It
                // comes from colIndices, or from the file order when arrayMetric is 'n'.
                for (i = 0; i < NumCols; i++)
                {
                    if (arrayMetric != 'n')
                    {
                        tmpColIndices[i] = colIndices[i];
                    }
                    else
                    {
                        tmpColIndices[i] = i;
                    }
                }

                int[] tmpRowIndices = new int[NumRows];
                // tmpRowIndices[i] is the data row written as output line i: taken from
                // rowIndices, or from file order when geneMetric is 'n'.
                for (i = 0; i < NumRows; i++)
                {
                    if (geneMetric != 'n')
                    {
                        tmpRowIndices[i] = rowIndices[i];
                    }
                    else
                    {
                        tmpRowIndices[i] = i;
                    }

                }
                int currGroup;
                // Only group 1 and group 2 columns get a header cell. Hierarchical removes all
                // other columns first, so the headers line up with the data cells. Example: name
                // "ab", pad width 4, group 2 gives "\t2-----ab~~".
                for (i = 0; i < NumCols; i++)
                {
                    currGroup = grouping.GetGroup(GetColumnName(tmpColIndices[i]));
                    paddedName = GetColumnName(tmpColIndices[i]).PadRight(maxLength,'~');

                    if (currGroup == 1)
                    {
                        sw.Write("\t" + currGroup + "--" + paddedName);
                    }
                    else if (currGroup == 2)
                    {
                        sw.Write("\t" + currGroup + "-----" + paddedName);
                    }
                }

                sw.Write(Environment.NewLine);

                string arrayID;
                string geneID;

                // The AID row puts an ID above each data column. "AID", the optional extra tab and
                // the tab before each ID leave empty cells under GID, id and NAME, so the IDs land
                // on the data columns.
                if (arrayMetric != '\0')
                {
                    sw.Write("AID");

                    if (geneMetric != '\0')
                    {
                        sw.Write("\t");
                    }
                    sw.Write("\t");

                    for (i = 0; i < NumCols; i++)
                    {
                        // Built from the original column index in the same "ARRY"+index+"X" form
                        // HierarchicalCluster writes for leaves in the .atr file, so each tree
                        // leaf can be matched to its column.
                        arrayID = "ARRY" + tmpColIndices[i].ToString() + "X";
                        sw.Write("\t" + arrayID);
                    }
                    sw.Write(Environment.NewLine);
                }

                for (i = 0; i < NumRows; i++)
                {
                    if (geneMetric != '\0')
                    {
                        // Same "GENE"+index+"X" form as the leaf names in the .gtr file.
                        geneID = "GENE" + tmpRowIndices[i].ToString() + "X";
                        sw.Write(geneID + "\t");
                    }
                    sw.Write(GetRowId(tmpRowIndices[i]) + "\t");
                    sw.Write(GetRowName(tmpRowIndices[i]));

                    double value;
                    for (j = 0; j < NumCols; j++)
                    {
                        value = GetDataPoint(tmpRowIndices[i], tmpColIndices[j]);
                        // Missing values are written as "." rather than "NaN".
                        if (Double.IsNaN(value))
                        {
                            sw.Write("\t" + ".");
                        }
                        else
                        {
                            sw.Write("\t" + value);
                        }
                    }
                    sw.Write(Environment.NewLine);
                }
                sw.Close();
                fs.Close();
            }
            catch (Exception e)
            {
                // The new message keeps the inner one, so an open failure reports both the open
                // error and this write error.
                throw new Exception(e.Message + "\n Failed to write " + this.GetType().ToString() + "'" + name + "to the file '" + fileName + "'!");
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Calculates the distance matrix between genes or
        /// microarrays.  Because the distance matrix is symmetric,
        /// only the lower left half is calculated and return a
        /// two dimentional array of distance matrix
        /// </summary>
        /// <param name="transpose">
        /// value of 0 calculates the dist matrix between rows
        /// </param>
        /// <returns>A lower half two dimentional array of distance matrix</returns>
        private double[][] DistanceMatrix(int transpose, char metric)
        {
            // n1 is the number of items being compared and n2 the length of each item's vector:
            // rows of length NumCols when transpose is 0, columns of length NumRows otherwise.
            int n1 = (transpose == 0 ? NumRows : NumCols);
            int n2 = (transpose == 0 ? NumCols : NumRows);

            double[][] matrix = new double[n1][];
            int i, j;

            // Row 0 stays null and row i holds i entries, so only matrix[i][j] with j < i exists.
            // For n1 = 3: matrix[1] = {d10}, matrix[2] = {d20, d21}. The clustering methods rely
            // on this layout.
            for (i = 1; i < n1; i++)
                matrix[i] = new double[i];
            // The metric codes are distinct, so at most one branch fills the matrix; an unknown
            // code leaves every distance at 0.
            if (metric == 'u')
            {
                for (i = 0; i < n1; i++)
                {
                    for (j = 0; j < i; j++)
                    {
                        matrix[i][j] = UCorrelation(n2, i, j, transpose);
                    }
                }
            }
            if (metric == 'c')
            {
                for (i = 0; i < n1; i++)
                {
                    for (j = 0; j < i; j++)
                    {
                        matrix[i][j] = Correlation(n2, i, j, transpose);
                    }
                }
            }
            if (metric == 's')
            {
                for (i = 0; i < n1; i++)
                {
                    for (j = 0; j < i; j++)
                    {
                        matrix[i][j] = Spearman(n2, i, j, transpose);
                    }
                }
            }
            return matrix;
        }

        /// <summary>
        /// Calculate pairwise uncentered correlation between
        /// genes or microarrays.  Uncentered means that the null
        /// point is set at zero, then it calculates the normal
        /// correlation.
        /// </summary>
        /// <param name="n">Number of elements of the two vectors.</param>
        /// <param name="index1">Index of gene or microarray 1.</param>
        /// <param name="index2">Number of gene or microarray  2</param>
        /// <param name="transpose">
        /// 0 if calculating between rows, otherwise between columns.
        /// </param>
        /// <returns>The distance</returns>
        private double UCorrelation(int n, int index1, int index2, int transpose)
        {
            double result = 0.0;
            double term1 = 0.0;
            double term2 = 0.0;
            int count = 0;

            // Both branches use the same sums and differ only in whether index1 and index2 select
            // rows or columns.
            if (transpose == 0)
            {
                // Calculates the distance between genes
                for (int i = 0; i < n; i++)
                {
                    // calculate uncentered correlation between two genes
                    double x = GetDataPoint(index1, i);
                    double y = GetDataPoint(index2, i);
                    if (!Double.IsNaN(x) && !Double.IsNaN(y))
                    {
                        result += x * y;
                        term1 += x * x;
                        term2 += y * y;
                        // Works as a flag, not a count: it records only that at least one pair had
                        // both values present.
                        count = 1;
                    }
                }
            }
            else
            {
                // Calculates the distance between microarrays
                for (int i = 0; i < n; i++)
                {
                    double x = GetDataPoint(i, index1);
                    double y = GetDataPoint(i, index2);
                    if (!Double.IsNaN(x) && !Double.IsNaN(y))
                    {
                        result += x * y;
                        term1 += x * x;
                        term2 += y * y;
                        count = 1;
                    }
                }
            }
            // With no complete pair the distance is 0; when either vector is all zeros it is 1.
            // Example: x = (1,2), y = (2,4) gives 10 / sqrt(5*20) = 1, so the distance is 0.
            // Results range from 0 to 2.
            if (count == 0) { return 0; }
            if (term1 == 0) { return 1; }
            if (term2 == 0) { return 1; }
            result /= Math.Sqrt(term1 * term2);
            result = 1 - result;
            return result;
        }

        /// <summary>
        /// Calculate Pairwise Pearson Correlation between Genes or Microarrays
        /// </summary>
        /// <param name="n">Num of Rows if we are calculating distance matrix
        /// of microarrays, and vice-versa</param>
        /// <param name="index1">Index of Gene/Microarray 1</param>
        /// <param name="index2">Index of Gene/Microarray 2</param>
        /// <returns></returns>
        private double Correlation(int n, int index1, int index2, int transpose)
        {
            double result = 0.0;
            double term1 = 0.0;
            double term2 = 0.0;
            double term3 = 0.0;
            double term4 = 0.0;
            int i;
            // Counts the pairs where both values are present; only those pairs enter the sums.
            int count = 0;

            if (transpose == 0)
            {
                for (i = 0; i < n; i++)
                {
                    double x = GetDataPoint(index1, i);
                    double y = GetDataPoint(index2, i);
                    if (!Double.IsNaN(x) && !Double.IsNaN(y))
                    {
                        term2 += x;
                        term3 += y;
                        result += x * y;
                        term1 += x * x;
                        term4 += y * y;
                        count++;
                    }
                }
            }
            else
            {
                for (i = 0; i < n; i++)
                {
                    double x = GetDataPoint(i, index1);
                    double y = GetDataPoint(i, index2);

                    if (!Double.IsNaN(x) && !Double.IsNaN(y))
                    {
                        term2 += x;
                        term3 += y;
                        result += x * y;
                        term1 += x * x;
                        term4 += y * y;
                        count++;
                    }
                }
            }
            if (count == 0)
            {
                return 0;
            }
            // Centers the sums, for example Sxy = Σxy − ΣxΣy/n. For x = (1,2,3), y = (2,4,6): Σxy
            // = 28 − 24 = 4, Sxx = 14 − 12 = 2, Syy = 56 − 48 = 8, so r = 4/sqrt(16) = 1 and the
            // distance is 0.
            result -= term2 * term3 / count;
            term1 -= term2 * term2 / count;
            term4 -= term3 * term3 / count;

            // A constant vector has zero variance, and rounding can make it slightly negative,
            // hence <=; the distance is then 1.
            if (term1 <= 0)
            {
                return 1;
            }
            if (term4 <= 0)
            {
                return 1;
            }
            result /= Math.Sqrt(term1 * term4);
            result = 1 - result;
            return result;
        }

        /// <summary> 
        /// Calculate Pairwise Spearman Correlation
        /// </summary>
        public double Spearman(int n, int index1, int index2, int transpose)
        {
            double result = 0;
            double term1 = 0;
            double term2 = 0;

            double meanRank;

            // Even though spearmans biased data will not have missing rankings
            // (we assume average rank of ties) unbiased data could.  This is
            // kept for back compatibility
            int count = 0;

            // rankings
            double[] data1;
            double[] data2;

            // ranked data
            double[] rank1;
            double[] rank2;

            if (transpose == 0)
            {
                // Pairs with a missing value are skipped, so only the first count slots are
                // filled; the arrays are n long to fit the worst case.
                data1 = new double[n];
                data2 = new double[n];
                for (int i = 0; i < n; i++)
                {
                    double x = GetDataPoint(index1, i);
                    double y = GetDataPoint(index2, i);
                    if (!Double.IsNaN(x) && !Double.IsNaN(y))
                    {
                        data1[count] = x;
                        data2[count] = y;
                        count++;
                    }
                }
            }
            else
            {
                data1 = new double[n];
                data2 = new double[n];
                for (int i = 0; i < n; i++)
                {
                    double x = GetDataPoint(i, index1);
                    double y = GetDataPoint(i, index2);
                    if (!Double.IsNaN(x) && !Double.IsNaN(y))
                    {
                        data1[count] = x;
                        data2[count] = y;
                        count++;
                    }
                }
            }

            if (count == 0)
            {
                return 0;
            }
            // Ranks are computed only over the count complete pairs.
            rank1 = new double[count];
            rank2 = new double[count];
            GetRank(count, data1, ref rank1);
            GetRank(count, data2, ref rank2);

            // Ranks run from 0 to count−1, and averaging tied ranks keeps their sum, so the mean
            // rank is always (count−1)/2.
            meanRank = 0.5 * (count - 1);

            for (int i = 0; i < count; i++)
            {
                double x = rank1[i];
                double y = rank2[i];
                result += x * y;
                term1 += x * x;
                term2 += y * y;
            }

            // Turns the sums into covariance and variances as E[xy] − mean². Example: both rank
            // vectors (0,1,2) give 5/3 − 1 = 2/3 for each term, so r = 1 and the distance is 0.
            result /= count;
            term1 /= count;
            term2 /= count;
            result -= meanRank * meanRank;
            term1 -= meanRank * meanRank;
            term2 -= meanRank * meanRank;

            // When all values in a vector tie, or only one pair is complete, the variance is 0 and
            // the distance is 1.
            if (term1 <= 0)
            {
                return 1;
            }
            if (term2 <= 0)
            {
                return 1;
            }

            result /= Math.Sqrt(term1 * term2);
            result = 1 - result;
            return result;
        }

        /// <summary> 
        /// Get "rank" vector for an numeric array
        /// </summary>
        private void GetRank(int n, double[] data, ref double[] rank)
        {
            int i, j;
            // Must be a new list each call, since Sort adds keys 0..n−1 and a repeated key would
            // throw.
            SortedList indices = new SortedList();

            Sort(n, data, ref indices);
            for (i = 0; i < n; i++)
            {
                // Gives each original position its zero-based sorted position.
                rank[(int)indices[i]] = i;
            }

            // Walks runs of equal values in sorted order and gives each member of a run the run's
            // average rank. Example: data {5,3,5} first gets ranks {1,0,2}; the run of 5s starts
            // at rank 1 and has length 2, so both get 1 + 0.5 = 1.5, giving {1.5, 0, 1.5}.
            for (i = 0; i < n; )
            {
                int count = 0;
                double val = data[(int)indices[i]];
                // The loop body is empty; it only advances j past values equal to val.
                for (j = i + 1; j < n && data[(int)indices[j]] == val; j++)
                {
                }
                count = j - i;
                val = rank[(int)indices[i]] + 0.5 * (count - 1);
                for (j = i; j < i + count; j++)
                {
                    rank[(int)indices[j]] = val;
                }
                i = i + count;
            }
        }

        /// <summary>
        /// Preforms agglomerative hierarchical clustering
        /// </summary>
        /// <param name="transpose">
        /// 0 to cluster genes, otherwise to cluster microarrays
        /// </param>
        /// <param name="distmatrix">
        /// a double[][] returned from the DistanceMatrix method
        /// </param>
        /// <param name="result">
        /// The result of the clustering.
        /// </param>
        /// <param name="linkdist">
        /// an empty double array of size m-1 where 
        /// m is the number of rows/cols in distmatrix.
        /// </param>
        private void TreeCluster(int transpose, char method, double[][] distmatrix, ref int[,] result, ref double[] linkdist)
        {
            // The item count must match the size the distance matrix was built with.
            int nelements = transpose == 0 ? NumRows : NumCols;

            if (method == 'a') PalCluster(nelements, distmatrix, ref result, ref linkdist);
            if (method == 's') PslCluster(nelements, distmatrix, ref result, ref linkdist);
            if (method == 'm') PmlCluster(nelements, distmatrix, ref result, ref linkdist);
        }

        /// <summary>
        /// Calculates the single linkage distance (Pairwise distance between 
        /// nearest neighbors, where the neighbors are members of the clusters)
        /// </summary>
        private void PslCluster(int nelements, double[][] distmatrix, ref int[,] result, ref double[] linkdist)
        {
            int i, j, n;
            // clusterid[s] is the node ID held in active slot s. Leaves keep their index; the node
            // formed at step k gets −(k+1).
            int[] clusterid = new int[nelements];
            for (i = 0; i < nelements; i++)
            {
                clusterid[i] = i;
            }
            // Each pass merges the closest pair among the n active slots 0..n−1 and leaves n−1
            // slots. The matrix is changed in place, so it cannot be reused afterwards.
            for (n = nelements; n > 1; n--)
            {
                // The search starts from matrix[1][0], so at least two items are needed; strict <
                // keeps the first minimum found in scan order.
                int i1 = 1;
                int j1 = 0;
                double temp = distmatrix[1][0];
                for (i = 0; i < n; i++)
                {
                    for (j = 0; j < i; j++)
                    {
                        if (distmatrix[i][j] < temp)
                        {
                            i1 = i;
                            j1 = j;
                            temp = distmatrix[i][j];
                        }
                    }
                }
                linkdist[nelements - n] = temp;
                // Slot j1 becomes the merged cluster with the smaller of the two distances.
                // Because only the lower triangle is stored, the pair (a, b) is read at
                // [max][min], and the three loops cover j below j1, between j1 and i1, and above
                // i1.
                for (j = 0; j < j1; j++)
                {
                    distmatrix[j1][j] = Math.Min(distmatrix[i1][j], distmatrix[j1][j]);
                }
                for (j = j1 + 1; j < i1; j++)
                {
                    distmatrix[j][j1] = Math.Min(distmatrix[i1][j], distmatrix[j][j1]);
                }
                for (j = i1 + 1; j < n; j++)
                {
                    distmatrix[j][j1] = Math.Min(distmatrix[j][i1], distmatrix[j][j1]);
                }
                // Slot i1 is freed by copying the last active slot n−1 into it, so the active
                // slots stay packed at 0..n−2.
                for (j = 0; j < i1; j++)
                {
                    distmatrix[i1][j] = distmatrix[n - 1][j];
                }
                for (j = i1 + 1; j < n - 1; j++)
                {
                    distmatrix[j][i1] = distmatrix[n - 1][j];
                }
                result[nelements - n, 0] = clusterid[i1];
                result[nelements - n, 1] = clusterid[j1];
                // Step k = nelements − n yields ID n − nelements − 1 = −(k+1), so the first merge
                // is −1, the second −2, and so on.
                clusterid[j1] = n - nelements - 1;
                clusterid[i1] = clusterid[n - 1];
            }
        }

        /// <summary>
        /// Calculates the complete linkage distance (Pairwise distance between 
        /// farthest neighbors, where the neighbors are members of the clusters)
        /// </summary>
        private void PmlCluster(int nelements, double[][] distmatrix, ref int[,] result, ref double[] linkdist)
        {
            // Same slot, packing and ID scheme as the single-linkage pass; only the update keeps
            // the larger distance, which is complete linkage.
            int i, j, n;
            int[] clusterid = new int[nelements];
            for (i = 0; i < nelements; i++)
            {
                clusterid[i] = i;
            }
            for (n = nelements; n > 1; n--)
            {
                int i1 = 1;
                int j1 = 0;
                double temp = distmatrix[1][0];
                for (i = 0; i < n; i++)
                {
                    for (j = 0; j < i; j++)
                    {
                        if (distmatrix[i][j] < temp)
                        {
                            i1 = i;
                            j1 = j;
                            temp = distmatrix[i][j];
                        }
                    }
                }
                // The smallest remaining distance is the merge distance for step nelements − n.
                linkdist[nelements - n] = temp;
                for (j = 0; j < j1; j++)
                {
                    distmatrix[j1][j] = Math.Max(distmatrix[i1][j], distmatrix[j1][j]);
                }
                for (j = j1 + 1; j < i1; j++)
                {
                    distmatrix[j][j1] = Math.Max(distmatrix[i1][j], distmatrix[j][j1]);
                }
                for (j = i1 + 1; j < n; j++)
                {
                    distmatrix[j][j1] = Math.Max(distmatrix[j][i1], distmatrix[j][j1]);
                }
                for (j = 0; j < i1; j++)
                {
                    distmatrix[i1][j] = distmatrix[n - 1][j];
                }
                for (j = i1 + 1; j < n - 1; j++)
                {
                    distmatrix[j][i1] = distmatrix[n - 1][j];
                }
                result[nelements - n, 0] = clusterid[i1];
                result[nelements - n, 1] = clusterid[j1];
                // The merged node gets ID −(step+1); slot i1 takes over the ID of the slot that
                // was moved into it.
                clusterid[j1] = n - nelements - 1;
                clusterid[i1] = clusterid[n - 1];
            }
        }

        private void HierarchicalCluster(string file, int transpose, char Metric, char method)
        {
            // for each row (transpose 0) or col (transpose 1)
            int i, j, k;
            // Merges number one less than the items, so all three per-node arrays are indexed by
            // merge step.
            int nElements = (transpose == 1 ? NumCols : NumRows);
            double[] height = new double[nElements - 1];
            int[] counts = new int[nElements - 1];
            string[] nodeIndex = new string[nElements - 1];

            FileStream fs = new FileStream(file, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);

            // Leaf name prefix; the same form is used for the IDs SaveCluster writes.
            string temp = (transpose == 0 ? "GENE" : "ARRY");

            int[,] result = new int[nElements - 1, 2];
            double[] linkdist = new double[nElements - 1];

            // linkdist starts as NaN and result as 0, which is what stays if the method code
            // matches no clustering routine.
            for (i = 0; i < nElements - 1; i++)
            {
                linkdist[i] = Double.NaN;
                for (j = 0; j < 2; j++)
                {
                    result[i, j] = 0;
                }
            }


            // The matrix is built new for each call because clustering overwrites it.
            double[][] distMatrix = DistanceMatrix(transpose, Metric);
            TreeCluster(transpose, method, distMatrix, ref result, ref linkdist);

            // Extract clustering information from tree
            for (i = 0; i < nElements - 1; i++)
            {
                int i1 = result[i, 0];
                int i2 = result[i, 1];

                // Node i is named NODE(i+1)X, so a negative ID −(i+1) in a later step refers to
                // this name.
                nodeIndex[i] = "NODE" + (1 + i) + "X";

                //if i1<0 cluster i1 is a previously formed node
                double lvalue1;
                int ncount1;
                string lnode1;
                if (i1 < 0)
                {
                    // A negative ID −(k+1) is the node formed at step k, which is always earlier
                    // than the current step.
                    k = -i1 - 1;
                    lvalue1 = height[k];
                    ncount1 = counts[k];
                    lnode1 = nodeIndex[k];
                    // Raising the distance to at least the child's keeps every node's distance no
                    // smaller than its children's.
                    linkdist[i] = Math.Max(linkdist[i], linkdist[k]);
                }
                else
                {
                    // A leaf's height is its own index and its count is 1.
                    lvalue1 = i1;
                    ncount1 = 1;
                    lnode1 = temp + i1 + "X";
                }

                double lvalue2;
                int ncount2;
                string lnode2;
                if (i2 < 0)
                {
                    k = -i2 - 1;
                    lvalue2 = height[k];
                    ncount2 = counts[k];
                    lnode2 = nodeIndex[k];
                    linkdist[i] = Math.Max(linkdist[i], linkdist[k]);
                }
                else
                {
                    lvalue2 = i2;
                    ncount2 = 1;
                    lnode2 = temp + i2 + "X";
                }
                // Writes "node, left child, right child, 1 − distance", so a distance of 0.25 is
                // written as 0.75.
                sw.WriteLine(nodeIndex[i] + "\t" + lnode1 + "\t" + lnode2 + "\t" + (1 - linkdist[i]));

                counts[i] = ncount1 + ncount2;
                // Height is the mean of the leaf indices under the node. Example: leaves 2 and 4
                // give height 3 and count 2; merging that node with leaf 0 gives (2*3 + 1*0)/3 =
                // 2.
                height[i] = (ncount1 * lvalue1 + ncount2 * lvalue2) / (ncount1 + ncount2);

            }
            sw.Close();
            fs.Close();

            // Passes 'g' for rows and 'a' for columns, together with the per-node heights and
            // counts and the merge pairs.
            TreeSort(transpose == 0 ? 'g' : 'a', nElements - 1, height, counts, result);
        }

        public void Hierarchical(DataGrouping grouping)
        {
            // Names are collected first and removed after the loop, so removing columns cannot
            // shift the indices still being scanned.
            ArrayList deleteCols = new ArrayList();
            // remove columns not in group 1 or group 2
            for (int c = 0; c < NumCols; c++)
            {
                if (grouping.GetGroup(GetColumnName(c)) != 1 && grouping.GetGroup(GetColumnName(c)) != 2)
                {
                    deleteCols.Add(GetColumnName(c));
                }
            }
            RemoveColumns(deleteCols);
            // The extension includes its dot: "data/run.txt" gives ".txt", so stem is "data/run"
            // and the outputs are "data/run.gtr", ".atr" and ".cdt".
            string ext = new FileInfo(fileName).Extension;
            // Only the extension at the end is swapped; a name without one keeps its whole text.
            string stem = fileName.Substring(0, fileName.Length - ext.Length);
            string gene = stem + ".gtr";
            string array = stem + ".atr";
            string save = stem + ".cdt";

            // A partial load of 50 rows turns "data/run.cdt" into "data/run_50.cdt".
            if (this.partialRowNum != 0)
            {
                gene = stem + "_" + this.partialRowNum.ToString() + ".gtr";
                array = stem + "_" + this.partialRowNum.ToString() + ".atr";
                save = stem + "_" + this.partialRowNum.ToString() + ".cdt";
            }
            // Keeps only the file name and puts it under pathName, e.g. "out/" + "run.gtr".
            if (pathName != "")
            {
                gene = pathName + new FileInfo(gene).Name;
                array = pathName + new FileInfo(array).Name;
                save = pathName + new FileInfo(save).Name;
            }
            // Rows are clustered before columns, and SaveCluster runs after both, so the table
            // reads rowIndices and colIndices only once both runs have finished.
            HierarchicalCluster(gene, 0, geneMetric, method);
            HierarchicalCluster(array, 1, arrayMetric, method);

            SaveCluster(save, grouping, geneMetric, arrayMetric);

        }

    }
}
