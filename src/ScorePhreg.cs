using System;
using System.Collections;

namespace Zalbetia
{
	/// <summary>
	/// Summary description for ScorePhreg.
	/// </summary>
	public class ScorePhreg : Score
	{
		public ScorePhreg() : base ()
		{
			this.name = "CoxPH";
		}

		public ScorePhreg(ScorePhreg cloneMe) : base (cloneMe)
		{
			this.name = "CoxPH";
		}

		public ScorePhreg(string fileName) : base (fileName)
		{
			this.name = "CoxPH";
		}

		public ScorePhreg Copy()
		{
			return (new ScorePhreg(this));
		}

		/// <summary>
		/// Generates Cox PH score values for each row in a dataset.
		/// This is used for survival analysis datasets.
		/// </summary>
		public void GenerateScores(DataSet dataset, InformationSet infoset)
		{
			// On any failure the table is cleared and the exception is rethrown with the dataset
			// name.
			try
			{
				this.Clear();
				this.name = "CoxPH";

				//Generate names for columns in result c# container
				this.AddColumn("coxestimate");
				this.AddColumn("coxvalue");
				this.AddColumn("prob_cox");

				//Construct corresponding time and censored data for each element in a row
				//Using ArrayList for simplicity's sake
				ArrayList timediffs = new ArrayList();
				ArrayList censors = new ArrayList();

				for(int r = 0; r < infoset.NumRows; r++)
				{
					// Looked up by name for every row; the index is the same on each pass.
					int tcol = infoset.GetColIndexFromName("timediff");
					int ccol = infoset.GetColIndexFromName("flag");
					// Values are kept as returned by GetDataPoint, without parsing, so their type
					// depends on InformationSet.
					timediffs.Add(infoset.GetDataPoint(r,tcol));
					censors.Add(infoset.GetDataPoint(r,ccol));
				}

				for(int row = 0; row < dataset.NumRows; row++)
				{
					this.AddRow(dataset.GetRowId(row));

					ArrayList sValues = new ArrayList();
					//S values from dataset
					for(int col = 0; col < dataset.NumCols; col++)
					{
						sValues.Add(dataset.GetDataPoint(row,col));
					}

					// Calculate ne-log of the partial likelihood, replacing optimization process with pseudocode
					double elm = this.Elm( sValues, timediffs, censors);
					double chiSquare = this.chisq(sValues, timediffs, censors);
					double pval = this.pchisq(chiSquare);
					this.SetDataPoint(row, 0, elm);
					this.SetDataPoint(row, 1, chiSquare);
					this.SetDataPoint(row, 2, pval);
				}
			}
			catch(Exception ex)
			{
				this.Clear();
				throw new Exception(ex.Message + "\n  Cox PH Score generation failed with DataSet `" + dataset.Name + "'!");
			}
		}
		/// <summary>
		/// Always returns 0.0.
		/// </summary>
		private double Elm(ArrayList sValues, ArrayList timediffs, ArrayList censors)
		{
			return 0.0;
		}

		private double chisq(ArrayList sValues, ArrayList timediffs, ArrayList censors)
		{
			return 0.0;
		}
		private double pchisq(double chisq)
		{
			return 0.0;
		}
	}
}
