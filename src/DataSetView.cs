using System;
using System.Windows.Forms;


namespace Zalbetia
{
	/// <summary>DataSetView 
	/// <para>This class is the GUI wrapper for a DataSet.
	/// 
	/// It consists of a DataSet and an informationSet to be defined. 
	/// Usually it is the data for sample OR probe sets (e.g. a data set ref'd by the informationSet)
	/// but should conceivably be able to be both simultaneously.
	/// 
	/// The class is intended to be a wrapper over the ListView class derived from the ComponentModel, which has properties
	/// of a .NET control (alignment, font, etc).
	/// <para></para><para></para>
	/// </summary>
	public class DataSetView : ListView 
	{
		DataSet data;
		InformationSet infoSet;

		/// <summary>
		/// -1 means no column is sorted. columnClicked compares against it to detect a repeat click
		/// on the same header.
		/// </summary>
		private int lastColumnClicked;
		
		/// <summary>
		/// Constructor with no initial DataSet or InformationSet
		/// </summary>
		public DataSetView() : this(null, null) { }

		/// <summary>
		/// Constructor with initial DataSet
		/// </summary>
		/// <param name="theData">DataSet to initialize to</param>
		public DataSetView(DataSet theData) : this(theData, null) {}

		/// <summary>
		/// Constructor with initial DataSet and provided InformationSet
		/// </summary>
		/// <param name="theData">DataSet to initialize to</param>
		/// <param name="theInfo">InformationSet to initialize to</param>
		public DataSetView(DataSet theData, InformationSet theInfo)
		{
			// initialize view properties
			this.FullRowSelect = true;
			this.View = View.Details;

			lastColumnClicked = -1;

			// Sorting is wired once here, so SetData only needs to reset the sorter state and
			// never re-subscribes.
			this.ColumnClick += new ColumnClickEventHandler(columnClicked);

			if(theData != null)
			{
				this.SetData(theData);
			
				if(theInfo !=null)
				{
					this.SetInfo(theInfo);
				}
			}
		}

		/// <summary>
		/// Sets new InformationSet to this DataSetView
		/// </summary>
		/// <param name="theInfo">InformationSet</param>
		public void SetInfo(InformationSet theInfo)
		{
			// An info set only labels rows of existing data, so calling this before SetData
			// throws.
			if(this.data == null)
			{
				throw new Exception("\n  Error in DataSet View: No Data associated with info set");
			}
			if(theInfo != null)
			{
				// NOTE: BeginUpdate added so that multiple layout events are not issued
				// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpref/html/frlrfSystemWindowsFormsListViewClassBeginUpdateTopic.asp

				this.BeginUpdate();

				// Rows and headers are rebuilt from scratch, so calling this twice does not
				// duplicate columns.
				this.Columns.Clear();  // fresh start to create multi-columns
				this.Clear();

				ColumnHeader ch = new ColumnHeader();
				ch.Text = "Columns";
				this.Columns.Add(ch); // default that is always there

				
				// This starts at 1 because info-set column 0 is shown under the fixed "Columns"
				// header, so its own values never appear. items holds NumCols entries to match the
				// header count.
				for(int i=1; i<theInfo.NumCols; i++)
				{
					ch = new ColumnHeader();
					ch.Text = theInfo.GetColumnName(i);
					this.Columns.Add(ch);
				}

				for(int i=0; i<data.NumCols; i++)
				{
					string [] items = new string[theInfo.NumCols];
					items[0] = data.GetColumnName(i);

					bool useId = false;
					int idIndex = 0; // if it is used, this will be set appropriately
					// A data column with no matching info row gets blank cells instead of aborting
					// the whole load.
					try
					{
						idIndex = theInfo.GetRowIndexFromId(data.GetColumnName(i));
						useId = true;
					}
					catch
					{
						useId = false;
					}

					for(int j = 1; j<theInfo.NumCols; j++)
					{
						if(useId)
							items[j] = theInfo.GetDataPoint(idIndex, j);
						else
							items[j] = "";
					}
					this.Items.Add(new ListViewItem(items));
				}

				this.EndUpdate();
			}

			this.infoSet = theInfo;
		} // setInfo


		/// <summary>
		/// Sets new DataSet to this DataSetView
		/// </summary>
		/// <param name="theData">DataSet</param>
		public void SetData(DataSet theData)
		{
			
			if(theData != null)
			{
				this.BeginUpdate();
			
				this.data = theData;
				// A null DataSet leaves the view and its current data unchanged.
				this.Items.Clear();

				// reset the sort columns
				this.lastColumnClicked = -1;
				// The old comparer may point at a column that no longer exists, so it is dropped
				// together with lastColumnClicked. The next click then builds a fresh comparer.
				this.ListViewItemSorter = null;

				this.Columns.Clear();  // fresh start to create multi-columns
				ColumnHeader ch = new ColumnHeader();
				ch.Text = "Columns";
				this.Columns.Add(ch); // default that is always there

				for(int i=0; i<data.NumCols; i++)
				{
					this.Items.Add(new ListViewItem(data.GetColumnName(i)));
				}

				// NOTE: BeginUpdate added so that multiple layout events are not issued
				// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpref/html/frlrfSystemWindowsFormsListViewClassBeginUpdateTopic.asp
				this.EndUpdate();
			}
		}

		/// <summary>
		/// Return a new DataSet that is grouped according to pat_id (patient number), explosion
		/// averages compress the number of columns
		/// </summary>
		/// <returns>DataSet grouped by pat_id of that associated with this dataSetView</returns>
		public DataSet GroupByPatient()
		{
			// grouping
			int patIndex = 0;
			// If the info set or its "pat_id" column is missing, the view's own DataSet is
			// returned, not a copy. A caller changing the result then changes the view's data.
			try
			{
				patIndex = this.infoSet.GetColIndexFromName("pat_id");
			}
			catch
			{
				// don't group anything, can't because column doesn't exist
				return this.data;
			}

			// make deep copy
			DataSet retVal = this.data.Copy();

			// create the grouping
			DataGrouping gp = new DataGrouping();
			// Each info row id, as a string, names a data column, and that column is grouped under
			// its pat_id value.
			foreach(int i in this.infoSet.GetRowIds())
			{
				gp.Add((i.ToString()), this.infoSet.GetDataPoint(this.infoSet.GetRowIndexFromId(i), patIndex));
			}

			// average the columns according to grouping
			retVal.Average(gp);

			// return the new Dataset
			return retVal;
		}

		/// <summary>
		/// This takes one patient grouping and one patient to spot mapping and combines them 
		/// to so that when the data set is grouped by patients, they can easily 
		/// be matched with their (averaged) spot information<para></para>
		/// NOTE: the only thing not supported is checking to see if everything is attached.
		/// It is possible to have a spot set that does not cover all patient sets.
		/// </summary>
		/// <param name="patientInfo">InformationSet on patient information</param>
		/// <param name="spotInfo">not used</param>
		/// <param name="spotPatientMappings">mapping from spots to patients</param>
		/// <returns></returns>
		public static InformationSet CompressInfoSets(InformationSet patientInfo, 
			InformationSet spotInfo, InformationSet spotPatientMappings)
		{
			// spotInfo is ignored, so the result depends only on patientInfo and the mapping.
			return CompressInfoSets(patientInfo, spotPatientMappings);
		}

		/// <summary>
		/// does not support spot info, but theoretically possible
		/// </summary>
		/// <param name="patientInfo"></param>
		/// <param name="columnMapping"></param>
		/// <returns></returns>
		public static InformationSet CompressInfoSets(InformationSet patientInfo, 
			InformationSet columnMapping)
		{
			// obs_id and pat_id are added first, so they always sit at indices 0 and 1 ahead of
			// the patient columns.
			InformationSet retVal = new InformationSet();
			retVal.AddColumn("obs_id");
			retVal.AddColumn("pat_id");
			for(int i=0; i<patientInfo.NumCols; i++)
			{
				if(!patientInfo.GetColumnName(i).Equals("pat_id"))
				{
					retVal.AddColumn(patientInfo.GetColumnName(i));
				}
			}

			int pinfoRowIndex;
			foreach(int id in columnMapping.GetRowIds())
			{
				// Cells are read and written at the rows that hold the id, not at the id itself.
				int row = retVal.AddRow(id);
				int mapRow = columnMapping.GetRowIndexFromId(id);
				retVal.SetDataPoint(row, retVal.GetColIndexFromName("pat_id"), columnMapping.GetDataPoint(mapRow, columnMapping.GetColIndexFromName("pat_id")));
				retVal.SetDataPoint(row, retVal.GetColIndexFromName("obs_id"), columnMapping.GetDataPoint(mapRow, 0));

				// The mapping's pat_id must exist as a row id in patientInfo, otherwise the lookup
				// fails for this row.
				pinfoRowIndex = patientInfo.GetRowIndexFromId(retVal.GetDataPoint(row, retVal.GetColIndexFromName("pat_id")));
				for(int i=0; i<patientInfo.NumCols; i++)
				{
					retVal.SetDataPoint(row, retVal.GetColIndexFromName(patientInfo.GetColumnName(i)), patientInfo.GetDataPoint(pinfoRowIndex, i));
				}
			}

			return retVal;
		}

		private void columnClicked(object sender, ColumnClickEventArgs e) 
		{
			// is this a repeat click?
			if(e.Column.Equals(this.lastColumnClicked))
			{
				// turn it backwards
				((ListComparer)this.ListViewItemSorter).reverse();
			}
			else
			{
				this.lastColumnClicked = e.Column;
				this.ListViewItemSorter = new ListComparer(e.Column);
			}
			this.Sort();
		}
	} // end class

} // end namespace
