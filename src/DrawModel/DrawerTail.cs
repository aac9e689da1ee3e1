/*
 * Element carrying only a layer name, set by its one-argument constructor.
 */
namespace DfdIO.DrawModel;
/// <summary>
/// 恢复图元的尾巴结构
/// </summary>
public class DrawerTail : DrawerElementBase
{
    public DrawerTail() { }

    public DrawerTail(string layerName)
    {
        LayerName = layerName;
    }
}
