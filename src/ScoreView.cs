using System;
using System.Windows.Forms;

namespace Zalbetia
{
	/// <summary>
	/// Summary description for ScoreView.
	/// </summary>
	public class ScoreView : ListView
	{
		private Score myScore;
		private DataSet myData;
		/// <summary>
		/// -1 means no column sort is active, so the first header click creates a new comparer.
		/// </summary>
		private int lastColumnClicked;

		public ScoreView() : this(null, null)
		{
		}
		
		public ScoreView(Score theScore, DataSet theData) : base()
		{
			this.lastColumnClicked = -1;
			this.FullRowSelect = true;
			this.View = View.Details;
			this.GridLines = true;
			this.ColumnClick += new ColumnClickEventHandler(this.columnClicked);

			if(theScore != null && theData != null)
			{
				this.SetScore(theScore, theData);
			}
		}

		public void SetScore(Score theScore, DataSet theData)
		{
			if(theScore != null && theData != null)
			{
				this.BeginUpdate();
				this.myScore = theScore;
				this.myData = theData;

				// initialize the viewer stuffy
				this.Items.Clear();
				this.lastColumnClicked = -1;
				// The sorter is removed before refilling so rows are added in score order, not
				// re-sorted as they arrive.
				this.ListViewItemSorter = null;
				this.Columns.Clear();

				// need to add a first column for the row number
				ColumnHeader firstCol = new ColumnHeader();
				firstCol.Text = "Row ID";
				this.Columns.Add(firstCol);

				// now the columns in the score
				for(int i = 0; i < this.myScore.NumCols; i++)
				{
					ColumnHeader column = new ColumnHeader();
					column.Text = this.myScore.GetColumnName(i);
					this.Columns.Add(column);
				}

				// now add all the rows 
				for(int row = 0; row < this.myScore.NumRows; row++)
				{
					string[] fields = new string[this.myScore.NumCols + 1];
					fields[0] = ((myScore.GetRowId(row))).ToString();
					for(int i = 0; i < this.myScore.NumCols; i++)
					{
						// NaN values show as "." in the table.
						string val = this.myScore.GetDataPoint(row, i).ToString();
						if(val.Equals("NaN"))
						{
							val = ".";
						}
						fields[i+1] = val;
					}
					this.Items.Add(new ListViewItem(fields));
				}

				this.EndUpdate();
			}
		}

		public Score getScore()
		{
			return this.myScore;
		}

		// columnClicked
		// -------------
		// Executed any time the user clicks on a column
		// header.  This code sorts the view accordingly.
		private void columnClicked(object sender, ColumnClickEventArgs e)
		{
			// A second click on the same column reverses the existing comparer instead of creating
			// a new one, toggling the sort direction.
			if(e.Column.Equals(this.lastColumnClicked))
			{
				((ListComparer)this.ListViewItemSorter).reverse();
			}
			else
			{
				this.lastColumnClicked = e.Column;
				this.ListViewItemSorter = new ListComparer(e.Column);
			}
			this.Sort();
		}
	}
}
