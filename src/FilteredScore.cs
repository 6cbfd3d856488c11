using System;
using System.Collections;
using System.Windows.Forms;

namespace Zalbetia
{
	/// <summary>
	/// FilteredScore is a complex object that holds and processes an element of
	/// a Score, based on the ranking criteria of a ranking on-line.
	/// </summary>
	public class FilteredScore : Score
	{
		protected string function; //spec equation
		protected CriteriaSet critSet;

		public FilteredScore()
		{}

		/// <summary>
		/// The criteria set is kept by reference, and its variables are overwritten for each row.
		/// </summary>
		public FilteredScore(Score inScore, CriteriaSet inSet)
		{
			//copy the criteria and set it up
			critSet = inSet;
			//copy the score and set it up
			for(int cols=0; cols<inScore.NumCols; cols++)
			{
				this.AddColumn(inScore.GetColumnName(cols));
			}
			//add a column for the number of criteria which fulfills per id at the end
			this.AddColumn("numPass");
			//read down the source Score, pick out the ones which fulfill the criteria
			//add them to this.
			for(int row=0; row<inScore.NumRows; row++)
			{
				inSet.ClearVariables();
				foreach(Criteria crit in inSet.Criterias)
				{
					inSet.SetColumnValue(crit.Name, inScore.GetDataPoint(row, inScore.GetColIndexFromName(crit.Name)));
				}
				int passes = inSet.Passes();
				// Every row whose Passes result is zero or more is copied, including rows that
				// meet no criteria.
				if (passes >= 0)
				{
					this.AddRow(inScore.GetRowId(row));
					int newRow = this.GetRowIndexFromId(inScore.GetRowId(row));
					for(int col=0; col<inScore.NumCols; col++)
					{
						string colName = inScore.GetColumnName(col);
						this.SetDataPoint(newRow, this.GetColIndexFromName(colName), inScore.GetDataPoint(row, col));
					}
					this.SetDataPoint(newRow, this.GetColIndexFromName("numPass"), passes);
				}
			}
		}

		public void EvalFunction(string inFunction)
		{
			this.function = inFunction;
			this.AddColumn("userValue");
			for(int i = 0; i < this.NumRows; i++)
			{
				Expression ex = new Expression();
				ex.Function = inFunction;
				ArrayList vars = ex.GetFunctionVariables();
				foreach(string varName in vars)
				{
					try
					{
						// NaN inputs are treated as zero, unlike Filter, which passes NaN through.
						if (double.IsNaN(this.GetDataPoint(i, this.GetColIndexFromName(varName))))
						{
							ex.AddSetVariable(varName, 0.0D);
						}
						else
						{
							ex.AddSetVariable(varName, this.GetDataPoint(i, this.GetColIndexFromName(varName)));
						}
					}
					catch
					{
						throw new Exception("Function text:\n" + inFunction + "\n contains column name >>" + varName + "<< which was not found");
					}
				}
				this.SetDataPoint(i, this.GetColIndexFromName("userValue"), ex.EvaluateD());
			}
		}

		public string Function
		{
			get
			{
				return this.function;
			}
		}

		public CriteriaSet CritSet
		{
			get
			{
				return this.critSet;
			}
		}

		public ArrayList GetFilteredIds
		{
			get
			{
				// Returns a copy, so callers can change the list without touching this Score's row
				// ids.
				return new ArrayList(rowIds);
			}
		}
	}
}
