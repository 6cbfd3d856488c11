using System;
using System.Collections;
using MathNet.Numerics;

namespace Zalbetia
{
	/// <summary>
	/// Summary statistics over lists of boxed doubles, and the t and chi-square tails in the
	/// form of R's pt and pchisq. NaN values in a list are skipped.
	/// </summary>
	public static class Rfunctions
	{
		/// <summary>
		/// Sorts boxed doubles in descending order, NaN last.
		/// </summary>
		public class DescNaN : IComparer
		{
			int IComparer.Compare(object o1, object o2)
			{
				double a = (double)o1;
				double b = (double)o2;
				if (double.IsNaN(a) || double.IsNaN(b))
				{
					return double.IsNaN(a).CompareTo(double.IsNaN(b));
				}
				return b.CompareTo(a);
			}
		}

		/// <summary>
		/// The non-NaN values of the list, in ascending order.
		/// </summary>
		private static ArrayList Sorted(ArrayList list)
		{
			ArrayList values = new ArrayList();
			foreach (double d in list)
			{
				if (!double.IsNaN(d))
					values.Add(d);
			}
			values.Sort();
			return values;
		}

		public static double Average(ArrayList list)
		{
			ArrayList values = Sorted(list);
			double sum = 0;
			foreach (double d in values)
				sum += d;
			return values.Count == 0 ? double.NaN : sum / values.Count;
		}

		public static double Max(ArrayList list)
		{
			ArrayList values = Sorted(list);
			return values.Count == 0 ? double.NegativeInfinity : (double)values[values.Count - 1];
		}

		public static double Min(ArrayList list)
		{
			ArrayList values = Sorted(list);
			return values.Count == 0 ? double.PositiveInfinity : (double)values[0];
		}

		public static double Median(ArrayList list)
		{
			ArrayList values = Sorted(list);
			int n = values.Count;
			if (n == 0)
				return double.NaN;
			return ((double)values[(n - 1) / 2] + (double)values[n / 2]) / 2;
		}

		/// <summary>
		/// Sample standard deviation (n - 1).
		/// </summary>
		public static double StDev(ArrayList list)
		{
			ArrayList values = Sorted(list);
			if (values.Count < 2)
				return double.NaN;
			double mean = Average(values);
			double sum = 0;
			foreach (double d in values)
				sum += (d - mean) * (d - mean);
			return Math.Sqrt(sum / (values.Count - 1));
		}

		/// <summary>
		/// Student t distribution function with df degrees of freedom: P(T &lt;= q), or
		/// P(T &gt; q) when lowerTail is false.
		/// </summary>
		public static double pt(double q, double df, bool lowerTail, bool logP)
		{
			if (double.IsNaN(q) || double.IsNaN(df) || df <= 0)
				return double.NaN;
			double upper;
			if (double.IsPositiveInfinity(df))
			{
				upper = 1 - MathNet.Numerics.Distributions.Normal.CDF(0, 1, q);
			}
			else
			{
				// P(T > |q|) = I(df / (df + q^2); df / 2, 1 / 2) / 2, exact in the far tail.
				upper = 0.5 * SpecialFunctions.BetaRegularized(df / 2, 0.5, df / (df + q * q));
				if (q < 0)
					upper = 1 - upper;
			}
			return Tail(upper, lowerTail, logP);
		}

		/// <summary>
		/// Chi-square distribution function with df degrees of freedom: P(X &lt;= q), or
		/// P(X &gt; q) when lowerTail is false.
		/// </summary>
		public static double pchisq(double q, double df, bool lowerTail, bool logP)
		{
			if (double.IsNaN(q) || double.IsNaN(df) || df <= 0)
				return double.NaN;
			double upper;
			if (q <= 0)
				upper = 1;
			else if (double.IsPositiveInfinity(q))
				upper = 0;
			else
				upper = SpecialFunctions.GammaUpperRegularized(df / 2, q / 2);
			return Tail(upper, lowerTail, logP);
		}

		private static double Tail(double upper, bool lowerTail, bool logP)
		{
			double p = lowerTail ? 1 - upper : upper;
			return logP ? Math.Log(p) : p;
		}
	}
}
