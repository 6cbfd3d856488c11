/*
 * A serializable project model: a working directory and a list of DataSetInfo entries, each
 * holding paths, data sets and lists for one data set. The ProjectData copy constructor builds a
 * new list of new DataSetInfo objects. DataSetInfo's own copy constructor assigns references, so
 * data sets and lists stay shared with the source. Data and LogPath fall back from raw values to
 * logged values.
 */
namespace Zalbetia
{
	using System;
	using System.Collections;

	[Serializable] public class ProjectData
	{
		protected string workingDir;
    
		/// <summary>
		/// The copy constructor casts each entry to DataSetInfo, so any other type here makes
		/// copying throw.
		/// </summary>
		public ArrayList DataSetInfos = new ArrayList();

		public ProjectData()
		{
		}

		public ProjectData(ProjectData cloneMe) 
		{
			workingDir = cloneMe.workingDir;
			foreach (ProjectData.DataSetInfo childInfo in cloneMe.DataSetInfos)
			{
				DataSetInfos.Add(new ProjectData.DataSetInfo(childInfo));
			} 
		}
    
		public string WorkingDir 
		{
			get
			{
				return workingDir;
			}
			set
			{
				workingDir = value;
			}
		}


        [Serializable] public class DataSetInfo
		{
			protected string dataPath;
        
			protected string logPath;
			protected DataSet data;
			protected DataSet loggedData;
			protected DataSet dataRows;
			protected InformationSet mainset;
			protected ArrayList sumPcts = new ArrayList();
		
			protected ArrayList infoSetPath = new ArrayList();
			protected ArrayList infoSets = new ArrayList();
			protected ArrayList scores = new ArrayList();
			protected ArrayList dataGroupings = new ArrayList();

			protected string activeDescriptor = "none";
			protected ArrayList criteriaManagers = new ArrayList();
        
			public DataSetInfo()
			{
			}    

			/// <summary>
			/// The copy leaves MainSet null and starts with new empty SumPcts, Scores and
			/// CriteriaManagers; the lists and data sets it does take are shared with cloneMe, so
			/// changes to one show in the other.
			/// </summary>
			public DataSetInfo(DataSetInfo cloneMe) 
			{
				dataPath = cloneMe.DataPath;
				InfoSetPath = cloneMe.InfoSetPath;
				// The field, not the getter, which falls back to loggedData.
				data = cloneMe.data;
				InfoSets = cloneMe.InfoSets;
				DataGroupings = cloneMe.DataGroupings;
				activeDescriptor = cloneMe.ActiveDescriptor;
				loggedData = cloneMe.LoggedData;
				// Reading through the getter means a source with only dataPath gives the copy an
				// explicit logPath equal to that path, and later DataPath changes on the copy no
				// longer move LogPath.
				logPath = cloneMe.LogPath;
				dataRows = cloneMe.DataRows;
			}

			public string DataPath
			{
				get  { return dataPath;}
				set { dataPath = value; }
			}

			public ArrayList SumPcts
			{
				get  { return sumPcts;}
				set { sumPcts = value; }
			}

			public DataSet LoggedData
			{
				get  { return loggedData;}
				set { loggedData = value; }
			}

			public DataSet DataRows
			{
				get  { return dataRows;}
				set { dataRows = value; }
			}

			/// <summary>
			/// Falls back to dataPath while logPath is null; setting LogPath to null brings the
			/// fallback back.
			/// </summary>
			public string LogPath
			{
				get 
				{
					if (logPath != null) 
					{
						return logPath;
					} 
					else 
					{
						return dataPath;
					}
				}
				set { logPath = value; }
			}

			public InformationSet MainSet
			{
				get 
				{
					return mainset;
				}
				set 
				{
					mainset = value;
				}
			}

			public ArrayList InfoSetPath  
			{
				get 
				{
					return infoSetPath;
				}
				set  
				{
					infoSetPath = value; 
				}
			}

			/// <summary>
			/// Returns loggedData when no raw data is set, so Data can be non-null while HasRaw is
			/// false.
			/// </summary>
			public DataSet Data 
			{
				get 
				{ 
					if (data != null) 
					{
						return data;
					} 
					else 
					{
						return loggedData;
					}
				}
				set 
				{
					data = value; 
				}
			}

			public ArrayList InfoSets 
			{
				get  
				{
					return infoSets;
				}
				set 
				{
					infoSets = value; 
				}
			}

			public bool HasLog 
			{
				get 
				{
					return (loggedData != null);
				}
			}

			public bool HasRaw 
			{
				get 
				{
					return (data != null);
				}
			}

			public ArrayList DataGroupings 
			{
				get  
				{
					return dataGroupings;
				}
				set 
				{
					dataGroupings = value; 
				}
			}

			public ArrayList Scores 
			{
				get {
					return scores;
				}
				set {
					scores = value;
				}
			}

			public string ActiveDescriptor  
			{
				get {
					return activeDescriptor;
				}
				set {
					activeDescriptor = value;
				}
			}

			public ArrayList CriteriaManagers  
			{
				get  
				{
					return criteriaManagers;
				}
				set 
				{
					criteriaManagers = value; 
				}
			}
		}
	}
}
