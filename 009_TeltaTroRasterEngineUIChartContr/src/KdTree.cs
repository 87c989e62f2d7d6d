/*
 * Stores 2-D points in a k-d tree that splits on X at even depths and on Y at odd depths, and
 * answers membership, rectangle range and nearest-point queries. Each node caches the size of its
 * subtree and the rectangular region it covers. Regions are cut from BoundingRect as points are
 * inserted, and nearest-neighbour search uses them to skip subtrees. Insert and Find share one tie
 * rule: equal on the split coordinate but different on the other goes right, and a point equal in
 * both coordinates is not stored twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
  public class KdTree
  {
    #region Private
    /// <summary>
    /// One tree node: its point, the region it covers, its two children and a cached subtree size.
    /// </summary>
    private class Node
    {
      private bool _isLevelEven = true;
      /// <summary>
      /// Holds the number of points in this node's subtree. It starts at 1 for a new leaf and is
      /// rebuilt by Insert on the way back up.
      /// </summary>
      private int _nodeCount = 1;

      private Point2D _point2D;
      private AxisAlignedRect _rect;
      private Node _lb, _rt;
      private object _nodeData;

      public Node(Point2D pt, int level, AxisAlignedRect rect, object nodeData = null)
      {
        this.Point2D = pt;
        this.Rect = rect;
        // The parity of the depth picks the split axis: even splits on X, odd splits on Y.
        this.IsLevelEven = (level % 2 == 0);
        this._nodeData = nodeData;
      }

      public int Count
      {
        get
        {
          return _nodeCount;
        }
        set
        {
          _nodeCount = value;
        }
      }

      public bool IsLevelEven
      {
        get
        {
          return _isLevelEven;
        }
        set
        {
          _isLevelEven = value;
        }
      }

      public Point2D Point2D { get { return _point2D; } private set { _point2D = value; } }
      public Node LbTree { get { return _lb; } set { _lb = value; } }
      public Node RtTree { get { return _rt; } set { _rt = value; } }
      public object NodeData { get { return _nodeData; } set { _nodeData = value; } }
      public AxisAlignedRect Rect { get { return _rect; } set { _rect = value; } }
    }

    #endregion
    //Private
    private Node _root = null;

    public bool IsEmpty
    {
      get
      {
        return this.Count == 0;
      }
    }

    /// <summary>
    /// Reads the root's cached size, so it costs constant time and gives 0 for an empty tree.
    /// </summary>
    public int Count
    {
      get
      {
        return GetCount(_root);
      }
    }


    /// <summary>
    /// The root's region is whatever this holds when the first point is inserted; every child
    /// region is cut from it.
    /// </summary>
    public AxisAlignedRect BoundingRect { get; set; }

    #region BST operations

    private static int GetCount(Node node)
    {
      if (node == null)
        return 0;
      else
        return node.Count;
    }

    /// <summary>
    /// Walks down recursively by comparing on the node's split axis. At each step it works out the
    /// child's region, then creates a leaf where the walk runs out.
    /// </summary>
    private static Node Insert(Node node, Point2D point, int level, AxisAlignedRect rect)
    {
      if (node == null)
        return new Node(point, level, rect);

      int cmp;
      double minX = rect.XMin;
      double maxX = rect.XMax;
      double minY = rect.YMin;
      double maxY = rect.YMax;

      AxisAlignedRect childRect;

      // At an X split the region is cut at the node's X; left keeps the part below it, right keeps
      // the part from it upward. Y splits cut the same way along Y.
      if (node.IsLevelEven)//vertical 
      {
        cmp = Point2D.X_ORDER.Compare(point, node.Point2D);
        if (cmp < 0)//left
        {
          childRect = new AxisAlignedRect(minX, minY, node.Point2D.X, maxY);
        }
        else//right
        {
          childRect = new AxisAlignedRect(node.Point2D.X, minY, maxX, maxY);
        }
      }
      else
      {
        cmp = Point2D.Y_ORDER.Compare(point, node.Point2D);
        if (cmp < 0)//left
        {
          childRect = new AxisAlignedRect(minX, minY, maxX, node.Point2D.Y);
        }
        else//right
        {
          childRect = new AxisAlignedRect(minX, node.Point2D.Y, maxX, maxY);
        }

      }

      // An exact duplicate meets neither branch, so nothing is added and the count stays the same.
      if (cmp < 0)
        node.LbTree = Insert(node.LbTree, point, level + 1, childRect);
      else if (cmp > 0)
        node.RtTree = Insert(node.RtTree, point, level + 1, childRect);
      else if ((node.IsLevelEven && Point2D.Y_ORDER.Compare(point, node.Point2D) != 0) || (!node.IsLevelEven && Point2D.X_ORDER.Compare(point, node.Point2D) != 0))
        node.RtTree = Insert(node.RtTree, point, level + 1, childRect);
      // The size is recomputed on each node along the insertion path, so every cached count stays
      // correct.
      node.Count = 1 + GetCount(node.LbTree) + GetCount(node.RtTree);
      return node;
    }

    public void Insert(Point2D point)
    {
      // A null point is ignored.
      if (point == null)
        return;
      _root = Insert(_root, point, 0, BoundingRect);
    }

    /// <summary>
    /// An iterative search that follows the same path Insert would take and returns the node
    /// holding an equal point, or null.
    /// </summary>
    static private Node Find(Node subTreeRoot, Point2D point)
    {
      while (subTreeRoot != null)
      {
        int cmp = subTreeRoot.IsLevelEven ? Point2D.X_ORDER.Compare(point, subTreeRoot.Point2D)
                    : Point2D.Y_ORDER.Compare(point, subTreeRoot.Point2D);
        if (cmp < 0)
          subTreeRoot = subTreeRoot.LbTree;
        else if (cmp > 0)
          subTreeRoot = subTreeRoot.RtTree;
        else
        {//found point on this level
          // A tie on the split axis only counts as a match if the other coordinate also agrees; if
          // not, the search goes right, as Insert does.
          if ((subTreeRoot.IsLevelEven && Point2D.Y_ORDER.Compare(point, subTreeRoot.Point2D) == 0) ||
             (!subTreeRoot.IsLevelEven && Point2D.X_ORDER.Compare(point, subTreeRoot.Point2D) == 0))
            return subTreeRoot;
          else
            subTreeRoot = subTreeRoot.RtTree;
        }
      }
      return null;
    }

    public bool Contains(Point2D p)
    {
      return (Find(_root, p) != null);
    }
    #endregion

    #region range search
    /// <summary>
    /// Visits every node breadth-first from the root and keeps each point the rectangle contains.
    /// Nodes are not skipped by region, and an empty tree returns an empty sequence.
    /// </summary>
    public IEnumerable<Point2D> Range(AxisAlignedRect rect)
    {
      Queue<Point2D> points = new Queue<Point2D>();
      Queue<Node> nodes = new Queue<Node>();
      nodes.Enqueue(_root);
      while (nodes.Count > 0)
      {
        Node node = nodes.Dequeue();
        if (node == null)
          continue;
        if (rect.Contains(node.Point2D))
          points.Enqueue(node.Point2D);
        nodes.Enqueue(node.LbTree);
        nodes.Enqueue(node.RtTree);
      }
      return points;
    }
    #endregion

    #region nearest-neighbor search

    /// <summary>
    /// Tells whether any part of the region could lie within squared distance rSq of the point.
    /// With an infinite rSq it is always true.
    /// </summary>
    private static bool RectIntersectsCircle(AxisAlignedRect aRect, Point2D point, double rSq)
    {
      if (aRect.Contains(point))
        return true;
      return aRect.DistanceSquaredTo(point) <= rSq;
    }

    /// <summary>
    /// Recursive search that carries the best node found so far and returns it, possibly updated
    /// with this node or its subtrees.
    /// </summary>
    private Node Nearest(Node node, Point2D point, Node nearestNode)
    {
      if (node == null)
        return nearestNode;

      double distanceSquared = point.DistanceSquaredTo(node.Point2D);
      double nearestDistanceSquared = Double.PositiveInfinity;
      if (nearestNode != null)
        nearestDistanceSquared = point.DistanceSquaredTo(nearestNode.Point2D);

      if (distanceSquared < nearestDistanceSquared)
        nearestNode = node;

      // On a tie along the split axis, the branch below searches both children, ordered by the
      // other coordinate at X splits, with no region test.
      int cmp = node.IsLevelEven ? Point2D.X_ORDER.Compare(point, node.Point2D) : Point2D.Y_ORDER.Compare(point, node.Point2D);

      if (cmp < 0)
      {
        nearestNode = Nearest(node.LbTree, point, nearestNode);
        // Descends the near side first, then visits the far side when its region lies within the
        // best distance found before this node.
        if (node.RtTree != null && RectIntersectsCircle(node.RtTree.Rect, point, nearestDistanceSquared))
          nearestNode = Nearest(node.RtTree, point, nearestNode);
      }
      else if (cmp > 0)
      {
        nearestNode = Nearest(node.RtTree, point, nearestNode);
        if (node.LbTree != null && RectIntersectsCircle(node.LbTree.Rect, point, nearestDistanceSquared))
          nearestNode = Nearest(node.LbTree, point, nearestNode);
      }
      else
      {
        //search nearest point in alternative order
        if (node.IsLevelEven && Point2D.Y_ORDER.Compare(point, node.Point2D) < 0)
          nearestNode = Nearest(node.LbTree, point, nearestNode);
        else
          nearestNode = Nearest(node.RtTree, point, nearestNode);

        //search in opposite
        if (!node.IsLevelEven || Point2D.Y_ORDER.Compare(point, node.Point2D) >= 0)
          nearestNode = Nearest(node.LbTree, point, nearestNode);
        else
          nearestNode = Nearest(node.RtTree, point, nearestNode);
      }
      return nearestNode;
    }

    /// <summary>
    /// Returns null for an empty tree; otherwise it starts the recursive search at the root with no
    /// best node yet.
    /// </summary>
    public Point2D Nearest(Point2D p)
    {
      if (this.IsEmpty)
        return null;

      Node nearest = Nearest(_root, p, null);
      if (nearest != null)
        return nearest.Point2D;

      return null;
    }
    #endregion
  }
}
