using System;
using System.Collections;
using MathNet.Numerics.Distributions;

namespace Zalbetia
{
	public partial class ScoreFisher
	{
		/// <summary>
		/// Fisher's exact test per row on the 2x2 table of group (1, 2) by peak present (not 0)
		/// or absent (0). NaN values and other groups are left out. fvalue is the share present in
		/// group 1 less the share present in group 2; prob_f is the two-sided p-value.
		/// </summary>
		public override void GenerateScores(IDataSet dataset, DataGrouping grouping, int kFold)
		{
			try
			{
				this.Clear();
				this.name = "Fisher";

				ArrayList groups = grouping.GetUniqueGroups();
				if(!groups.Contains(1) || !groups.Contains(2))
				{
					throw new Exception("\n  There must be two groups present to generate scores!");
				}

				this.AddColumn("fvalue");
				this.AddColumn("prob_f");

				for (int row = 0; row < dataset.NumRows; row++)
				{
					this.AddRow(dataset.GetRowId(row));
					int present1 = 0, absent1 = 0, present2 = 0, absent2 = 0;
					for (int col = 0; col < dataset.NumCols; col++)
					{
						double value = dataset.GetDataPoint(row, col);
						if (Double.IsNaN(value))
						{
							continue;
						}
						int group = grouping.GetGroup(dataset.GetColumnName(col));
						if (group == 1)
						{
							if (value != 0) present1++; else absent1++;
						}
						else if (group == 2)
						{
							if (value != 0) present2++; else absent2++;
						}
					}
					double fvalue = (double)present1 / (present1 + absent1) - (double)present2 / (present2 + absent2);
					this.SetDataPoint(row, 0, fvalue);
					this.SetDataPoint(row, 1, FisherExact(present1, absent1, present2, absent2));
				}
			}
			catch(Exception ex)
			{
				this.Clear();
				throw new Exception(ex.Message + "\n  Fisher Score generation failed with DataSet `" + dataset.Name + "'!");
			}
		}

		/// <summary>
		/// Two-sided p-value of the table {a, b; c, d}: the sum of the hypergeometric
		/// probabilities of all tables with the same margins that are no more likely than it.
		/// </summary>
		private static double FisherExact(int a, int b, int c, int d)
		{
			int row1 = a + b;
			int row2 = c + d;
			int present = a + c;
			int n = row1 + row2;
			double observed = Hypergeometric.PMFLn(n, present, row1, a);
			double p = 0;
			for (int x = Math.Max(0, present - row2); x <= Math.Min(row1, present); x++)
			{
				double ln = Hypergeometric.PMFLn(n, present, row1, x);
				// A relative tolerance keeps tables as likely as the observed one despite rounding.
				if (ln <= observed + 1E-7)
				{
					p += Math.Exp(ln);
				}
			}
			return Math.Min(1.0, p);
		}
	}
}
