using System;
using System.Collections;
using System.IO;

namespace Zalbetia
{
	/// <summary>
	/// Node of a cluster tree.
	/// </summary>
	[Serializable]
	public class ClusterNode
	{
		#region Fields
		/// <summary>
		/// Binary tree node. A node is a leaf exactly when both children are null.
		/// </summary>
		private ClusterNode left = null;
		private ClusterNode right = null;
		private float weight = 0.0F;
		private object tag = null;
		private string name = "NODE";
		private string dataName = "";
		private int depth = 0;

		/// <summary>
		/// -1 marks a position not yet set. setCoordPts averages children only when both are past
		/// this value.
		/// </summary>
		private float coordPt = -1.0F;
		
		/// <summary>
		/// Set only on the root returned by Load, to the largest leaf rank.
		/// </summary>
		public float MaximumCoordPt = 0.0F;
		
		public NodeType Type = NodeType.Node;

		
		#endregion
		
		public bool IsTerm {get{return (left == null && right == null);}}
		public string DataName {get{return dataName;} set{dataName = value;}}
		public string Name {get{return name;} set{name = value;}}
		public int Depth {get{return depth;} set{depth = value;}}
		public float CoordPt {get{return coordPt;} set{coordPt = value;}}
		public object Tag {get{return tag;} set{tag = value;}}
		
		public ClusterNode Left {get{return left;} set{left = value;}}
		public ClusterNode Right {get{return right;} set{right = value;}}
		
		public float Weight {get{return weight;} set{weight = value;}}

		#region Constructors
		public ClusterNode() {}
		#endregion
		
		public int CompareTo(ClusterNode comparator)
		{
			// Orders by CoordPt. A null comparator counts as smaller, so this node compares
			// greater.
			if (comparator == null || this.CoordPt > comparator.CoordPt)
				return 1;
			else if (comparator.CoordPt == this.CoordPt)
				return 0;
			else
				return -1;
			/* -1 means first is less than second
			 * 0 means that they are the same
			 * 1 means second is greater than first*/
		}
		
		/// <summary>
		/// recursively checks contents of clusternode and all child nodes
		/// searching for the specified string in this nodes name
		/// 
		/// returns the node if containing searchstring in its name else returns null
		/// </summary>
		public ClusterNode Contains(string toFind)
		{
			// Depth-first search for an exact name match, left subtree before right. Returns the
			// first node found.
			if (this.name.Equals(toFind))
				return this;
			else
			{
				if (IsTerm)
					return null;
				else
				{
					ClusterNode cL = null;
					if (left != null)
						cL = left.Contains(toFind);
					if (cL == null && right != null)
						return right.Contains(toFind);
					else
						return cL;
				}
			}
		}
		
		
		/// <summary>
		/// Load the tree from the file fileName.
		/// </summary>
		public static ClusterNode Load(string fileName, ClusterSummary Esum)
		{
			// Closed in the finally below, on failure as well.
			FileStream file = null;
			try
			{
				// Each line reads "node, left, right, weight". A child name not yet seen gets a
				// new node. The node on the last line is returned as the root, so the root must
				// come last. The extension check is case sensitive: only ".gtr" selects row ranks,
				// and every other file is read against column ranks.
				char delimiter = '\t';
				FileInfo f = new FileInfo(fileName);
				bool isGtr;
				if (f.Extension.Equals(".gtr")) 
				{
					isGtr = true;
				} 
				else
				{
					isGtr = false;
				}
				StreamReader sR;

				// open file for reading
				try
				{
					file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
					sR = new StreamReader(file);
				} 
				catch (Exception e)
				{
					throw new Exception(e.Message + "\n  Unable to open a stream to the file `" + fileName + "' for reading!" );
				}

				// initialize variables
				Hashtable nodeH = new Hashtable();
				ClusterNode n = null;
				float max = 0.0F;
				string line;
				////////////////////////////////////////////
				// foreach line in file
				while ((line = sR.ReadLine()) != null)
					{
						//read three nodes and weight
						string[] words = line.Split(delimiter);
						
						
						string nodeName = "";
						string leftName = "";
						string rightName = "";
						
						ClusterNode leftNode = null;
						ClusterNode rightNode = null;
						
						float weight;
						
						try
						{
							nodeName = words[0];
							leftName = words[1];
							rightName = words[2];
							weight = float.Parse(words[3]);
						}
						catch (Exception e)
						{
							throw new Exception(e.Message + "\n  Data format of the file `" + fileName + "' is not correct! Not proper format");
						}
						
						// if this clusternodes name is already
						if (nodeH.Contains(nodeName))
						{
							// A name already used as a child is in the table, so a node must be
							// defined before any line that names it as a child. Otherwise this
							// check rejects it.
							throw new Exception("Data format in file " + fileName + " incorrect! Duplicate node definitions");
						}
						//==========================
						// start construction child nodes
						n = new ClusterNode();
						n.Name = nodeName;
						n.Weight = weight;
					
						if (nodeH.Contains(leftName))
							leftNode = (ClusterNode) nodeH[leftName];
						else
						{
							leftNode = new ClusterNode();
							leftNode.Name = leftName;
							nodeH.Add(leftName, leftNode);
						}
						
						
						if (nodeH.Contains(rightName))
							rightNode = (ClusterNode) nodeH[rightName];
						else
						{
							rightNode = new ClusterNode();
							rightNode.Name = rightName;
							nodeH.Add(rightName, rightNode);
						}
							
						n.Left = leftNode;
						n.Right = rightNode;
						
						// Start work on left node
						//if left node is not node paths is filename
						if (!leftNode.Name.StartsWith("NODE"))
						{
							// if this is a gtr file rename row
							if (isGtr)
							{
								// Names not starting with "NODE" are leaves, found in the summary
								// by name. An unknown name gives a null lookup, the cast to int
								// throws, and the load fails.
								int rank = (int) Esum.RankByRow[leftNode.Name];
								string p = Esum.GetGeneNameByRank(leftNode.Name, rank);
								
								leftNode.CoordPt = rank;
								leftNode.DataName = p;
								
								try {
									// Tag takes the integer before the first "-" of the data name,
									// so "123-abc" gives 123. A name with no "-" or a non-numeric
									// prefix gives 0.
									leftNode.Tag = int.Parse(p.Substring(0,p.IndexOf("-")));
								} catch {
									leftNode.Tag = 0; }
							} 
							// if this is a atr file rename column
							else
							{
								int rank = (int) Esum.RankByColumn[leftNode.Name];
								string p = Esum.GetArryNameByRank(leftNode.Name, rank);
								
								leftNode.CoordPt = rank;
								leftNode.DataName = p;
								
								
								try {
									leftNode.Tag = int.Parse(p.Substring(0,p.IndexOf("-")));
								} catch {
									leftNode.Tag = 0; }
							}
							
							// if cordpt is greater then the max then
							// the max is set to left nodes coordpt
							if (leftNode.CoordPt > max)
								max = leftNode.CoordPt;
							
						}
							
						// if right node is not node then paths set is name
						if (!rightNode.Name.StartsWith("NODE"))
						{
							// if this is a gtr file rename row
							if (isGtr)
							{
								int rank = (int) Esum.RankByRow[rightNode.Name];
								string p = Esum.GetGeneNameByRank(rightNode.Name, rank);
								
								rightNode.CoordPt = rank;
								rightNode.DataName = p;
								
								
								try {
									rightNode.Tag = int.Parse(p.Substring(0,p.IndexOf("-")));
								} catch {
									rightNode.Tag = 0; }
							} 
							// if this is a atr file rename column
							else
							{
								int rank = (int) Esum.RankByColumn[rightNode.Name];
								string p = Esum.GetArryNameByRank(rightNode.Name, rank);
								
								rightNode.CoordPt = rank;
								rightNode.DataName = p;
								
								
								try {
									rightNode.Tag = int.Parse(p.Substring(0,p.IndexOf("-")));
								} catch {
									rightNode.Tag = 0; }
							}
							
							// if cordpt is greater then the max then
							// the max is set to right nodes coordpt
							if (rightNode.CoordPt > max)
								max = rightNode.CoordPt;
						}
						//add this node to hashtable
						nodeH.Add(nodeName, n);
					}
				
				//end foreach line in file
				////////////////////////////////////////////
				
				// close the file
				sR.Close();
				file.Close();
				
				// if n is not initialized yet initialize it
				if (n == null)
					n = new ClusterNode();
				
				// An empty file yields a single bare node whose CoordPt stays -1.
				n.MaximumCoordPt = max;
				n.setCoordPts();
				n.setDepths(0);

				return n;	
			}		
			catch (Exception e)
			{
				throw new Exception(e.Message + "\n  Failed to create a clustering from the file `" + fileName + "'!");			
			}
			finally
			{
				if (file != null)
				{
					file.Close();
				}
			}
		}

		/// <summary>
		/// Returns whichever node is further left on this node
		/// ie this.left, its left, etc or this.right, its left, 
		/// etc should be a tie here since they should be the same
		/// for everything except the terminal nodes
		/// </summary>
		public ClusterNode leftMost()
		{
			// Requires both children or none. Compare3 with true keeps the node with the greatest
			// CoordPt among this node and the two subtree results.
			if (IsTerm)
				return this;
			else
				return ClusterNode.Compare3(this,this.Left.leftMost(), this.Right.leftMost(),true);
		}
		/// <summary>
		/// depending on boolean given return ether the most
		/// left(true) or most right(false) from the
		/// three given nodes
		/// </summary>
		public static ClusterNode Compare3(ClusterNode first, ClusterNode second, ClusterNode third, bool isLess)
		{
			// With isLess true this returns the node with the greatest CoordPt, and with false the
			// smallest. Ties keep the earlier argument.
			ClusterNode returnNode = first;
			if (isLess)
			{
				if (returnNode.CompareTo(second) < 0)
					returnNode = second;
				if (returnNode.CompareTo(third) < 0)
					returnNode = third;
			}
			else
			{
				if (returnNode.CompareTo(second) > 0)
					returnNode = second;
				if (returnNode.CompareTo(third) > 0)
					returnNode = third;
			}
			return returnNode;
		}//end compare3
		
		/// <summary>
		/// Returns whichever node is further right on this node
		/// ie this.left, its right, etc or this.right, its right, 
		/// etc should be a tie here since they should be the same
		/// for everything except the terminal nodes
		/// </summary>
		public ClusterNode rightMost()
		{
			// Mirror of leftMost: keeps the node with the smallest CoordPt.
			if (IsTerm)
				return this;
			else
				return ClusterNode.Compare3(this, this.Left.rightMost(), this.Right.rightMost(),false);
		}
		
		/// <summary>
		/// Returns the depth of a node.
		/// ie how deep to drill down for no node to be null
		/// </summary>
		public int GetDepth()
		{
			// Counts levels from this node down: a leaf is 1, and a node with two leaf children is
			// 2. A missing child counts as 0.
			if (this.IsTerm)
			{
				return 1;
			}
			
			int leftN;
			int rightN;
			if (Left == null)
				leftN = 0;
			else
				leftN = Left.GetDepth();
			
			if (Right == null)
				rightN = 0;
			else
				rightN = Right.GetDepth();
			
			if (leftN > rightN)
				return leftN + 1;
			return rightN + 1;
		}//end getDepth
		
		/// <summary>
		/// Recursively sets all nodes depths and
		/// their childnodes.
		/// 
		/// should be initialized by passing 0
		/// </summary>
		public void setDepths(int previousDepth)
		{
			//increment depth from parent
			this.Depth = previousDepth + 1;
			//do right and left but passing depth,
			// should be passed recursively down
			if (Right != null)
				Right.setDepths(this.Depth);
			
			// Depth counts from the top, the reverse of GetDepth. Passing 0 gives the root 1 and
			// its children 2.
			if (Left != null)
				Left.setDepths(this.Depth);
		}//end setDepth
		
		/// <summary>
		/// Recusively sets the coordinates for all nodes in
		/// the tree.
		/// 
		/// To be used after load()
		/// </summary>
		public void setCoordPts()
		{
			// Post-order: children are placed first, then an internal node sits at the midpoint of
			// its children. Leaves at ranks 2 and 5 put their parent at 3.5. If either child is
			// still -1, the node keeps -1, and so do its ancestors.
			if (IsTerm)
			{
				return;
			}
			else
			{
				//set the cord pts for child nodes first
				// since this depends on them
				if (Left != null)
					Left.setCoordPts();
				if (Right != null)
					Right.setCoordPts();
				
				// check to make sure that children have 
				// previously been initialized
				if (Left != null && Left.CoordPt != -1 && Right != null && Right.CoordPt != -1)
					this.CoordPt = (this.Left.CoordPt + this.Right.CoordPt)/2;
				
			}
		}//end setCoordPts
		public enum NodeType {Node, Gene, Array};

	}
}
