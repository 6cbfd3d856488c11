/*
 * Builds criteria for picking the top N members of a set. Each column carries either a comparison
 * with a numeric value or an ASC or DESC ranking that takes NaN. GetCriteria turns the columns
 * into a CriteriaSet that caps rank at n, and maxN, 200 by default, is the largest n allowed.
 */
using System;

namespace Zalbetia
{
	/// <summary>
	/// These are used to look for specific members of a set.
	/// </summary>
	[Serializable()]
	public class TopNManager : CriteriaManager {
		private int maxN = 200;

		public override string PreFilter {
			get {
				// The getter ignores the stored preFilter and reports the rank cap, for example
				// "rank <= 200".
				return "rank <= " + this.maxN;
			}
			set {
				this.preFilter = value;
			}
		}

		public virtual int MaxN {
			get {
				return this.maxN;
			}
			set {
				this.maxN = value;
			}
		}


		public TopNManager() {
			// The default name follows the default cap as "top200", and changing MaxN later does
			// not rename it.
			this.name = "top" + this.maxN;
		}

		public TopNManager(TopNManager cloneMe) : base(cloneMe) {
			this.maxN = cloneMe.maxN;
			this.name = cloneMe.name;
		}

		/// <summary>
		/// Ranking operators must come with NaN, other operators must be valid and not NaN, and
		/// each column name may appear only once; any breach throws.
		/// </summary>
		public override void Add(string colName, string colOperator, double newValue) {
			bool isRanking = colOperator.Equals("ASC") || colOperator.Equals("DESC");

			if (!Criteria.IsOperator(colOperator) && !isRanking) {
				throw new Exception(colName + " " + colOperator + " is not valid for a Top-N criterion");
			}

			if (double.IsNaN(newValue) && !isRanking) {
				throw new Exception("Top N Manager: NaN can only be added with ascending or descending operators");
			}

			if (isRanking && !double.IsNaN(newValue)) {
				throw new Exception("Top N Manager: ascending or descending operators must take NaN");
			}

			bool isOK = true;
			foreach (CriteriaManager.ColumnCriteria tmpCc in this.ColCriteria) {
				if (tmpCc.ColumnName.Equals(colName)) {
					isOK = false;
					throw new Exception("Column of name " + colName + " already exists!");
				}
			}


			if (isOK) {
				base.Add(colName, colOperator, newValue);
			}
		}

		public override Zalbetia.CriteriaSet GetCriteria(int n) {
		   // The one-argument form also uses n as the pass number.
		   return GetCriteria(n, n);
		}

		public CriteriaSet GetCriteria(int n, int passNumber) {
			if (n > this.maxN) {
				throw new Exception("N exceeds the max n of " + maxN);
			}

			CriteriaSet cs = new CriteriaSet();
			string passCriteria = "";
			foreach (CriteriaManager.ColumnCriteria cc in ColCriteria) {
				if (cc.Operator.Equals("ASC") || cc.Operator.Equals("DESC")) {
					// A ranking column becomes a cap on that column's "_rank" value, so column x
					// with pass 5 gives "x_rank <= 5"; other columns use their first stored value.
					cs.AddCriteria(cc.ColumnName + "_rank", "<=", passNumber);
				} else {
					cs.AddCriteria(cc.ColumnName, cc.Operator, (double)cc.Values[0]);
				}
			}

			cs.AddCriteria("rank", "<=", n);

			passCriteria = "(rank) && (numPass >= 1)"; 

			cs.Pass = passCriteria;

			return cs;
		}

		/// <summary>
		/// Collects only the ranking columns, each with value 0, and leaves comparison columns out.
		/// </summary>
		public CriteriaSet GetRankingCriteriaSet() {
			CriteriaSet cs = new CriteriaSet();
			foreach (CriteriaManager.ColumnCriteria cc in this.colCriteria) {
				if (cc.Operator == "ASC" || cc.Operator == "DESC") {
					cs.AddCriteria(cc.ColumnName, cc.Operator, 0);
				}
			}

			return cs;
		}
	}


}
