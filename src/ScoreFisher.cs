namespace Zalbetia
{
	/// <summary>
	/// Summary description for ScoreFisher.
	/// </summary>
	public partial class ScoreFisher : Score
	{
		///<summary>This constructor constructs an empty instance of the ScoreFisher class</summary>
		public ScoreFisher():base()
		{
			name = "Fisher";
		}

		///<summary>This constructor constructs a copy of an instance of the ScoreFisher class</summary>
		public ScoreFisher(ScoreFisher cloneMe):base(cloneMe)
		{
			name = "Fisher";
		}

		///<summary>This constructor constructs an instance of the ScoreFisher class from a file</summary>
		public ScoreFisher(string fileName):base(fileName)
		{
			name = "Fisher";
		}

		// Creates a copy of the score
		public ScoreFisher Copy()
		{
			return new ScoreFisher(this);
		}

		/// <summary>
		/// The two-argument call goes through the three-argument overload with 1 as its last
		/// argument.
		/// </summary>
		public override void GenerateScores(IDataSet dataset, DataGrouping grouping) {
			GenerateScores(dataset, grouping, 1);
		}
	}
}
