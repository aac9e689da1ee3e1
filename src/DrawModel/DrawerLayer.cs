/*
 * Named layer record whose name is "0" unless a name is given.
 */
namespace DfdIO.DrawModel;

public class DrawerLayer
{
    public string Name { get; set; } = "0";

    public DrawerLayer() { }

    public DrawerLayer(string name)
    {
        Name = name;
    }
}
