/*
 * One polyline node with X and Y plus optional Z and L. Equals, the == and != operators and
 * GetHashCode all use these four values. Nodes therefore act as values when node lists are
 * compared or when nodes serve as hash keys.
 */
using System.Diagnostics;

namespace DfdIO.DrawModel;

public class DrawerLineNode
{
    public double X { get; set; }

    public double Y { get; set; }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double? _Z = null;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private double? _L = null;

    /// <summary>
    /// 节点的第3个数值（可为空）
    /// </summary>
    public double? Z
    {
        get => _Z;
        set => _Z = value;
    }

    /// <summary>
    /// 节点的第4个数值（可为空）
    /// </summary>
    public double? L
    {
        get => _L;
        set => _L = value;
    }

    public DrawerLineNode()
    { }

    public DrawerLineNode(double x, double y)
    {
        this.X = x;
        this.Y = y;
    }

    public DrawerLineNode(double x, double y, double z, double l)
    {
        this.X = x;
        this.Y = y;
        this.Z = z;
        this.L = l;
    }

    public override string ToString()
    {
        // Missing values are left out. Example: X 1, Y 2, Z null, L 4 gives "1,2,4", while Z 3
        // with the same values gives "1,2,3,4".
        if (this.L == null)
        {
            return this.X + "," + this.Y + (this.Z == null ? string.Empty : ("," + this.Z));
        }
        else
        {
            return this.X + "," + this.Y + (this.Z == null ? string.Empty : ("," + this.Z)) + "," + this.L;
        }
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        if (obj == null) return false;
        if (this.GetType() != obj.GetType()) return false;
        var target = (DrawerLineNode)obj;
        // These are nullable comparisons: two missing Z or L values match, and a missing value
        // never matches a present one.
        return this.X == target.X && this.Y == target.Y
             && this.Z == target.Z && this.L == target.L;
    }

    public static bool operator ==(DrawerLineNode left, DrawerLineNode right)
    {
        // The reference check also covers both sides being null, so only a single null side
        // reaches the false branch.
        if (ReferenceEquals(left, right))
        {
            return true;
        }

        if (left is null || right is null)
        {
            return false;
        }

        return left.Equals(right);
    }

    public static bool operator !=(DrawerLineNode left, DrawerLineNode right)
    {
        return !(left == right);
    }

    public override int GetHashCode()
    {
        int hash = 17;
        hash = hash * 23 + X.GetHashCode();
        hash = hash * 23 + Y.GetHashCode();
        hash = hash * 23 + Z.GetHashCode();
        hash = hash * 23 + L.GetHashCode();
        return hash;
    }
}
