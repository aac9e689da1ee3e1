/*
 * Stores X and Y scale values and a scale factor, which default to 1, 1 and 1000 when built
 * without arguments.
 */
namespace DfdIO.DrawModel;

/// <summary>
/// 缩放倍数（描绘中的缩放倍数）
/// </summary>
public class DrawerScale : DrawerElementBase
{
    public double ScaleX { get; set; } = 1;

    public double ScaleY { get; set; } = 1;

    public double ScaleFactor { get; set; } = 1000;

    public DrawerScale()
    {
    }

    public DrawerScale(double scaleX, double scaleY, double scaleFactor)
    {
        ScaleX = scaleX;
        ScaleY = scaleY;
        ScaleFactor = scaleFactor;
    }
}
