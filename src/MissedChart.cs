using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Zalbetia {

  /// <summary>
  /// Chart of which data columns were missed in which runs, with a list of runs on the right that
  /// picks the runs to highlight.
  /// </summary>
  public class MissedChart : ChartPanel 
  {
    /// <summary>
    /// The selector list and the highlight set are rebuilt from this object whenever MissedVal is
    /// assigned.
    /// </summary>
    private MissedValues msv = new MissedValues();  // Everything but the UI stuff goes in this thing.
    private InformationSet iset=null;
    private InformationPane infP=new InformationPane();
    private bool isTraining=true;

    private RectangleF[] chartPts;
    private ListBox runSelector;
    /// <summary>
    /// Index into msv.colNames, or -1 when nothing is selected.
    /// </summary>
    int currPt = -1;  // Keeps track of the currently selected point.

    public MissedChart() : this(new MissedValues()) { }
    public MissedChart(MissedValues missVal)
    {
      msv = missVal;
      SizeChanged += new EventHandler(evtSizeChange);
      this.runSelector = new ListBox();
      // MultiSimple lets several runs be highlighted at once, each toggled by a single click.
      this.runSelector.SelectionMode = SelectionMode.MultiSimple;
      // The list sits in the right margin. Its left edge is 5% past the chart's right boundary,
      // and it is 80% of the margin wide.
      this.runSelector.Location = new Point((int)((this.Width * (1.00F - rightOffset)) * 1.05F)
        , (int)(this.Height * topOffset));
      this.runSelector.Size = new System.Drawing.Size((int)((this.Width * rightOffset)* 0.8F)
        , (int)((1.0F - topOffset - bottomOffset) * this.Height));
      this.runSelector.SelectedIndexChanged += new EventHandler(evtSelectedIndexChanged);
      this.runSelector.BorderStyle = BorderStyle.FixedSingle;
      this.Click += new EventHandler(evtClick);
      this.Controls.Add(this.runSelector);

      // Populate run selector with all runs:
      foreach (int run in msv.runs.GetKeyList())
      {
        // Each item is "run<tab>percent%". evtSelectedIndexChanged parses the run back out of the
        // text before the tab, so the two formats must stay in step.
        runSelector.Items.Add(run.ToString() + "\t" + msv.runs[run].ToString() + "%");
      }
    }

    /// <summary>
    /// The mode is set first and the data set last. The MissedVal setter refreshes the chart, and
    /// evtClick does nothing while the data set is null.
    /// </summary>
    public void LoadMissedChart(MissedValues msv,InformationSet iset,bool isTraining)
    {
      this.IsTraining=isTraining;
      this.MissedVal=msv;
      this.InfoSet=iset;
      this.BringToFront();
    }

    public InformationSet InfoSet
    {
      get { return iset; }
      set { iset=value; }
    }

    public bool IsTraining
    {
      get { return isTraining; }
      set { isTraining=value; }
    }

    /// <summary>
    /// Maps a click to a column and opens the information pane for it. Clicks in the left margin or
    /// past the last column do nothing.
    /// </summary>
    public void evtClick(object sender, EventArgs e)
    {
      if(iset==null)return;  // Don't load set yet.
      Point cursPos = this.PointToClient(Cursor.Position);
      // -------------------------------- Find coordinates of click:
      // If the click was on the margin, don't do anything.
      if (cursPos.X < leftOffset * Width) { currPt = -1; }
      else
      {
        // Rounds to the nearest column instead of truncating. With xunit = 20 and a left margin of
        // 100 px, a click at 128 becomes 138, and (138-100)/20 gives index 1.
        cursPos.X += (int)(0.5 * xunit);  // Add half a unit distance to 
          // correct for floating point rounding errors.
        // Find clicked index:
        currPt = (int)((cursPos.X - this.Width * leftOffset) / xunit);
        // A click right of the last column would index past colNames.
        if (currPt > msv.colNames.Count - 1) currPt = -1;
      }
      // If the user clicks somewhere that isn't a point, don't do anything.
      if (currPt == -1) return;

      // Load Info Pane:
      int count;
      // Offsets the pane up and left so it opens just under the cursor.
      infP.Location = new Point(Cursor.Position.X-30,Cursor.Position.Y-34);
      infP.Tag=iset;
      infP.SelectedObservation=(string)msv.colNames[currPt];
      // Each value in msv.columns is the list of runs where that column was missed, so its count
      // is the number of misses.
      count=((ArrayList)msv.columns[msv.colNames[currPt]]).Count;
      infP.SelectedObsText=" (missed "+count+" time"+(count==1 ? "" : "s")+")";
      infP.ProcessTag();
      infP.Show();
      infP.BringToFront();
    }
    public MissedValues MissedVal
    {
      get { return msv; }
      // Chart dimensions are recomputed before the list is refilled, so the point array and the
      // axes match the new data.
      set {
        msv = value;
        this.finalizeChartDimensions();
        this.runSelector.Items.Clear();
        ArrayList highlightedIndices = new ArrayList();
        int currIndex;
        foreach (int run in msv.runs.GetKeyList())
        {
          currIndex = this.runSelector.Items.Add(run.ToString() + "\t" + msv.runs[run].ToString() + "%");
          if (msv.highlightRuns.Contains(run)) highlightedIndices.Add(currIndex);
        }
        // Selecting items raises evtSelectedIndexChanged, which rebuilds highlightRuns from the
        // list. So the indices are collected first and selected only once the list is complete.
        foreach (int index in highlightedIndices) runSelector.SetSelected(index, true);
        this.Refresh();
      }
    }

    /// <summary>
    /// The Y axis counts runs and the X axis counts columns. The selector is moved with the same
    /// margin rules as in the constructor.
    /// </summary>
    protected override void finalizeChartDimensions()
    {
      setTotalYvalues(msv.runs.GetKeyList().Count);
      setTotalXvalues(msv.colNames.Count);
      this.chartPts = new RectangleF[msv.colNames.Count];
      // Column i stands at x = i, where evtClick finds it, as high as the runs that missed it.
      for (int i = 0; i < msv.colNames.Count; i++)
      {
        int missed = ((ArrayList)msv.columns[msv.colNames[i]]).Count;
        PointF top = chartPoint(i, missed);
        chartPts[i] = new RectangleF(top.X - 0.4F * xunit, top.Y, 0.8F * xunit, missed * yunit);
      }
      this.runSelector.Location = new Point((int)((this.Width * (1.00F - rightOffset)) * 1.05F)
        , (int)(this.Height * topOffset));
      this.runSelector.Size = new System.Drawing.Size((int)((this.Width * rightOffset) * 0.8F)
        , (int)((1.0F - topOffset - bottomOffset) * this.Height));
    }

    /// <summary>
    /// Draws the bars over the axes. The share of a bar missed in the runs highlighted in the
    /// run list is drawn darker.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (chartPts == null) return;
      Graphics g = e.Graphics;
      // Half of the first bar would stand left of the y axis, so bars are kept to the plot area.
      g.SetClip(new RectangleF(leftOffset * width, topOffset * height, (1 - leftOffset - rightOffset) * width, (1 - topOffset - bottomOffset) * height));
      for (int i = 0; i < chartPts.Length; i++)
      {
        g.FillRectangle(Brushes.LightSteelBlue, chartPts[i]);
        int highlighted = 0;
        foreach (int run in (ArrayList)msv.columns[msv.colNames[i]])
        {
          if (msv.highlightRuns.Contains(run)) highlighted++;
        }
        if (highlighted > 0)
        {
          PointF top = chartPoint(i, highlighted);
          g.FillRectangle(Brushes.DarkOrange, chartPts[i].X, top.Y, chartPts[i].Width, highlighted * yunit);
        }
        g.DrawRectangle(Pens.SteelBlue, chartPts[i].X, chartPts[i].Y, chartPts[i].Width, chartPts[i].Height);
      }
      g.ResetClip();
      RedrawAxes(e);
    }

    private void evtSizeChange(object sender, EventArgs e)
    {
      finalizeChartDimensions();
      this.Refresh();
    }

    private void evtSelectedIndexChanged(object sender, EventArgs e)
    {
      // The highlight set always mirrors the current list selection. It is rebuilt here, not
      // patched.
      msv.highlightRuns.Clear();
      foreach (string highSel in this.runSelector.SelectedItems)
      {
        msv.highlightRuns.Add(int.Parse(highSel.Substring(0, highSel.IndexOf("\t"))));
      }
      this.Refresh();
    }

  }
}
