/*
 * Plain XYZ point element whose coordinates are written as XML attributes. Its coordinate range is
 * the degenerate box holding just that point.
 */
using System.Xml.Serialization;

namespace DfdIO.DrawModel;

/// <summary>
/// XYZ数据集合
/// </summary>
public class DrawerXyz : DrawerElementBase
{
    public DrawerXyz()
    {
    }

    public DrawerXyz(double x, double y, double z) : this()
    {
        X = x;
        Y = y;
        Z = z;
    }

    /// <summary>
    /// X坐标
    /// </summary>
    [XmlAttribute]
    public double X { get; set; }

    /// <summary>
    /// Y坐标
    /// </summary>
    [XmlAttribute]
    public double Y { get; set; }

    /// <summary>
    /// Z坐标
    /// </summary>
    [XmlAttribute]
    public double Z { get; set; }

    public override DrawerRange? GetCoordinateRange()
    {
        // Minimum and maximum are both the point itself, since the constructor takes all minima
        // first.
        return new DrawerRange(X, Y, Z, X, Y, Z);
    }
}
