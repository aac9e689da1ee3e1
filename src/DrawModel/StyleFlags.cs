/*
 * Internal empty class with no members, holding no state or behavior.
 */
namespace DfdIO.DrawModel
{
    internal class StyleFlags
    {
    }
}
