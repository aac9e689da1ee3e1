/*
 * Holds the point display block of a drawing, read from and written back to text in the same shape
 * as the curve block but under a HowToViewPoint header. DfdRead advances a shared line cursor,
 * gathering body lines into Content and a layer name from a Layer M line into Name. ToDfdString
 * rebuilds the block from them. Parent's layer names mark layer-prefixed end lines and name lines,
 * so Parent must be set before reading body lines.
 */
using System.Text;

namespace DfdIO.DrawModel;

/// <summary>
/// 坐标点的物性
/// </summary>
public class PointProperty : DrawerProperty
{
    public PointProperty() { }

    public PointProperty(Xy xy)
       : this()
    {
        Parent = xy;
    }

    public override DrawerProperty? Clone()
    {
        return ObjectClone<PointProperty, PointProperty>.CloneFrom(this);
    }

    /// <summary>
    /// Example: Content "FONT" and "_Color", each ending in a line break, with Name "P", gives
    /// HowToViewPoint, FONT, _Color, Layer M P, Layer HowToViewPoint, without a final line break.
    /// </summary>
    public override string ToDfdString()
    {
        //HowToViewPoint
        // FONT
        // MARK
        // _Font
        // _Color
        // _Mark
        //Layer HowToViewPoint
        if (string.IsNullOrEmpty(Content) && string.IsNullOrEmpty(Name))
        {
            return "HowToViewPoint" + Environment.NewLine;
        }
        else if (string.IsNullOrEmpty(Name))
        {
            return "HowToViewPoint" + Environment.NewLine + Content;
        }
        else
            return $"HowToViewPoint{Environment.NewLine}{Content}Layer M {Name}{Environment.NewLine}Layer HowToViewPoint";
    }

    public override string ToString()
    {
        return ToDfdString();
    }

    /// <summary>
    /// Returns 0 only when the first line does not start with a known keyword, and then leaves
    /// curLine on that line. A blank first line instead gives empty Content and returns 1. When the
    /// cursor is already at the end of the data, nothing is read and 1 is returned.
    /// </summary>
    public int DfdRead(string[] saFileData, ref int curLine, short version = 0)
    {
        string strLine = string.Empty;

        StringBuilder strContent = new StringBuilder();

        int iTotalLine = saFileData.Length;

        // Each path through the body returns, breaks, or leaves the cursor at the end of the data,
        // so the loop body runs at most once.
        while (curLine < iTotalLine)
        {
            strLine = saFileData[curLine++];
            if (string.IsNullOrEmpty(strLine))
            {
                //结束坐标点物性
                Content = strContent.ToString();
                break;
            }
            string[] strSplit = strLine.Split(new char[] { });
            switch (strSplit[0].ToUpper())
            {
                // Words are matched after ToUpper, so "Font" matches but "_Font" does not.
                case "FONT":
                case "MARK":
                case "TEXT":
                case "COLOR":
                case "COLORSYMBOL":
                case "MODE":
                    strContent.AppendLine(strLine);
                    while (curLine < iTotalLine)
                    {
                        strLine = saFileData[curLine++];
                        if (string.IsNullOrEmpty(strLine))
                        {
                            //结束坐标点物性
                            Content = strContent.ToString();
                            return 1;
                        }
                        if (strLine.StartsWith("Layer M "))
                        {
                            Name = strLine.Substring(8);
                            continue;
                        }
                        if (strLine.Equals("Layer HowToViewPoint"))
                        {
                            //结束坐标点物性
                            Content = strContent.ToString();
                            return 1;
                        }
                        string[] strSplit1 = strLine.Split(new char[] { });
                        string strClassName = strSplit1[0];
                        // Lines prefixed with one of Parent's layer names are not added to
                        // Content. After the name and one separator are removed, such a line ends
                        // the block, sets Name, or is dropped.
                        bool isPropertyOrLayer = Parent.Layers.FindIndex(it => it.Name.Equals(strClassName)) >= 0;
                        if (isPropertyOrLayer)
                        {
                            strLine = strLine.Remove(0, strClassName.Length + 1);
                            if (strLine.Equals("HowToViewPoint"))
                            {
                                //结束坐标点物性
                                Content = strContent.ToString();
                                return 1;
                            }
                            if (strLine.StartsWith("M "))
                            {
                                Name = strLine.Substring(2);
                                continue;
                            }
                        }
                        else
                        {
                            strContent.AppendLine(strLine);
                        }
                    }
                    // Reached only when the data ends inside the block; the lines read so far are
                    // the Content.
                    Content = strContent.ToString();
                    break;
                default:
                    curLine--;
                    //坐标点物性为空
                    return 0;
            }
        }

        return 1;
    }
}
