/*
 * Holds one classification summary as lists indexed by run, together with legend names, a title
 * and the saved runs. TrainPcts and TestPcts hold overall fractions and the Grp lists hold
 * per-group values. SummaryPanel plots the fraction lists as percentages and toggles entries in
 * SavedRuns.
 */
using System;
using System.Collections;

namespace Zalbetia
{
	/// <summary>
	/// Summary of a run of classifications in percentage form
	/// </summary>
   [Serializable]
	public class SummaryPercentages
	{
      public ArrayList Grp1PctsTrain, Grp1Train;
      public ArrayList Grp2PctsTrain, Grp2Train;
      public ArrayList ClusterResults = new ArrayList();
      public ArrayList TrainPcts;		// corresponding index to grouping and patnum
      public ArrayList Grp1PctsTest, Grp1Test;
      public ArrayList Grp2PctsTest, Grp2Test;
      /// <summary>
      /// When this is null or empty there is no testing series, and SummaryPanel draws training
      /// data only.
      /// </summary>
      public ArrayList TestPcts = null;		// corresponding index to grouping and patnum
      /// <summary>
      /// Run numbers toggled by clicks in SummaryPanel, kept in ascending order.
      /// </summary>
      public ArrayList SavedRuns = new ArrayList();
      public ArrayList Grp1Means;
      public ArrayList Grp2Means;
      public ArrayList Grp1StdDevs;
      public ArrayList Grp2StdDevs;
      public ArrayList Grp1MeansTest;
      public ArrayList Grp2MeansTest;
      public ArrayList Grp1StdDevsTest;
      public ArrayList Grp2StdDevsTest;

      public string Title;
      public string Name;
      public MissedValues msv;
      public MissedValues msTv = null;
      public DistanceReport.ChartViewType ChartView = DistanceReport.ChartViewType.Summary;
      public string gp1TrainName = "Group 1";
      public string gp2TrainName = "Group 2";
      public string trainName = "Training";
      public string gp1TestName = "Group 1";
      public string gp2TestName = "Group 2";
      public string testName = "Testing";
      public DataGrouping trainGrp = null;
      public DataGrouping testGrp = null;
      public Rocc RocCurve = null;
	}

}
