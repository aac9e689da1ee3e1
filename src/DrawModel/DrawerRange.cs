/*
 * Axis-aligned box holding a minimum and maximum per axis. The defaults start inverted, with each
 * minimum at double.MaxValue and each maximum at double.MinValue, so an axis that is never set has
 * its minimum above its maximum.
 */
namespace DfdIO.DrawModel;

public class DrawerRange
{
    public double XMax { get; set; } = double.MinValue;

    public double XMin { get; set; } = double.MaxValue;

    public double YMin { get; set; } = double.MaxValue;

    public double YMax { get; set; } = double.MinValue;

    public double ZMin { get; set; } = double.MaxValue;

    public double ZMax { get; set; } = double.MinValue;

    public DrawerRange() { }

    public DrawerRange(double xMin, double yMin, double zMin, double xMax, double yMax, double zMax)
    {
        XMin = xMin;
        XMax = xMax;
        YMin = yMin;
        YMax = yMax;
        ZMin = zMin;
        ZMax = zMax;
    }
}
