using System;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;




namespace Zalbetia
{
    /// <summary>
    /// ClusterImage is used to display the contents of a clustered results file .cdt 
    /// (the output file from Cluster.cs).  It can also use a Datagrouping file to 
    /// display the groups in the dataset.
    /// </summary>
    public class ClusterImage : Panel
    {
        [DllImport("gdi32.dll")]
        private static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest,
int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        /// <summary>
        /// rows and columns hold data set indices in drawing order. Each data column is drawn as a
        /// horizontal band, and each data row as a vertical strip.
        /// </summary>
        DataSet ds;
        DataGrouping dg;
        int[] rows;
        int[] columns;

        /// <summary>
        /// Scaling for positive and negative values. These defaults apply only until a constructor
        /// or setRowsCols reads them from the data set.
        /// </summary>
        double posMean = 1.0;
        double posStdev = 1.0;
        double negMean = -1.0;
        double negStdev = 1.0;

        bool drawLines = false;

        /// <summary>
        /// constructor - creates the ClusterImage based upon the values provided
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="dg"></param>
        public ClusterImage(DataSet ds, DataGrouping dg)
        {
            this.ds = ds;
            this.dg = dg;
            columns = new int[this.dg.NumCols];
            rows = new int[this.ds.NumRows]; 
            for (int i = 0; i < this.ds.NumRows; i++) rows[i] = i;
            // Bands follow the grouping's column order, not the data set's.
            for (int i = 0; i < this.dg.NumCols; i++) 
                columns[i] = this.ds.GetColIndexFromName(this.dg.GetName(i));
            double m1, s1, m2, s2;
            ds.MeanStdev(out m1, out s1, out m2, out s2);
            posMean = m1;
            posStdev = s1;
            negMean = m2;
            negStdev = s2;
        }

        /// <summary>
        /// Constructor for Designer use only, not for use by developers.
        /// </summary>
        public ClusterImage()
        {
            // With these null, the OnPaint override draws nothing.
            ds = null;
            dg = null;
            rows = null;
            columns = null;
        }

        /// <summary>
        /// constructor - loads the data set and the data grouping from files
        /// </summary>
        /// <param name="dataSetPath"></param>
        /// <param name="dataGroupingPath"></param>
        public ClusterImage(string dataSetPath, string dataGroupingPath)
        {
            ds = new DataSet(dataSetPath);
            dg = new DataGrouping(dataGroupingPath, ds);

            columns = new int[dg.NumCols];
            rows = new int[ds.NumRows];
            for (int i = 0; i < ds.NumRows; i++) rows[i] = i;
            for (int i = 0; i < dg.NumCols; i++)
                columns[i] = ds.GetColIndexFromName(dg.GetName(i));
            double m1, s1, m2, s2;
            ds.MeanStdev(out m1, out s1, out m2, out s2);
            posMean = m1;
            posStdev = s1;
            negMean = m2;
            negStdev = s2;
        }

        public void setRowsCols(int[] row, int[] cols, DataSet ds)
        {
            this.rows = row;
            this.columns = cols;
            this.ds = ds;
            double m1, s1, m2, s2;
            ds.MeanStdev(out m1, out s1, out m2, out s2);
            posMean = m1;
            posStdev = s1;
            negMean = m2;
            negStdev = s2;
        }

        /// <summary>
        /// Just display the sub-cluster selected from ClusterSummary treeView when the
        /// node's tag at the treeView is selected.
        /// </summary>
        /// <param name="ClusterSum"></param>
        public void setRowsCols(ClusterSummary ClusterSum)
        {
            // Without a data set, the current view is kept.
            if (ClusterSum.Dset == null)
            {
                return;
            }

            ds = ClusterSum.Dset;

            columns = new int[ds.NumCols];
            rows = new int[ds.NumRows];

            int rowIndex;
            // Each name is placed at its rank, so ranks must cover 0..count-1 with no gaps or
            // repeats. A slot that is never filled keeps index 0. The same rule applies to rows
            // below.
            foreach (DictionaryEntry current in ClusterSum.Columns)
            {
                rowIndex = ds.GetColIndexFromName((string)current.Key);
                columns[((ClusterSummary.NameRank)current.Value).rank] = rowIndex;
            }

            int colIndex;
            foreach (DictionaryEntry current in ClusterSum.Rows)
            {
                colIndex = ds.GetRowIndexFromName((string)current.Key);
                rows[((ClusterSummary.NameRank)current.Value).rank] = colIndex;
            }

            double m1, s1, m2, s2;
            ds.MeanStdev(out m1, out s1, out m2, out s2);
            posMean = m1;
            posStdev = s1;
            negMean = m2;
            negStdev = s2;
        }

        /// <summary>
        /// Indicates if the group separator lines should be drawn.
        /// </summary>
        public bool DrawLines
        {
            get { return drawLines; }
            set { drawLines = value; }
        }

        /// <summary>
        /// Save the Picture as an .png image.
        /// </summary>
        /// <param name="imgName"></param>
        public void saveImage(string imgName)
        {
              // Draws into a new bitmap the size of the panel and saves it as PNG. Nothing is
              // drawn on the Graphics from CreateGraphics.
              PaintEventArgs pe =
                  new PaintEventArgs(this.CreateGraphics(), new Rectangle(Location, Size));
              OnPaint(pe, true, imgName, this.Width, this.Height,0f,0f);
              pe.Graphics.Dispose();

        }

        /// <summary>
        /// Draw the image graphics only (not all the form info).
        /// This is a common part being shared by showImage
        /// and SaveAs method so that when we save or show the
        /// image, the picture is drawn the same.
        /// </summary>
        public void DrawGraphicsOnly(Graphics g, float xOffst, float yOffst, int compWidth, int compHeight)
        {
            PaintEventArgs pe =
                  new PaintEventArgs(g, new Rectangle(0, 0,
                  (int)xOffst + compWidth, (int)yOffst + compHeight));
            // Draws shifted by the offsets, then Refresh repaints the panel itself.
            OnPaint(pe, false, "", compWidth, compHeight, xOffst, yOffst);
            this.Refresh();
        }

        /// <summary>
        /// Draws both the image graphics and form info.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (ds == null || rows == null || columns == null) return;
            OnPaint(e, false, "", this.Width, this.Height, 0f, 0f);
        }

        private void OnPaint(PaintEventArgs e, bool saveImg, string imgName, int width, int height, float xOffset, float yOffset)
        {
            Graphics g = null;
            Bitmap bmp = null;
            if (saveImg)
            {
                bmp = new Bitmap(width, height);
                g = Graphics.FromImage(bmp);
            }
            else
            {
                g = e.Graphics;
            }
            // Float cell sizes let the cells fill the area exactly. For example, 400 px high with
            // 8 columns gives 50 px bands.
            float th = (float)height / (float)columns.Length;
            float tw = (float)width / (float)rows.Length;
            float y = yOffset;
            bool negative = false;

            for (int r = 0; r < columns.Length; r++)
            {
                int i = columns[r];
                float x = xOffset;
                for (int x2 = 0; x2 < rows.Length; x2++)
                {
                    int j = rows[x2];
                    RectangleF rect = new RectangleF(x, y,
                    tw, th);
                    float value = (float)ds.GetDataPoint(j,i);
                    float stdValue;
                    // Sentinels for stdColor: missing becomes +∞ (dark gray) and exactly zero
                    // becomes NaN (black). negative keeps the previous cell's value here, but
                    // stdColor returns before reading it.
                    if (Single.IsNaN(value))
                    {
                        stdValue = Single.PositiveInfinity;
                    }
                    else if (value == 0)
                    {
                        stdValue = Single.NaN;
                    }
                    else if (value > 0)
                    {
                        // Positive and negative values are standardized separately, each against
                        // its own mean and deviation. Negative values are drawn in green.
                        stdValue = (float)((value - posMean) / posStdev);
                        negative = false;
                    }
                    else
                    {
                        stdValue = (float)((value - negMean) / negStdev);
                        negative = true;
                    }
                    Color color = stdColor(stdValue, negative);
                    using (SolidBrush brush = new SolidBrush(color))
                    {
                        g.FillRectangle(brush, rect);
                    }
                    x += tw;
                }
                y += th;
            }
            if (drawLines && dg != null)
            {
                y = yOffset;
                // Lines fall on group borders only if columns lists each group's columns together,
                // in the order GetUniqueGroups returns. A line is also drawn after the last group.
                foreach (int group in dg.GetUniqueGroups())
                {
                    y += dg.GetColumnsForGroup(group).Count * th;
                    g.DrawLine(Pens.Blue, xOffset, y, width + xOffset, y);
                }
            }
            if (saveImg)
            {
                bmp.Save(imgName, ImageFormat.Png);
                g.Dispose();
                bmp.Dispose();
            }
        }

        /// <summary>
        /// Returns the color depending on two values.  Returns
        /// a red gradient color if the value is not negative, and 
        /// returns a green color gradient if it is negative.
        /// </summary>
        public Color stdColor(float stdValue, bool isNegative)
        {
            if (Single.IsNaN(stdValue)) return Color.Black;
            else if (Single.IsPositiveInfinity(stdValue)) return Color.DarkGray;
            // Clamping keeps the channels in range. -3 gives 74, 0 gives 180, and 3 gives 287,
            // which is capped at 255 with 32 put into the other two channels. Above about 2.1,
            // that excess lightens the color toward pink or pale green.
            if (stdValue > 3) stdValue = 3;
            if (stdValue < -3) stdValue = -3;
            Int32 colValue = (Int32)((stdValue + 3) * 35.5f + 74f);
            Int32 other = colValue > 255 ? colValue - 255 : 0;
            if (colValue > 255) colValue = 255;
            if (!isNegative)
            {
                return Color.FromArgb(colValue, other, other);
            }
            else
            {
                return Color.FromArgb(other, colValue, other);
            }
        }



    }
}
