/*
 * Holds the curve display block of a drawing. It reads the block from an array of file lines and
 * writes it back as text. DfdRead advances a shared line cursor, collects body lines into Content
 * and takes Name from a layer marker line. ToDfdString rebuilds the block from those two values
 * under a HowToViewCurve header. Parent supplies the layer names that mark layer-prefixed lines,
 * so it must be set before reading a block that has body lines.
 */
using System.Text;

namespace DfdIO.DrawModel;

public class CurveProperty : DrawerProperty
{
    /// <summary>
    /// 描绘曲线间的曲面样式（暂无数据，未知）
    /// </summary>
    public List<CurveStyle> Styles { get; set; }

    public CurveProperty()
    {
        Styles = new List<CurveStyle>();
    }

    /// <summary>
    /// Only sets Parent. It does not chain to the parameterless constructor, so Styles stays null
    /// with this one.
    /// </summary>
    public CurveProperty(Xy xy)
    {
        Parent = xy;
    }

    public override DrawerProperty? Clone()
    {
        return ObjectClone<CurveProperty, CurveProperty>.CloneFrom(this);
    }

    /// <summary>
    /// The output shape depends on which of Content and Name are empty. Example: Content "_Color"
    /// and "ValueZ 0.01", each ending in a line break, with Name "A", gives HowToViewCurve, _Color,
    /// ValueZ 0.01, Layer M A, Layer HowToViewCurve, with no break after the last line. Content is
    /// inserted as is, and the break at its end from DfdRead keeps the Layer M line on its own
    /// line.
    /// </summary>
    public override string ToDfdString()
    {
        //曲线的间物性
        //HowToViewCurve
        //_Color
        //ValueZ 0.01
        //Layer HowToViewCurve
        if (string.IsNullOrEmpty(Content) && string.IsNullOrEmpty(Name))
        {
            return "HowToViewCurve" + Environment.NewLine;
        }
        else if (string.IsNullOrEmpty(Name))
        {
            return "HowToViewCurve" + Environment.NewLine + Content;
        }
        else
            return $"HowToViewCurve{Environment.NewLine}{Content}Layer M {Name}{Environment.NewLine}Layer HowToViewCurve";
    }

    public override string ToString()
    {
        return ToDfdString();
    }

    public int DfdRead(string[] saFileData, ref int curLine, short version = 0)
    {
        string strLine = string.Empty;
        StringBuilder strContent = new StringBuilder();
        strLine = saFileData[curLine++];
        // A blank first line gives 0 but stays consumed, unlike the unknown-keyword case below.
        if (string.IsNullOrEmpty(strLine))
        {
            return 0;
        }
        // An empty separator array splits on white space, so only the first word is matched,
        // case-insensitively after ToUpper. A line that starts with a space gives an empty first
        // word and falls to default.
        string[] strSplit = strLine.Split(new char[] { });
        switch (strSplit[0].ToUpper())
        {
            case "NODRAW":
            case "PROPERTY":
            case "NAMEHEAD":
            case "NAMETAIL":
            case "ARROWHEAD":
            case "ARROWTAIL":
            case "MARKHEAD":
            case "MARKTAIL":
            case "MARK2":
            case "RGN":
            case "MARKMOVE":
            case "ANYINNAME":
            case "LOCATION":
            case "SCALEMARK":
            case "NAMEIN":
            case "EFFECT":
            case "CENTERNAME":
            case "PROPERTIES":
            case "TWOMARK":
            case "LOCATE":
            case "NODELOCATE":
            case "VALUEZ":
            case "NODEVALUEZ":
            case "SCALE":
            case "NODESCALE":
            case "INNAME":
            case "INNAMESTEP":
            case "ANYNAME":
                {
                    // Example: from curLine 0, the lines "ValueZ 0.01", "_Color", "Layer M Red",
                    // "Layer HowToViewCurve" give Content "ValueZ 0.01" and "_Color", each with a
                    // line break, and Name "Red". The call returns 1 with curLine at 4.
                    strContent.AppendLine(strLine);
                    int iTotalLine = saFileData.Length;
                    // Content is assigned at an end marker: a blank line or the closing layer line,
                    // or when the data runs out first.
                    while (curLine < iTotalLine)
                    {
                        strLine = saFileData[curLine++];
                        if (string.IsNullOrEmpty(strLine))
                        {
                            //结束曲线物性
                            Content = strContent.ToString();
                            return 1;
                        }
                        // These two Layer lines are checked before the layer lookup, so they are
                        // handled whether or not Parent has a layer named Layer.
                        if (strLine.StartsWith("Layer M "))
                        {
                            Name = strLine.Substring(8);
                            continue;
                        }
                        if (strLine.Equals("Layer HowToViewCurve"))
                        {
                            //结束曲线物性
                            Content = strContent.ToString();
                            return 1;
                        }
                        string[] strSplit1 = strLine.Split(new char[] { });
                        string strClassName = strSplit1[0];
                        // A line whose first word names one of Parent's layers is never kept in
                        // Content. After that word and one separator are removed, the line ends
                        // the block, sets Name, or is skipped.
                        bool isPropertyOrLayer = Parent.Layers.FindIndex(it => it.Name.Equals(strClassName)) >= 0;
                        if (isPropertyOrLayer)
                        {
                            strLine = strLine.Remove(0, strClassName.Length + 1);
                            if (strLine.Equals("HowToViewCurve"))
                            {
                                //结束曲线物性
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
                    Content = strContent.ToString();
                }
                break;
            default:
                //曲线物性为空
                curLine--;
                return 0;
        }
        return 1;
    }
}

/// <summary>
/// 描绘曲线间的曲面样式（暂无数据，未知）
/// </summary>
public class CurveStyle
{
}
