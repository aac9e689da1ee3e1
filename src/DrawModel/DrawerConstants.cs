/*
 * Empty class with no members, holding no state or behavior.
 */
namespace DfdIO.DrawModel;

public class DrawerConstants
{
}
