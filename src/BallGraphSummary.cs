/*
 * Holds an ordered list of BallGraphLine records, each being two labelled groups with a mean and a
 * standard deviation. Lines are appended by either AddLine overload and read back by position.
 */
using System.Collections;


namespace Zalbetia
{    
	public class BallGraphSummary
	{
        public ArrayList lines;
        
        public BallGraphSummary()
		{
            lines = new ArrayList();
        }   

        public class BallGraphLine
        {
            public double mean1 = 0;
            public double mean2 = 0;

            public double stddev1 = 0;
            public double stddev2 = 0;

            public string label1 = "";
            public string label2 = "";

            public BallGraphLine() { }
        }

        public void AddLine(BallGraphLine newLine)
        {
            lines.Add(newLine);
        }

        /// <summary>
        /// Copies the arguments into a new BallGraphLine; the argument order is both labels, then
        /// both means, then both deviations.
        /// </summary>
        public void AddLine(string label1, string label2, double mean1, double mean2, double stddev1, double stddev2)
        {
            BallGraphLine newLine = new BallGraphLine();

            newLine.label1 = label1;
            newLine.label2 = label2;
            newLine.mean1 = mean1;
            newLine.mean2 = mean2;
            newLine.stddev1 = stddev1;
            newLine.stddev2 = stddev2;

            lines.Add(newLine);
        }

        public BallGraphLine GetLine(int lineNum)
        {
            // lineNum is a zero-based position in insertion order; an index outside the list
            // throws ArgumentOutOfRangeException.
            return (BallGraphLine)(lines[lineNum]);
        }
        
    }
}
