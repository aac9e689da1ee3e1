/*
 * Checks the Utility geometry helpers and DfLine editing on small hand-made shapes whose answers
 * can be worked out by hand.
 */
namespace DfdIO.Tests;

public class GeometryTests
{
    static DfPoint P(double x, double y) => new(x, y);

    [Fact]
    public void MeasuresDistances()
    {
        Assert.Equal(5, Utility.GetDistance(P(0, 0), P(3, 4)));
        // The foot of the perpendicular from (0,4) onto (0,0)-(4,4) is (2,2), so the distance is
        // sqrt(4+4).
        Assert.Equal(Math.Sqrt(8), Utility.GetPointDistance(P(0, 4), P(0, 0), P(4, 4)), 10);
        // The perpendicular from (6,7) falls past the end (4,0), so the distance is measured to
        // that end: sqrt(4+49).
        Assert.Equal(Math.Sqrt(53), Utility.GetPointDistance(P(6, 7), P(0, 0), P(4, 0)), 10);
        Assert.Equal(3, Utility.GetPointDistance(P(4, 5), P(1, 0), P(1, 10)));
        // (3,12) lies above the top end (1,10), giving sqrt(4+4).
        Assert.Equal(Math.Sqrt(8), Utility.GetPointDistance(P(3, 12), P(1, 0), P(1, 10)), 10);
        // A segment whose two ends are the same point acts as a point: (4,5) to (1,1) is 5.
        Assert.Equal(5, Utility.GetPointDistance(P(4, 5), P(1, 1), P(1, 1)));
    }

    [Fact]
    public void TellsPointsInsideARegion()
    {
        var ring = new[] { P(0, 0), P(10, 0), P(10, 10), P(0, 10), P(0, 0) };
        // PtInRgn returns 1 inside, -1 outside and 0 for points on an edge.
        Assert.Equal(1, Utility.PtInRgn(P(5, 5), ring));
        Assert.Equal(-1, Utility.PtInRgn(P(15, 5), ring));
        Assert.Equal(0, Utility.PtInRgn(P(10, 5), ring));
        Assert.Equal(0, Utility.PtInRgn(P(5, 10), ring));

        var inside = P(5, 5);
        // The ring is passed open, without its closing point, and only points strictly inside are
        // kept; the edge point (10,5) is dropped.
        Assert.Equal(new[] { inside }, Utility.GetPointsByRgn(ring.Take(4).ToList(), new List<DfPoint> { inside, P(15, 5), P(10, 5), P(-1, -1) }));
    }

    [Fact]
    public void EditsLines()
    {
        var ring = new DfLine(new List<DfPoint> { P(0, 0), P(10, 0), P(10, 10), P(0, 10) }) { Name = "R", Layer = "A" };
        // Open lines of two or three points are not polylines.
        Assert.False(new DfLine(new List<DfPoint> { P(0, 0), P(1, 0), P(2, 0) }).IsPolyline);
        Assert.False(new DfLine(new List<DfPoint> { P(0, 0), P(1, 0) }).IsPolyline);
        // CloseData appends a copy of the first point once; a second call adds nothing, and the
        // closed line counts as a polyline.
        ring.CloseData();
        Assert.Equal(5, ring.Points.Count);
        Assert.Equal((0.0, 0.0), (ring.Points[4].X, ring.Points[4].Y));
        ring.CloseData();
        Assert.Equal(5, ring.Points.Count);
        Assert.True(ring.IsPolyline);

        ring.LineType = LineTypeEnum.Close;
        DfLine copy = ring.Copy();
        Assert.Equal(("R", "A", LineTypeEnum.Close), (copy.Name, copy.Layer, copy.LineType));
        Assert.Equal(ring.Points, copy.Points);
        var target = new DfLine(new List<DfPoint> { P(9, 9) });
        // CopyTo replaces the target's existing point and copies name, layer and type.
        ring.CopyTo(target);
        Assert.Equal(ring.Points, target.Points);
        Assert.Equal(("R", "A", LineTypeEnum.Close), (target.Name, target.Layer, target.LineType));

        // After RemovePoints(1) only the first point of the copy remains.
        copy.RemovePoints(1);
        Assert.Equal(new[] { ring.Points[0] }, copy.Points);

        var array = new[] { P(1, 1), P(2, 2), P(3, 3) };
        // ReverseList returns the points in reverse order and leaves the input array in its
        // original order.
        Assert.Equal(array.Reverse(), DfPoint.ReverseList(array));
        Assert.Equal((1.0, 1.0), (array[0].X, array[0].Y));
    }
}
