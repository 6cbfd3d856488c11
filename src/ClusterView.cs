/*
 * Draws a binary cluster tree of ClusterNode objects as a dendrogram on a Windows Forms control.
 * Depth runs left to right with leaves stacked down the side, or, when IsColumns is set, leaves
 * run along the bottom and depth runs down. Setting RootNode collects the leaves in left-to-right
 * order and reads the tree's depth and largest coordinate. recalculateDimensions turns those into
 * per-step pixel sizes and a plot extent, and runs again when the size, tree or label settings
 * change. OnPaint draws the tree recursively and, when colors or labels are on, paints a one-step
 * strip past the plot extent for each leaf; DrawGraphicsOnly reuses that painting for another
 * Graphics target at an offset.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
namespace Zalbetia
{
    /// <summary>
    /// Summary description for ClusterView.
    /// </summary>
    public class ClusterView : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Number of depth steps added to maxDepth when colors or labels are shown, so one step of
        /// the depth axis holds the leaf strip.
        /// </summary>
        public const int DepthForLabels = 1;
        /// <summary>
        /// Required designer variable.
        /// </summary>   
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Depth steps on the depth axis, including the label step when it is on;
        /// recalculateDimensions divides that axis into maxDepth + 1 parts.
        /// </summary>
        private int maxDepth;
        /// <summary>
        /// Largest leaf coordinate in the tree, so the leaf axis is divided into maxYvals + 1
        /// slots.
        /// </summary>
        private float maxYvals;
        /// <summary>
        /// xunit and yunit are pixels per step on each axis; xMax and yMax are where the tree ends
        /// and the leaf strip begins when it is shown, otherwise the full width and height.
        /// </summary>
        private float xunit;
        private float xMax;
        private float yunit;
        private float yMax;
        /// <summary>
        /// -1 means no limit of its own, so MaxDrawingDepth falls back to maxDepth.
        /// </summary>
        private int maxDrawingDepth = -1;
        public int MaxDepth
        {
            get
            {
                return maxDepth;
            }
        }
        public bool IsColumns
        {
            get
            {
                return isColumns;
            }
            set
            {
                isColumns = value;
            }
        }
        /// <summary>
        /// Gets or sets MaxDepth.  Drawing will stop at a specific depth. 
        /// 1 is number for labels
        /// -1 if no labels
        /// </summary>
        public int MaxDrawingDepth
        {
            set
            {
                maxDrawingDepth = value;
                // Repaints at once so the new cut depth shows; the unit sizes do not depend on it,
                // so no recalculation is done.
                this.Refresh();
            }
            get
            {
                // The draw methods draw a node whose Depth + 1 equals this value as one collapsed
                // bracket instead of its subtree.
                if (maxDrawingDepth == -1)
                    return maxDepth;
                else
                    return maxDrawingDepth;
            }
        }


        public void DrawGraphicsOnly(Graphics g, float xOffst, float yOffst, int compWidth, int compHeight)
        {

            // Offsets and dimensions are shared fields read by OnPaint and the draw methods, so
            // they are set before painting and reset afterwards; the control ends at zero offset
            // and its own Width and Height, whatever offsets it had before.
            xOffset = xOffst;
            yOffset = yOffst;
            recalculateDimensions(compWidth, compHeight);
            // The clip rectangle covers the offset plus the requested size, e.g. offset (10, 20)
            // with size 300 by 200 gives 0, 0, 310, 220.
            PaintEventArgs e = new PaintEventArgs(g, new Rectangle(0, 0, (int)xOffst + compWidth, (int)yOffst + compHeight));
            OnPaint(e);
            xOffset = 0;
            yOffset = 0;
            recalculateDimensions(Width, Height);
        }


        /// <summary>
        /// Fill colors for leaf boxes whose Tag is the int 1 or 2.
        /// </summary>
        public static Color gp1Color = Color.FromArgb(214, 176, 65);
        public static Color gp2Color = Color.FromArgb(153, 65, 49);
        /// <summary>
        /// Leaves in left-to-right order, filled by setAllTerminalNodes and read by OnPaint for the
        /// color and label strip.
        /// </summary>
        ArrayList terminalNodes = new ArrayList();
        /// <summary>
        /// Walks left before right so leaves come out in drawing order. It appends without
        /// clearing, so callers clear the list first, as RootNode does; Left and Right of an
        /// internal node are read with no null check.
        /// </summary>
        private void setAllTerminalNodes(ClusterNode currNode)
        {
            if (currNode.IsTerm)
                terminalNodes.Add(currNode);
            else
            {
                if (currNode.Left.IsTerm == false)
                    setAllTerminalNodes(currNode.Left);
                else
                    terminalNodes.Add(currNode.Left);

                if (currNode.Right.IsTerm == false)
                    setAllTerminalNodes(currNode.Right);
                else
                    terminalNodes.Add(currNode.Right);
            }
        }
        public ClusterNode RootNode
        {
            get
            {
                return rootNode;
            }
            set
            {
                rootNode = value;
                // Cleared before collecting, since setAllTerminalNodes only appends and the old
                // tree's leaves would otherwise still be painted.
                terminalNodes.Clear();
                setAllTerminalNodes(rootNode);
                // Depth and largest coordinate are read from the new tree as given; unlike the
                // constructor, this setter does not call setCoordPts or setDepths.
                maxDepth = rootNode.GetDepth();
                maxYvals = rootNode.MaximumCoordPt;
                recalculateDimensions(Width, Height);
            }
        }
        bool showColors = false;
        bool showLabels = false;
        bool isColumns = false;
        public bool ShowColors
        {
            get
            {
                return showColors;
            }
            set
            {
                showColors = value;
                // Turning colors on widens the depth axis by one step for the strip. This setter,
                // like ShowLabels, recalculates sizes but does not repaint.
                if (showColors)
                    maxDepth = rootNode.GetDepth() + DepthForLabels;
                else
                    maxDepth = rootNode.GetDepth();
                recalculateDimensions(Width, Height);

            }
        }
        public bool ShowLabels
        {
            get
            {
                return showLabels;
            }
            set
            {

                showLabels = value;
                // Same sizing as ShowColors: one extra depth step holds the labels.
                if (showLabels)
                    maxDepth = rootNode.GetDepth() + DepthForLabels;
                else
                    maxDepth = rootNode.GetDepth();
                recalculateDimensions(Width, Height);

            }
        }
        /// <summary>
        /// Computes per-step pixel sizes from a given area so DrawGraphicsOnly can size to another
        /// target. Outside columns mode, width / (maxDepth + 1) is integer division before it
        /// becomes float: width 448 and maxDepth 5 give 74, not 74.67. height / (maxYvals + 1) is
        /// float division, e.g. 336 / 7 = 48.
        /// </summary>
        private void recalculateDimensions(int width, int height)
        {
            xMax = width;
            yMax = height;
            if (IsColumns == false)
            {
                xunit = width / (maxDepth + 1);
                yunit = height / (maxYvals + 1);
                if (ShowColors || ShowLabels)
                    xMax = (int)(width - DepthForLabels * xunit);
            }
            else
            {


                // In columns mode the axes swap: leaf slots run across the width, depth steps run
                // down the height, and the strip is kept at the bottom.
                xunit = width / (maxYvals + 1);
                yunit = height / (maxDepth + 1);
                if (ShowColors || ShowLabels)
                    yMax = (int)(height - DepthForLabels * yunit);

            }
        }
        ClusterNode rootNode = new ClusterNode();
        float xOffset = 0;
        float yOffset = 0;
        public ClusterView()
        {

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            this.Resize += new EventHandler(evtResize);
            //Create temporary tree
            this.rootNode = new ClusterNode();
            IsColumns = true;
            // Coordinates and depths are set on the placeholder before its depth and largest
            // coordinate are read below.
            RootNode.setCoordPts();
            RootNode.setDepths(0);

            maxDepth = rootNode.GetDepth();
            maxYvals = rootNode.MaximumCoordPt;
            recalculateDimensions(Width, Height);
        }

        /// <summary>
        /// Resize rescales the units to the new size, then repaints.
        /// </summary>
        public void evtResize(object sender, System.EventArgs e)
        {
            recalculateDimensions(Width, Height);

            Refresh();
        }
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {

            Graphics g = e.Graphics;
            // Clears only the plot area; the leaf strip is covered by the boxes drawn below, which
            // start at xMax or yMax.
            g.FillRectangle(Brushes.White, xOffset, yOffset, xMax, yMax);




            // The tree is drawn first, then the leaf strip on top.
            if (IsColumns)
            {
                drawNodeVertical(g, rootNode);
                if (ShowColors || ShowLabels)
                {
                    Font fontLabel = new Font("Arial", 9);
                    foreach (ClusterNode node in terminalNodes)
                    {
                        Color colorBox = Color.White;
                        if (ShowColors)
                        {
                            try
                            {
                                // A Tag of 1 or 2 picks a group color and any other int stays
                                // white. A Tag that is null or not a boxed int makes the cast
                                // throw, which is caught and also gives white.
                                int tagGrps = (int)node.Tag;
                                if (tagGrps == 1) colorBox = gp1Color;
                                if (tagGrps == 2) colorBox = gp2Color;
                            }
                            catch
                            {
                                colorBox = Color.White;
                            }
                        }
                        using (SolidBrush brush = new SolidBrush(colorBox))
                        {
                            // Each box sits in its leaf's slot, CoordPt * xunit across, one unit
                            // wide and tall, just below yMax; CoordPt 3 with xunit 40 starts at x
                            // 120.
                            g.FillRectangle(brush, node.CoordPt * xunit + xOffset, yMax + yOffset, xunit, yunit * 1);
                        }
                        if (ShowLabels)
                        {
                            StringFormat format = new StringFormat(StringFormatFlags.DirectionVertical);
                            format.Alignment = StringAlignment.Near;
                            // Vertical text starts half a slot in and then 9 pixels left, e.g. 120
                            // + 20 - 9 = 131 for the slot above, and runs down from yMax.
                            g.DrawString(node.DataName, fontLabel, Brushes.Black, node.CoordPt * xunit + 0.5f * xunit + xOffset - 9, yMax + yOffset, format);
                            format.Dispose();
                        }
                    }
                    fontLabel.Dispose();

                }
            }
            else
            {

                drawNodeHorizontal(g, rootNode);
                if (ShowColors || ShowLabels)
                {
                    Font fontLabel = new Font("Arial", 9);
                    foreach (ClusterNode node in terminalNodes)
                    {
                        Color colorBox = Color.White;
                        if (ShowColors)
                        {
                            try
                            {
                                int tagGrps = (int)node.Tag;
                                if (tagGrps == 1) colorBox = gp1Color;
                                if (tagGrps == 2) colorBox = gp2Color;
                            }
                            catch
                            {
                                colorBox = Color.White;
                            }
                        }

                        using (SolidBrush brush = new SolidBrush(colorBox))
                        {
                            // Horizontal layout puts each box one xunit wide at xMax, in the row
                            // starting at CoordPt * yunit.
                            g.FillRectangle(brush, xMax + xOffset, node.CoordPt * yunit + yOffset, xunit * 1, yunit);
                        }
                        if (ShowLabels)
                        {
                            StringFormat format = new StringFormat();
                            format.Alignment = StringAlignment.Near;
                            // Labels start at the box's top-left corner and read left to right.
                            g.DrawString(node.DataName, fontLabel, Brushes.Black, xMax + xOffset, node.CoordPt * yunit + yOffset, format);
                            format.Dispose();
                        }
                    }
                    fontLabel.Dispose();


                }
            }

        }
        /// <summary>
        /// Draws one internal node as a bracket: a vertical line at x = (Depth + 1) * xunit between
        /// the centres of its two children's rows, and horizontal lines from there to each child,
        /// then recurses. A leaf child's line runs to xMax, an internal child's to its own bracket
        /// at (child.Depth + 1) * xunit. Example: Depth 0, xunit 74, yunit 48 and left CoordPt 2
        /// give a start at (74, 120).
        /// </summary>
        private void drawNodeHorizontal(System.Drawing.Graphics g, ClusterNode node)
        {
            if (node.IsTerm)
                return;

            // At the cut depth the whole subtree becomes one bracket from its leftmost to
            // rightmost node, reaching xMax, and recursion stops there.
            if (node.Depth + 1 == MaxDrawingDepth && MaxDrawingDepth != -1)//MaxDepth == -1 no labels
            {

                ClusterNode leftM = node.leftMost();
                ClusterNode rightM = node.rightMost();
                float y2 = yunit * leftM.CoordPt + .5f * yunit;
                float y3 = yunit * rightM.CoordPt + .5f * yunit;

                PointF p2 = new PointF((node.Depth + 1) * xunit + xOffset, y2 + yOffset);
                PointF p3 = new PointF((node.Depth + 1) * xunit + xOffset, y3 + yOffset);

                float deepRightX = xMax;

                PointF p4 = new PointF(deepRightX + xOffset, y2 + yOffset);
                PointF p5 = new PointF(deepRightX + xOffset, y3 + yOffset);
                PointF[] pnts = { p2, p3, p5, p4 };
                // Filled only when leftMost or rightMost is not a direct child, so a bracket over
                // just two direct children stays an outline.
                if (leftM != node.Left || rightM != node.Right)
                    g.FillPolygon(Brushes.DarkKhaki, pnts);
                g.DrawLine(Pens.Black, p2, p3);
                g.DrawLine(Pens.Black, p2, p4);
                g.DrawLine(Pens.Black, p3, p5);
                return;
            }



            PointF cp = new PointF((node.Depth + 1) * xunit + xOffset, yunit * node.Left.CoordPt + .5f * yunit + yOffset);
            PointF cp2 = new PointF((node.Depth + 1) * xunit + xOffset, yunit * node.Right.CoordPt + .5f * yunit + yOffset);

            float nlDepth;
            float nrDepth;
            if (node.Left.IsTerm)
                nlDepth = xMax;
            else
                nlDepth = (node.Left.Depth + 1) * xunit;
            if (node.Right.IsTerm)
                nrDepth = xMax;
            else
                nrDepth = (node.Right.Depth + 1) * xunit;

            PointF lnp = new PointF(nlDepth + xOffset, yunit * node.Left.CoordPt + .5f * yunit + yOffset);
            PointF rnp = new PointF(nrDepth + xOffset, yunit * node.Right.CoordPt + .5f * yunit + yOffset);

            g.DrawLine(Pens.Black, cp, cp2);
            g.DrawLine(Pens.Black, cp, lnp);
            g.DrawLine(Pens.Black, cp2, rnp);
            drawNodeHorizontal(g, node.Left);
            drawNodeHorizontal(g, node.Right);


        }
        /// <summary>
        /// Mirrors drawNodeHorizontal with the axes swapped: the bracket lies at y = (Depth + 1) *
        /// yunit across the children's column centres, and leaf lines run down to yMax.
        /// </summary>
        private void drawNodeVertical(System.Drawing.Graphics g, ClusterNode node)
        {
            if (node.IsTerm)
                return;

            // The cut-depth bracket here reaches down to yMax instead of across to xMax.
            if (node.Depth + 1 == MaxDrawingDepth && MaxDrawingDepth != -1)//MaxDepth == -1 no labels
            {

                ClusterNode leftM = node.leftMost();
                ClusterNode rightM = node.rightMost();
                float x2 = xunit * leftM.CoordPt + .5f * xunit;
                float x3 = xunit * rightM.CoordPt + .5f * xunit;

                PointF p2 = new PointF(x2 + xOffset, (node.Depth + 1) * yunit + yOffset);
                PointF p3 = new PointF(x3 + xOffset, (node.Depth + 1) * yunit + yOffset);
                float deepRightY = yMax;

                PointF p4 = new PointF(x2 + xOffset, deepRightY + yOffset);
                PointF p5 = new PointF(x3 + xOffset, deepRightY + yOffset);
                PointF[] pnts = { p2, p3, p5, p4 };
                if (leftM != node.Left || rightM != node.Right)
                    g.FillPolygon(Brushes.DarkKhaki, pnts);
                g.DrawLine(Pens.Black, p2, p3);
                g.DrawLine(Pens.Black, p2, p4);
                g.DrawLine(Pens.Black, p3, p5);
                return;
            }

            PointF cp = new PointF(xunit * node.Left.CoordPt + .5f * xunit + xOffset, (node.Depth + 1) * yunit + yOffset);
            PointF cp2 = new PointF(xunit * node.Right.CoordPt + .5f * xunit + xOffset, (node.Depth + 1) * yunit + yOffset);

            float nlDepth;
            float nrDepth;
            if (node.Left.IsTerm)
                nlDepth = yMax;
            else
                nlDepth = (node.Left.Depth + 1) * yunit;
            if (node.Right.IsTerm)
                nrDepth = yMax;
            else
                nrDepth = (node.Right.Depth + 1) * yunit;

            PointF lnp = new PointF(xunit * node.Left.CoordPt + .5f * xunit + xOffset, nlDepth + yOffset);
            PointF rnp = new PointF(xunit * node.Right.CoordPt + .5f * xunit + xOffset, nrDepth + yOffset);

            g.DrawLine(Pens.Black, cp, cp2);
            g.DrawLine(Pens.Black, cp, lnp);
            g.DrawLine(Pens.Black, cp2, rnp);
            drawNodeVertical(g, node.Left);
            drawNodeVertical(g, node.Right);


        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, not from a finalizer,
            // following the standard dispose pattern.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // ClusterView
            // 
            this.Name = "ClusterView";
            this.Size = new System.Drawing.Size(448, 336);

        }
        #endregion
    }
}
