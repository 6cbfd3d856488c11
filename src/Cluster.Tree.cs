using System;
using System.Collections;

namespace Zalbetia
{
    /// <summary>
    /// Average linkage and the leaf ordering of the trees.
    /// </summary>
    public partial class Cluster
    {
        /// <summary>
        /// Leaf order found by TreeSort: output position → original row ('g') or column ('a')
        /// index. They hide DataContainer's name and id lookups of the same names, which the
        /// base class keeps using.
        /// </summary>
        private new int[] rowIndices;
        private new int[] colIndices;

        /// <summary>
        /// Calculates the average linkage distance (mean pairwise distance between the members
        /// of the two clusters)
        /// </summary>
        private void PalCluster(int nelements, double[][] distmatrix, ref int[,] result, ref double[] linkdist)
        {
            int i, j, n;
            int[] clusterid = new int[nelements];
            // number[i] is the count of leaves in the cluster at slot i.
            int[] number = new int[nelements];
            for (i = 0; i < nelements; i++)
            {
                clusterid[i] = i;
                number[i] = 1;
            }
            for (n = nelements; n > 1; n--)
            {
                int i1 = 1;
                int j1 = 0;
                double temp = distmatrix[1][0];
                for (i = 0; i < n; i++)
                {
                    for (j = 0; j < i; j++)
                    {
                        if (distmatrix[i][j] < temp)
                        {
                            i1 = i;
                            j1 = j;
                            temp = distmatrix[i][j];
                        }
                    }
                }
                linkdist[nelements - n] = temp;
                // Same steps as PslCluster, except the merged distance is the mean of the two,
                // weighted by the sizes of the clusters (average linkage).
                int sum = number[i1] + number[j1];
                for (j = 0; j < j1; j++)
                {
                    distmatrix[j1][j] = (distmatrix[i1][j] * number[i1] + distmatrix[j1][j] * number[j1]) / sum;
                }
                for (j = j1 + 1; j < i1; j++)
                {
                    distmatrix[j][j1] = (distmatrix[i1][j] * number[i1] + distmatrix[j][j1] * number[j1]) / sum;
                }
                for (j = i1 + 1; j < n; j++)
                {
                    distmatrix[j][j1] = (distmatrix[j][i1] * number[i1] + distmatrix[j][j1] * number[j1]) / sum;
                }
                for (j = 0; j < i1; j++)
                {
                    distmatrix[i1][j] = distmatrix[n - 1][j];
                }
                for (j = i1 + 1; j < n - 1; j++)
                {
                    distmatrix[j][i1] = distmatrix[n - 1][j];
                }
                number[j1] = sum;
                number[i1] = number[n - 1];
                result[nelements - n, 0] = clusterid[i1];
                result[nelements - n, 1] = clusterid[j1];
                clusterid[j1] = n - nelements - 1;
                clusterid[i1] = clusterid[n - 1];
            }
        }

        /// <summary>
        /// Orders the leaves so that each subtree's leaves stand together, the child with the
        /// smaller order value first, and keeps that order for SaveCluster.
        /// </summary>
        private void TreeSort(char which, int nNodes, double[] order, int[] counts, int[,] result)
        {
            ArrayList leaves = new ArrayList();
            if (nNodes == 0)
            {
                leaves.Add(0);
            }
            else
            {
                // Depth first from the root, the last node. A node id is -(k + 1) for node k.
                Stack stack = new Stack();
                stack.Push(-nNodes);
                while (stack.Count > 0)
                {
                    int id = (int)stack.Pop();
                    if (id >= 0)
                    {
                        leaves.Add(id);
                        continue;
                    }
                    int k = -id - 1;
                    int first = result[k, 0];
                    int second = result[k, 1];
                    if (OrderOf(second, order) < OrderOf(first, order))
                    {
                        first = result[k, 1];
                        second = result[k, 0];
                    }
                    // The stack is last in, first out, so the first child goes on last.
                    stack.Push(second);
                    stack.Push(first);
                }
            }
            int[] indices = (int[])leaves.ToArray(typeof(int));
            if (which == 'g')
            {
                rowIndices = indices;
            }
            else
            {
                colIndices = indices;
            }
        }

        private static double OrderOf(int id, double[] order)
        {
            return id >= 0 ? id : order[-id - 1];
        }
    }
}
