namespace DfdIO.DrawModel;

/// <summary>
/// 过程描绘的要素物性
/// </summary>
public class DrawerProperty : DrawerElementBase

{
    /// <summary>
    /// 物性名称
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 物性内容，比如：
    /// FONT
    /// MARK
    /// _Font
    /// _Color
    /// _Mark
    /// WatchPrint Off
    /// WatchCut Off
    /// </summary>
    public string? Content { get; set; }

    /// <summary>
    /// 作为子项，本身的父过程描绘属性
    /// </summary>
    public Xy Parent { get; set; }

    /// <summary>
    /// The base output is Content alone, or empty when it is null. Subclasses add their own header
    /// and closing lines.
    /// </summary>
    public virtual string ToDfdString()
    {
        return Content ?? "";
    }

    public virtual DrawerProperty Clone()
    {
        return ObjectClone<DrawerProperty, DrawerProperty>.CloneFrom(this);
    }
}
