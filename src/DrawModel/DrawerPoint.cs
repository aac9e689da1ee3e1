/*
 * Single 3D point with a rotation angle. Its coordinate range is the degenerate box at the point.
 * ToString writes "3dPoint X,Y,Z Angle Name", so an empty Name leaves a trailing space.
 */
using System.Xml.Serialization;

namespace DfdIO.DrawModel;

/// <summary>
/// 描绘：3d点位置、角度等
/// </summary>
public class DrawerPoint : DrawerElementBase
{
    [XmlAttribute]
    public double X { get; set; }

    [XmlAttribute]
    public double Y { get; set; }

    [XmlAttribute]
    public double Z { get; set; }

    /// <summary>
    /// 旋转角度，默认为0
    /// </summary>
    [XmlAttribute]
    public double Angle { get; set; }

    public override DrawerRange? GetCoordinateRange()
    {
        return new DrawerRange(X, Y, Z, X, Y, Z);
    }

    public override string ToString()
    {
        return $"3dPoint {X},{Y},{Z} {Angle} {Name}";
    }
}
