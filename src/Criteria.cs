using System;

namespace Zalbetia
{
	/// <summary>
	///Criteria - class descdribing the attributes that are common to all criterias regardless
	/// of whether or not it is a cutoff or topN.
	/// 
	/// 
	/// This class is able to represent a criteria and all information associated with it.
	/// It is composed of:
	/// 
	/// 
	/// 1. a name.
	/// 
	/// 2. an operator
	///  
	/// 3. a value.
	/// 
	/// 4. whether or not the criteria should be ignored in the numPass column
	/// 
	/// This is for certain tags that are needed for plotting, and community composition functions for the user i.e. base modifications.
	///  </summary>
	public class Criteria
	{
		//Member variables
		protected string name;
		protected string op;		
		protected double val;
		protected bool ignoreNumPass;

		/// <summary>
		/// Uses NaN as the value and empty strings to mean "not set". The constructors skip the
		/// operator check.
		/// </summary>
		public Criteria() : this("", "", double.NaN, false)
		{
		
		}

		public Criteria(Criteria cloneMe)
		{
			name = cloneMe.Name;
			op = cloneMe.Operator;
			val = cloneMe.Value;
			ignoreNumPass = cloneMe.IgnoreNumPass;
			
		}

		public Criteria(string newName, string newOp, double newVal) : this(newName, newOp, newVal, false)
		{
		
			
		}

		public Criteria(string newName, string newOp, double newVal, bool newIgnoreNumPass)
		{
			name = newName;
			op = newOp;
			val = newVal;
			ignoreNumPass = newIgnoreNumPass;

		}

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		public string Operator
		{
			get
			{
				return op;
			}
			set
			{
				// Only the setter validates the operator; values passed to the constructors are
				// stored unchecked.
				if(IsOperator(value) == false)
					throw new Exception("It does not have " + value + " in "+Name);
				op = value;
			}
		}

		public double Value
		{
			get
			{
				return val;
			}
			set
			{
				val = value;
			}
		}

		public bool IgnoreNumPass
		{
			get
			{
				return ignoreNumPass;
			}
			set
			{
				ignoreNumPass = value;
			}
		}
		public static bool IsOperator(string token)
		{
			// Exact, case-sensitive match against the six comparison tokens, with no trimming of
			// spaces.
			if(token  == ">" || token == ">=" || token == "<" || token == "<=" || token == "!=" || token == "==")
				return true;
			return false;
		}
	}
}
