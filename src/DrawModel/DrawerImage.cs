/*
 * Image element storing its position, size and image text as plain properties with no behavior.
 */
namespace DfdIO.DrawModel;

public class DrawerImage: DrawerElementBase
{
    public double Width { get; set; }

    public double Height { get; set; }

    public double X { get; set; }

    public double Y { get; set; }

    //base64编码的图片数据

    public string ImageData { get; set; }
}
