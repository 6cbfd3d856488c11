/*
 * Orders ListViewItem objects by the sub-item text in column cIndex. If both texts parse as
 * doubles they compare numerically, a parsable text sorts before an unparsable one, and two
 * unparsable texts compare as strings. reverse() negates every nonzero result, and calling it
 * twice restores the first order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Zalbetia {


public class ListComparer : IComparer {
	private int cIndex;

	public int CIndex {
		get {
			return cIndex;
		}
		set {
			cIndex = value;
		}
	}
	
	private bool reversed;

	public ListComparer(int myIndex) {
		cIndex = myIndex; reversed = false; 
	}

	public void reverse() {
		reversed = !reversed;
	}

	// Implements IComparer.Compare
	public int Compare(object x, object y) {
		// Items without the column compare as equal to anything, on either side.
		if (((ListViewItem) x).SubItems.Count <= cIndex || ((ListViewItem) x).SubItems[cIndex] == null
			|| ((ListViewItem) y).SubItems.Count <= cIndex || ((ListViewItem) y).SubItems[cIndex] == null) {
			return 0;
		}
		string s1 = ((ListViewItem) x).SubItems[cIndex].Text;		
		string s2 = ((ListViewItem) y).SubItems[cIndex].Text;
		int retVal = 0;
		double d1 = 0;
		double d2 = 0;
		bool b1 = false;
		bool b2 = false;
		try {
			d1 = Double.Parse(s1);
			b1 = true;
		} catch {
			b1 = false;
		}
		try {
			d2 = Double.Parse(s2);
			b2 = true;
		} catch {
			b2 = false;
		}
		if (b1) {
			if (b2) {
				// With both texts numeric, "10" sorts after "2", unlike a plain string comparison.
				retVal = d1.CompareTo(d2);
			}
		}
		if (!b1) {
			if (b2) {
				retVal = 1;
			}
		}
		if (b1 && !b2) {
			retVal = -1;
		}
		if (!b1 && !b2) {
			retVal = s1.CompareTo(s2);
		}
		if (reversed) {
			return -retVal;
		}
		return retVal;
	}
}

}
