/*
 * Compares groups 1 and 2 on each data row and writes two coded score columns. Column 0 compares
 * the share of each group's columns holding a counted value, and column 1 compares the mean of
 * those values. Each result is coded 1 when group 1 is higher, 2 when group 2 is higher and 0 on a
 * tie. Any failure, including a missing group, is rethrown as one message.
 */
using System;
using System.Collections;

namespace Zalbetia
{
	/// <summary>
	/// Summary description for ScoreExpression.
	/// </summary>
	public class ScoreExpression : Score
	{
		
		public ScoreExpression():base()
		{
			name = "Expression";
		}
		
		public ScoreExpression(ScoreExpression cloneMe):base(cloneMe)
		{
			name = "Expression";
		}
		
		public ScoreExpression(string fileName) : base(fileName)
		{
			name = "ScoreExpression";
		}
		
		public ScoreExpression Copy() {
			return new ScoreExpression(this);
		}
		
		/// <summary>
		/// With this overload, zero intensities count as absent.
		/// </summary>
		public override void GenerateScores(IDataSet data, DataGrouping grouping)
		{
			GenerateScores(data, grouping, false);
		}
		
		public void GenerateScores(IDataSet data, DataGrouping grouping, bool countZero) {
			try {
			Clear();
			name = "Expression";
			ArrayList groups = grouping.GetUniqueGroups();
			if (!(groups.Contains(1) && groups.Contains(2))) 
			{
				throw new Exception("\n  There must be two groups present to generate scores!");
			}

			AddColumn("cat_Oexpr");
			AddColumn("cont_Oexpr");

			double numColInGroup1 = grouping.GetColumnsForGroup(1).Count;
			double numColInGroup2 = grouping.GetColumnsForGroup(2).Count;
			
			double numSpecWithExp1;
			double numSpecWithExp2;
			double sumIntensityGroup1;
			double sumIntensityGroup2;
			
			double avgIntensityGroup1;
			double avgIntensityGroup2;
			
			for (int iRow = 0; iRow < data.NumRows; iRow++) 
			{
				AddRow(data.GetRowId(iRow));
				
				numSpecWithExp1 = 0;
				numSpecWithExp2 = 0;
				sumIntensityGroup1 = 0;
				sumIntensityGroup2 = 0;
				for (int j = 0; j < data.NumCols; j++) 
				{
					double intensity = data.GetDataPoint(iRow, j);
					// A value counts when it is nonzero (any value if countZero is set) and is not
					// NaN. Columns outside groups 1 and 2 are skipped.
					if (intensity != 0 || countZero) {
					if (!double.IsNaN(intensity)) 
					{
						if (grouping.GetGroup(data.GetColumnName(j)) == 1) 
						{
							numSpecWithExp1++;
							sumIntensityGroup1 += intensity;
						} else if (grouping.GetGroup(data.GetColumnName(j)) == 2) 
						{
							numSpecWithExp2++;
							sumIntensityGroup2 += intensity;
						}
					}
					}
				}

				// Example: 3 of group 1's 4 columns against 2 of group 2's 5 gives 0.75 minus 0.4,
				// which is 0.35 and is coded 1.
				double catExpScore = ((numSpecWithExp1 / numColInGroup1) - 
					(numSpecWithExp2 / numColInGroup2));
				
				if (catExpScore > 0) 
				{
						SetDataPoint(iRow, 0, 1);
				} 
				else if (catExpScore < 0) 
				{
						SetDataPoint(iRow, 0, 2);
				} 
				else 
				{
						SetDataPoint(iRow, 0, 0);	
				}
				
				// A group with no counted values averages to 0. Example: 30 over 3 against 24 over
				// 2 gives 10 minus 12, which is coded 2.
				avgIntensityGroup1 = (numSpecWithExp1 == 0) ? 0 : sumIntensityGroup1 / numSpecWithExp1;
				avgIntensityGroup2 = (numSpecWithExp2 == 0) ? 0 : sumIntensityGroup2 / numSpecWithExp2;
				
				double contExpScore = avgIntensityGroup1-avgIntensityGroup2;
				
				if (contExpScore > 0) 
				{
					SetDataPoint(iRow, 1, 1);
				} 
				else if (contExpScore < 0) 
				{
					SetDataPoint(iRow, 1, 2);
				} 
				else {
					SetDataPoint(iRow, 1, 0);	
				}

			}
			} catch {
				throw new Exception("Unable to generate expression levels with data "+data.Name+
					" and grouping "+grouping.Name+"!");
			}
		}
	}
}
