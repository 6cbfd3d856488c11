/*
 * A Score subclass that adds no scoring code here; every constructor sets the name to
 * "LogRankWilcoxon".
 */
namespace Zalbetia
{
	/// <summary>
	/// Summary description for ScoreLogRankWilcoxon.
	/// </summary>
	public class ScoreLogRankWilcoxon : Score
	{
		public ScoreLogRankWilcoxon() : base ()
		{
			this.name = "LogRankWilcoxon";
		}

		public ScoreLogRankWilcoxon(ScoreLogRankWilcoxon cloneMe) : base (cloneMe)
		{
			this.name = "LogRankWilcoxon";
		}

		public ScoreLogRankWilcoxon(string fileName) : base (fileName)
		{
			this.name = "LogRankWilcoxon";
		}

		/// <summary>
		/// Copy relies on the Score clone constructor to carry the contents over.
		/// </summary>
		public ScoreLogRankWilcoxon Copy()
		{
			return (new ScoreLogRankWilcoxon(this));
		}
	}
}
