/*
 * Tests the expression language in three uses: a CriteriaSet pass rule, where each criterion name
 * stands for that criterion's boolean result next to numPass; a Score row filter, which keeps the
 * rows whose column values satisfy a boolean expression; and a FilteredScore function, whose
 * arithmetic result goes into a userValue column. The helpers build a fresh criteria set or table
 * for each case. Passes evaluates only the values it is given.
 */
using System;
using Xunit;

namespace Zalbetia.Tests
{
	public class ExpressionTests
	{
		/// <summary>
		/// Passes returns 1 when the pass rule holds and -1 when it fails, as the asserts show.
		/// </summary>
		private static CriteriaSet RankSet()
		{
			CriteriaSet cs = new CriteriaSet();
			cs.Pass = "(rank) && (numPass >= 1)";
			cs.AddCriteria("rank", "<=", 7, true);
			cs.AddCriteria("prob_t", "<", 0.05);
			return cs;
		}

		private static int Passes(CriteriaSet cs, double rank, double probT)
		{
			// The same set is reused across asserts, so it is cleared first to stop values from an
			// earlier call from reaching this evaluation.
			cs.ClearVariables();
			cs.SetColumnValue("rank", rank);
			cs.SetColumnValue("prob_t", probT);
			return cs.Passes();
		}

		[Fact]
		public void CriteriaResultsAreBoundAsBooleansInThePassRule()
		{
			CriteriaSet cs = RankSet();
			Assert.Equal(1, Passes(cs, 3, 0.01));
			Assert.Equal(-1, Passes(cs, 9, 0.01));
			Assert.Equal(-1, Passes(cs, 3, 0.5));
			// NaN compares false, so the criterion fails.
			Assert.Equal(-1, Passes(cs, 3, double.NaN));
		}

		[Fact]
		public void UnboundVariableOrBadSyntaxThrows()
		{
			CriteriaSet cs = RankSet();
			// "other" names no criterion and so has no value; a dangling operator and an unclosed
			// parenthesis follow, and each of the three must throw rather than return -1.
			cs.Pass = "numPass >= 1 && other";
			Assert.ThrowsAny<Exception>(() => Passes(cs, 3, 0.01));
			cs.Pass = "numPass >=";
			Assert.ThrowsAny<Exception>(() => Passes(cs, 3, 0.01));
			cs.Pass = "(numPass >= 1";
			Assert.ThrowsAny<Exception>(() => Passes(cs, 3, 0.01));
		}

		private static Score Table()
		{
			Score s = new Score();
			s.AddColumn("a");
			s.AddColumn("b");
			s.AddColumn("c");
			// Columns a, b and c; the NaN in the last row compares false with ==, and true with
			// !=.
			double[][] rows = {
				new double[] { 0.5, 0.5, 0 },
				new double[] { 0, 0.01, 0 },
				new double[] { 0, 0.01, 1 },
				new double[] { 0, 1E-05, double.NaN } };
			for (int r = 0; r < rows.Length; r++)
			{
				// Row ids run from 1 to 4 and are what GetRowId returns, while row indexes are
				// zero-based.
				s.AddRow(r + 1);
				for (int c = 0; c < 3; c++)
					s.SetDataPoint(r, c, rows[r][c]);
			}
			return s;
		}

		[Fact]
		public void FilterKeepsRowsByPrecedenceOfAndOverOr()
		{
			Score s = Table();
			// && binds tighter: row 1 passes on a, row 3 on b and c, and rows 2 and 4 fail on c;
			// with || binding first, row 1 would drop and only row 3 would remain.
			s.Filter("a>0.01||b<0.05&&c==1");
			Assert.Equal(2, s.NumRows);
			Assert.Equal(1, s.GetRowId(0));
			Assert.Equal(3, s.GetRowId(1));

			s = Table();
			// Row 3 has c 1 and row 4 has NaN != 0, which is true, so both fail the negated test;
			// rows 1 and 2 have c 0 and b of at least 1E-05.
			s.Filter("!(c != 0) && b >= 1E-05");
			Assert.Equal(2, s.NumRows);
			Assert.Equal(1, s.GetRowId(0));
			Assert.Equal(2, s.GetRowId(1));
		}

		[Fact]
		public void FilterNamingAnUnknownColumnThrows()
		{
			Assert.ThrowsAny<Exception>(() => Table().Filter("d > 1"));
		}

		[Fact]
		public void FunctionEvaluatesArithmeticWithPrecedence()
		{
			FilteredScore fs = new FilteredScore();
			fs.AddColumn("numPass");
			fs.AddColumn("info");
			fs.AddColumn("tvalue_std");
			fs.AddRow(1);
			fs.SetDataPoint(0, 0, 2);
			fs.SetDataPoint(0, 1, 0.25);
			fs.SetDataPoint(0, 2, 1.5);
			// Traced: 2/3 * 0.75 * (1.5 + 2) - 1 - 2 = -1.25, which checks the unary minus, the
			// grouping and the left-to-right subtraction.
			fs.EvalFunction("( numPass / 3 ) * ( 1 - info ) * ( tvalue_std + -2 * -1 ) - 1 - 1 / 0.5");
			Assert.Equal(2.0 / 3 * 0.75 * 3.5 - 3, fs.GetDataPoint(0, fs.GetColIndexFromName("userValue")), 12);
		}
	}
}
