using System;
using System.Collections;

namespace Zalbetia
{
	/// <summary>
	/// CombinationManager is able to create varying combinations of careful multiplication numbers to be used in creating multtest calculations.
	/// 
	/// For example, if you want to create 16 different combinations out of the numbers 2, 2, 2, 2, then use a CombinationManager.
	/// 
	///  Given N and the user defined base vector, CombinationManager indexes each possible combination.  
	///  Lets say we have two choices, i.e. 0,1 for each spot.  Then we have 4 total spots, so that would be 2^4 = 16 different combinations.
	///  Lets say we want to
	/// get the 10th combination, then we (with the help of a few private methods) calculate 10= 1010 (in base2).  The 1's are in the first spot and third spot,
	/// so combination 10 = 1010.
	/// This is sort of like converting a number from base 10 to some other base.
	/// </summary>
	[Serializable]
	public class CombinationManager
	{


		protected ArrayList baseSet;
		protected ArrayList multipliers; //base multipliers,
		protected int numCombinations;		

		public int NumCombinations
		{
			get
			{
				return numCombinations;
			}
			
		}

		public ArrayList BaseSet
		{
			get
			{
				// Returns a copy, so edits made by the caller do not touch the stored set or the
				// multipliers.
				return new ArrayList(baseSet);
			}
			set
			{
				// Setting the property reruns validation and rebuilds the multipliers and the
				// count.
				initilize(value);	
			}
		}

		public CombinationManager()
		{
			baseSet = new ArrayList();
			multipliers = new ArrayList();
			numCombinations = 0;

		}
		public CombinationManager(ArrayList baseSet)
		{
			initilize(baseSet);
		}


		/// <summary>
		/// Returns the Nth combination
		/// </summary>
		/// <param name="n">the combination that you want to get</param>
		/// <returns>the digits of the Nth combination</returns>
		public ArrayList Combination(int n)
		{
			// The valid range is 0 to NumCombinations-1. A default-constructed manager has 0
			// combinations, so every index throws.
			if(n < 0 || n >= numCombinations)
				throw new  Exception("Combination " + n +" does not exist");
			return fromBase10(n);
		}

		//Sets baseset, and multipliers, and the number of combinations
		/// <summary>
		/// Initializes number of possible combinations from a base set.  For example if u have ArrayList{2,3}
		/// then number of combinations would equal 2*3 = 6
		/// </summary>
		/// <param name="baseSet"></param>
		protected void initilize(ArrayList baseSet)
		{
			//Do checks to make sure there is atleast 1 number in the baseSet and there is nothing less than 1
			if(baseSet.Count < 1)
				throw new  Exception("Base set empty");

			// Each element is unboxed as an int, so a non-int element throws InvalidCastException.
			// A base of 1 is allowed and gives a digit that is always 0.
			foreach(int i in baseSet)
			{
				if(i < 1)
					throw new  Exception("Base value: " + i +" not valid");
			}

			this.baseSet = new ArrayList(baseSet);
			multipliers = new ArrayList();
			//Set up the multiplers used for conversion to base 10s

			int m = 1;
			// Place values are built from the last digit back; for example bases {2,3,4} give
			// multipliers {12,4,1}. Products are unchecked ints and can overflow for large sets.
			for(int i = baseSet.Count -1; i >=0; i--)
			{
				multipliers.Add(m);
				m *= (int)baseSet[i];
			}
			
			multipliers.Reverse();
			numCombinations = getNumCombinations(baseSet);


		}

		/// <summary>
		/// n choose R
		/// </summary>
		/// <param name="total">n</param>
		/// <param name="r"></param>
		/// <returns>Number of ways to choose r numbers between 1 and n</returns>
		protected static double NumChooseR(int total, int r)
		{
			
			
			double numerator = 1;
			double denominator = 1;
			int min = -1;
			// Uses the smaller of r and total-r to cut the number of steps. Computed in double, so
			// the result may be inexact for large inputs.
			if(total - r < r)
				min = total - r;
			else
				min = r;
			for(int  i =0; i < min; i++)
			{
			
				numerator *= (total - i);
				denominator *= (i + 1);
		
			}
			return numerator/denominator;
			
		
		}

		//From a base-10 number, convert to the base set
		/// <summary>
		/// Converts a number in base 10 to a base set
		/// 
		/// example: if you have a base set of 3,3, then N = 7 in base 10 equals 21 in multiBase.
		/// </summary>
		/// <param name="N"> the base 10 number that you want to convert to baseset</param>
		/// <returns> An array list containing the digits of the Nth combination.</returns>
		protected ArrayList fromBase10(int N)
		{
			
		
			int num = 0;
			int rem;
			ArrayList comb = new ArrayList();
	
			//Loop through the base from most significant number to least significant
			num = N;
			// Divides by each place value from most significant to least. For example, with bases
			// {3,3} and N=7: 7/3 gives digit 2 with remainder 1, then 1/1 gives digit 1, so the
			// result is {2,1}.
			for(int i = 0; i < baseSet.Count; i++)
			{
				//Get remainder first
				rem = num % (int)multipliers[i];
				num = num / (int)multipliers[i];
				comb.Add(num);//This is like reconverting to base 2 and putting it in an ArrayList
				num = rem;
			}

		

			return comb;

		}

		//From a multiBase number, convert to base10 using the base set
		/// <summary>
		/// Converts a combination into a base 10 number.  The inverse of fromBase10()
		/// </summary>
		/// <param name="comb"></param>
		/// <returns></returns>
		protected int toBase10(ArrayList comb)
		{
			
			// Rebuilds the multipliers field itself, which gives the same values initilize
			// produced.
			multipliers = new ArrayList();
			int m = 1;
			int num = 0;
	
			//Loop through the base from least significant number to most significant
			for(int i = baseSet.Count -1; i >=0; i--)
			{
				multipliers.Add(m);
				m *= (int)baseSet[i];
			}
			multipliers.Reverse();
		
			for(int i = 0; i < baseSet.Count; i++)
			{
			
				// comb must hold at least baseSet.Count int entries, and each digit must be below
				// its base for the round trip to hold.
				num += (int)multipliers[i]*(int)comb[i];
			}

			return num;

		}

		protected int getNumCombinations(ArrayList baseSet)
		{
			int n = 1;
			for(int i = 0; i < baseSet.Count; i++)
			{
				n*= (int)baseSet[i];
			}
			return n;
		}


	}//end of class

}
