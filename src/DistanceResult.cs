/*
 * Holds one run's results: filter scores, number of winners, and the training and testing outputs,
 * each null or zero initially.
 */
using System.Windows.Forms;

namespace Zalbetia
{
	/// <summary>
	/// Summary description for DistanceResult.
	/// </summary>
	public class DistanceResult
	{	
		public	DistanceResult()
		{
			FilteredScores = null;
			Training = null;
			Testing = null;
			NumWinners = 0;
		}
		public FilteredScore FilteredScores;
		public int NumWinners;
		public DistanceOutput Training;
		public DistanceOutput Testing;
	}
}
