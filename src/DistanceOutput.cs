using System;
using System.Collections;

namespace Zalbetia
{
	/// <summary>
	///  This object is an LOO feature selection output -- <para> Create and fold train and test results </para>
	/// </summary>
	public class DistanceOutput
	{
		/// <summary></summary>
		public ArrayList Columns;
		/// <summary></summary>
		public double Mean1;
		/// <summary></summary>
		public double StdDev2;
		/// <summary></summary>
		public double StdDev1;
		/// <summary></summary>
		public double Mean2;
        /// <summary></summary>
        public int NumFlagged1;
        /// <summary></summary>
		public int NumFlagged2;
		/// <summary></summary>
		public int NumColumns1;
		/// <summary></summary>
		public int NumColumns2;
		/// <summary></summary>
		public int NumMissing1;
		/// <summary></summary>
		public int NumMissing2;
        /// <summary></summary>
        public double PValue;

        /// <summary></summary>
        public class DistanceColumn
		{
			/// <summary></summary>
			public string Descriptor;
			/// <summary></summary>
			public int RealGroup;
			/// <summary></summary>
			public int AssignedGroup;
			/// <summary></summary>
			public string Name;
			/// <summary></summary>
			public double ModDataSum;
			/// <summary></summary>
			public double ModMean1;
			/// <summary></summary>
			public double ModMean2;
			/// <summary></summary>
			public DistanceColumn()
			{
				Descriptor = null;
				RealGroup = 0;
				Name = null;
				// NaN marks a column with no usable data and is what the classification checks
				// for.
				ModDataSum = double.NaN;
				ModMean1 = double.NaN;
				ModMean2 = double.NaN;
			}

            /// <summary>
            /// Copies every field, AssignedGroup included, so the copy keeps its flags.
            /// </summary>
            public DistanceColumn(DistanceColumn cloneMe)
            {
                this.Descriptor = cloneMe.Descriptor;
                this.RealGroup = cloneMe.RealGroup;
                this.AssignedGroup = cloneMe.AssignedGroup;
                this.Name = cloneMe.Name;
                this.ModDataSum = cloneMe.ModDataSum;
                this.ModMean1 = cloneMe.ModMean1;
                this.ModMean2 = cloneMe.ModMean2;
            }

			/// <summary></summary>
			public bool Flag
			{
				// A column is flagged whenever its assigned group differs from its real group, so
				// groups 0 and 3 are always flagged.
				get { return !(RealGroup == AssignedGroup); }
			}

			/// <summary></summary>
			public double Dist1
			{
				get { return Math.Abs(ModDataSum - ModMean1); }
			}

			/// <summary></summary>
			public double Dist2
			{
				get { return Math.Abs(ModDataSum - ModMean2); }
			}
		}

        /// <summary></summary>
        public DistanceOutput()
		{
			Columns = new ArrayList();
			Mean1 = 0;
			Mean2 = 0;
			StdDev1 = 0;
			StdDev2 = 0;
			NumColumns1 = 0;
			NumColumns2 = 0;
			NumFlagged1 = 0;
			NumFlagged2 = 0;
			NumMissing1 = 0;
			NumMissing2 = 0;
            // -1 means no p-value was computed, since a real p-value is never negative.
            PValue = -1;
		}

        /// <summary>
        /// Create a deep copy of DistanceOutput.
        /// </summary>
        /// <param name="cloneMe">DistanceOutput to be cloned.</param>
        public DistanceOutput(DistanceOutput cloneMe)
        {
            this.Columns = new ArrayList();
            foreach (DistanceColumn dC in cloneMe.Columns)
            {
                Columns.Add(new DistanceColumn(dC));
            }

            this.Mean1 = cloneMe.Mean1;
            this.Mean2 = cloneMe.Mean2;
            this.StdDev1 = cloneMe.StdDev1;
            this.StdDev2 = cloneMe.StdDev2;
            this.NumColumns1 = cloneMe.NumColumns1;
            this.NumColumns2 = cloneMe.NumColumns2;
            this.NumFlagged1 = cloneMe.NumFlagged1;
            this.NumFlagged2 = cloneMe.NumFlagged2;
            this.NumMissing1 = cloneMe.NumMissing1;
            this.NumMissing2 = cloneMe.NumMissing2;
            this.PValue = cloneMe.PValue;
        }

		/// <summary></summary>
		public int NumFlagged
		{
			get { return NumFlagged1 + NumFlagged2; }
		}
		/// <summary></summary>
		public int NumColumns
		{
			get { return NumColumns1 + NumColumns2; }
		}
		/// <summary></summary>
		public int NumMissing
		{
			get { return NumMissing1 + NumMissing2; }
		}

        /// <summary></summary>
        public double PercentCorrect
		{
			// With no columns this divides 0 by 0 and gives NaN.
			get { return (double)(Columns.Count - NumFlagged)/ (double)Columns.Count; }
		}
        
		/// <summary>Searches the dataset by the column name
		/// </summary>
		/// <param name="name">column name</param>
		/// <returns>DistanceColumn</returns>
		public DistanceColumn GetByColName(string name)
		{
			foreach(DistanceColumn dc in Columns)
			{
				if(dc.Name.Equals(name))
					return dc;
			}
			// A missing name throws instead of returning null.
			throw new Exception("\n  Column named " + name + " not found in DistanceOutput");
		}
	}
}
