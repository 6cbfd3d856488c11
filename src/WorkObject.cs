/*
 * Defines a base work unit with an overridable DoWork and a workObjNum field, and a distance
 * subclass that bundles data sets, groupings, a criteria manager, a score, a directory and a
 * DistanceResult as public fields.
 */
namespace Zalbetia 
{
    //WorkObject class.  Used for multithreading.
    public class WorkObject
    {
        public int workObjNum;

        public WorkObject()
        {
        }

        public virtual void DoWork()
        {
        }
    }

    public class WorkObjectDistance : WorkObject
    {
        public int c;
        public int loopNum;
        /// <summary>
        /// No constructor sets these fields, so they stay null until a caller assigns them.
        /// </summary>
        public CriteriaManager cm = null;
        public DataSet ds = null;
        public DataGrouping dg = null;
        public DataSet tds = null;
        public DataGrouping tdg = null;
        public Score scr = null;
        public string dir;
        public int distRunType;
        public DistanceResult results;

        public WorkObjectDistance()
        {
        }

        public override void DoWork()
        {
        }
    }
}
