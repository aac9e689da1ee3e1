/*
 * Base for drawing elements: a name, a layer name and an untyped Data value left out of XML
 * serialization. The coordinate range defaults to null and the text to empty, for subclasses to
 * override.
 */
using System.Xml.Serialization;

namespace DfdIO.DrawModel;

public class DrawerElementBase
{
    /// <summary>
    /// 要素的名称 （可能为Null或空）
    /// </summary>
    public string Name { get; set; }

    public string LayerName { get; set; }

    /// <summary>
    /// 获取或设置图形对象的值
    /// </summary>
    [XmlIgnore]
    public virtual object Data { get; set; }

    /// <summary>
    /// 取得要素的坐标范围，可能为Null
    /// </summary>
    /// <returns></returns>
    public virtual DrawerRange? GetCoordinateRange()
    {
        return null;
    }

    public override string ToString()
    {
        return string.Empty;
    }
}
