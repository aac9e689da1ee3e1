/*
 * Plane geometry helpers over DfPoint that use only X and Y: point distance, point-to-segment
 * distance, and a ray-casting point-in-polygon test plus a filter built on it, which closes the
 * ring before testing.
 */
using System;
using System.Collections.Generic;

namespace DfdIO
{
    public class Utility
    {
        /// <summary>
        /// 计算两点间的距离
        /// </summary>
        /// <param name="pt1">第一点</param>
        /// <param name="pt2">第二点</param>
        /// <returns></returns>
        public static double GetDistance(DfPoint pt1, DfPoint pt2)
        {
            return Math.Sqrt((pt1.X - pt2.X) * (pt1.X - pt2.X) + (pt1.Y - pt2.Y) * (pt1.Y - pt2.Y));
        }

        /// <summary>
        /// 计算点pt到由pt1和pt2连线组成的线段的最短距离。
        /// 如果该点可落到线段上，则为点到两点连线的垂直高度，否则则为点到线段两端点的距离之最小值。
        /// </summary>
        /// <param name="pt0">点</param>
        /// <param name="pt1">线头</param>
        /// <param name="pt2">线尾</param>
        /// <returns></returns>
        public static double GetPointDistance(DfPoint pt0, DfPoint pt1, DfPoint pt2)
        {
            double x2;
            double y2;
            double dx;
            double dy;
            double d;

            dy = pt2.Y - pt1.Y;
            dx = pt2.X - pt1.X;
            double r2 = dy * dy + dx * dx;
            // A segment shorter than about 1e-5 is treated as the point pt1.
            if (r2 < 1.0E-10)
            {
                return GetDistance(pt0, pt1);
            }

            // A vertical segment has no slope; the foot of the perpendicular shares pt1's X and
            // pt0's Y.
            if (dx == 0)
            {
                x2 = pt1.X;
                y2 = pt0.Y;
                d = Math.Abs(x2 - pt1.X);
            }
            else
            {
                // Finds the foot of the perpendicular onto the line through pt1 with slope dy/dx;
                // e.g. pt1 (0,0), pt2 (4,4) and pt0 (0,4) give slope 1 and foot (2,2).
                double sintha = dy / dx;
                x2 = (sintha * sintha * pt1.X + sintha * (pt0.Y - pt1.Y) + pt0.X) / (sintha * sintha + 1);
                y2 = sintha * (x2 - pt1.X) + pt1.Y;
            }

            // A foot inside the segment's bounding box lies on the segment, giving about 2.83 in
            // that example; pt0 (6,6) has its foot at (6,6), outside, so the nearer end gives
            // 2.83.
            if (x2 <= Math.Max(pt1.X, pt2.X) && x2 >= Math.Min(pt1.X, pt2.X) && y2 <= Math.Max(pt1.Y, pt2.Y) && y2 >= Math.Min(pt1.Y, pt2.Y))
            {
                d = Math.Sqrt((pt0.X - x2) * (pt0.X - x2) + (pt0.Y - y2) * (pt0.Y - y2));
            }
            else
            {
                d = Math.Min(GetDistance(pt0, pt1), GetDistance(pt0, pt2));
            }
            return d;
        }
        /// <summary>
        /// 取在多边形内部的点
        /// </summary>
        /// <param name="rgnTrack">多边形的点集</param>
        /// <param name="sourcePoints">需要判断的点集</param>
        /// <returns></returns>
        public static List<DfPoint> GetPointsByRgn(List<DfPoint> rgnTrack, List<DfPoint> sourcePoints)
        {
            List<DfPoint> resList = new List<DfPoint>();
            DfPoint[] newPoints = null;
            int len = rgnTrack.Count;
            // rgnTrack must hold at least one point; an open ring gets its first point appended so
            // that the closing edge is tested.
            if (rgnTrack[0].X != rgnTrack[len - 1].X || rgnTrack[0].Y != rgnTrack[len - 1].Y)
            {
                newPoints = new DfPoint[len + 1];
                rgnTrack.CopyTo(newPoints, 0);
                newPoints[len] = rgnTrack[0];
            }
            else
            {
                newPoints = new DfPoint[len];
                rgnTrack.CopyTo(newPoints, 0);

            }
            foreach (DfPoint s in sourcePoints)
            {
                // Keeps only strictly interior points; points on the boundary (result 0) are
                // dropped.
                if (PtInRgn(s, newPoints) == 1)
                {
                    resList.Add(s);
                }

            }
            return resList;
        }
        /// <summary>
        /// 根据一个点的坐标和一个保存顺序的坐标数组，判断点是否在与这个坐标数组相对应的多边形内
        /// </summary>
        /// <param name="dfdPoint">要判断的点</param>
        /// <param name="rgnTrack">保存有顺序的多边形的坐标的数组</param>
        /// <returns>在多边形外则为-1，在多边形内则为1，在边上则为0</returns>
        public static int PtInRgn(DfPoint dfdPoint, DfPoint[] rgnTrack)
        {
            double minX, maxX;//当前所在线段在X轴上的最大值和最小值
            double minY, maxY;
            int splitX;							//分割点
            splitX = 0;
            int i;
            // Counts crossings of a ray going right from the point; edge i joins point i and i+1,
            // with no wrap back to the start.
            for (i = 0; i < rgnTrack.Length - 1; i++)
            {
                minX = Math.Min(rgnTrack[i].X, rgnTrack[i + 1].X);
                maxX = Math.Max(rgnTrack[i].X, rgnTrack[i + 1].X);
                minY = Math.Min(rgnTrack[i].Y, rgnTrack[i + 1].Y);
                maxY = Math.Max(rgnTrack[i].Y, rgnTrack[i + 1].Y);
                if (dfdPoint.Y > maxY || dfdPoint.Y < minY)
                {
                    continue;
                }
                // At an edge's top Y the point is on the edge only at that vertex or along a
                // horizontal edge; otherwise the edge is skipped, so each edge spans [minY, maxY)
                // and shared vertices count once.
                if (dfdPoint.Y == maxY)
                {
                    if (maxY == rgnTrack[i].Y && dfdPoint.X == rgnTrack[i].X ||
                        maxY == rgnTrack[i + 1].Y && dfdPoint.X == rgnTrack[i + 1].X)
                        return 0;
                    if (minY == maxY)
                    {
                        if (dfdPoint.X >= minX && dfdPoint.X <= maxX)
                        {
                            return 0;
                        }
                    }
                }
                else
                {
                    //点所在的水平线与线段的交点
                    double x0 = (dfdPoint.Y - rgnTrack[i].Y) / (rgnTrack[i + 1].Y - rgnTrack[i].Y) * (rgnTrack[i + 1].X - rgnTrack[i].X) + rgnTrack[i].X;
                    // x0 is defined because minY <= Y < maxY rules out a horizontal edge; equality
                    // with X means the point is on the edge.
                    if (x0 == dfdPoint.X)
                    {
                        return 0;
                    }
                    if (x0 > dfdPoint.X)//交点在点右侧
                    {
                        splitX++;

                    }
                }
            }
            // An odd count means inside; e.g. square (0,0),(4,0),(4,4),(0,4),(0,0) with point
            // (2,2) sees only the edge x=4 cross, giving 1.
            if (splitX % 2 == 0)
            {
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }
}
