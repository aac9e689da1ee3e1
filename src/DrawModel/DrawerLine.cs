/*
 * Polyline element of a drawing. DfdRead parses its block from file lines into nodes, width, line
 * type and curve type, and ToString writes a Pline block back. Nodes is the one store behind Data,
 * GetCoordinateRange, IsCoordinates and IsDataClosed. The last two compare nodes by the value
 * equality that DrawerLineNode defines. CurveType and Property are kept on the object but are not
 * written by ToString.
 */
using System.Globalization;
using System.Text;
using System.Xml.Serialization;

namespace DfdIO.DrawModel;

public class DrawerLine : DrawerElementBase
{
    /// <summary>
    /// 线节点集合
    /// </summary>
    public List<DrawerLineNode> Nodes { get; set; }

    /// <summary>
    /// 线上的数据值
    /// </summary>
    [XmlIgnore]
    public override object Data
    {
        get => Nodes;
        set
        {
            // Any value that is not a List<DrawerLineNode> throws InvalidCastException; null
            // clears Nodes.
            Nodes = (List<DrawerLineNode>)value;
        }
    }

    public string LineType { get; set; }

    public override DrawerRange? GetCoordinateRange()
    {
        if (Nodes == null || Nodes.Count == 0)
        {
            return null;
        }
        DrawerRange ret = new DrawerRange();
        ret.XMin = Nodes.Min(item => item.X);
        ret.XMax = Nodes.Max(item => item.X);
        ret.YMin = Nodes.Min(item => item.Y);
        ret.YMax = Nodes.Max(item => item.Y);
        // Z bounds come only from nodes that have a Z. If none do, ZMin and ZMax keep the inverted
        // DrawerRange defaults. Example: nodes (0,0,5) and (2,3, no Z) give X 0..2, Y 0..3 and Z
        // 5..5.
        var nodes = Nodes.Where(it => it.Z != null).ToArray();
        if (nodes.Length > 0)
        {
            ret.ZMin = nodes.Min(item => item.Z.Value);
            ret.ZMax = nodes.Max(item => item.Z.Value);
        }
        return ret;
    }

    /// <summary>
    /// dfd文件中线的曲线物性类型
    /// </summary>
    public DrawerCurveType CurveType { get; set; } = DrawerCurveType.Default;

    /// <summary>
    /// 线宽度
    /// </summary>
    public double Width { get; set; } = 0;

    /// <summary>
    /// dfd文件中的线的曲线物性
    /// </summary>
    public CurveProperty Property { get; set; } = null;

    public DrawerLine()
    {
        Nodes = new List<DrawerLineNode>();
    }

    /// <summary>
    /// True only for another node list of the same length whose nodes match by value at each
    /// position; any other type gives false.
    /// </summary>
    public bool IsCoordinates(object nodes)
    {
        if (nodes is List<DrawerLineNode> nodeList)
        {
            int count = Nodes.Count;
            if (count != nodeList.Count)
            {
                return false;
            }
            for (int i = 0; i < count; i++)
            {
                if (Nodes[i] != nodeList[i])
                {
                    return false;
                }
            }
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// 是否闭合（首尾节点相同）
    /// </summary>
    /// <returns></returns>
    public bool IsDataClosed()
    {
        int count = Nodes.Count;
        if (count < 2)
        {
            return false;
        }
        var first = Nodes[0];
        var last = Nodes[count - 1];
        // This is a value comparison, so a separate node object with the same X, Y, Z and L counts
        // as closing. Example: (0,0), (1,0), (0,0) is closed.
        bool isCurveClosed = last == first;
        return isCurveClosed;
    }

    /// <summary>
    /// Reads until a blank line, which is consumed, or until the data ends. Nodes are appended to
    /// the existing list, and the result is true whenever Nodes holds any node.
    /// </summary>
    public bool DfdRead(string[] saFileData, ref int curLine, short version = 0)
    {
        var strLine = string.Empty;
        int totalLine = saFileData.Length;
        while (curLine < totalLine)
        {
            strLine = saFileData[curLine++];

            if (string.IsNullOrEmpty(strLine))
            {
                break;
            }

            // Lines that start with a letter are attributes. "W n" sets Width, and any other such
            // line replaces LineType, so the last one wins.
            if (char.IsLetter(strLine, 0))
            {
                string[] homeData = strLine.Split(' ');
                if (homeData[0] == "W")
                {
                    Width = Convert.ToDouble(homeData[1], CultureInfo.InvariantCulture);
                }
                else
                {
                    LineType = strLine;
                }
            }
            else
            {
                string[] tempLineDataBuild = strLine.Split(',');
                int itemLength = tempLineDataBuild.Length;
                var lineNode = new DrawerLineNode();

                // A single comma field is a curve type, taken from its first space-separated word
                // by Enum.Parse. Two to four fields are X, Y, optional Z and optional L, and any
                // further fields are ignored. Example: "1.5,2,0.3" gives X 1.5, Y 2, Z 0.3 and
                // leaves L unset.
                if (itemLength == 1)
                {
                    string[] tmp = strLine.Split(' ');
                    CurveType = (DrawerCurveType)Enum.Parse(typeof(DrawerCurveType), tmp[0]);
                }
                else
                {
                    if (itemLength > 1)
                    {
                        lineNode.X = Convert.ToDouble(tempLineDataBuild[0], CultureInfo.InvariantCulture);
                        lineNode.Y = Convert.ToDouble(tempLineDataBuild[1], CultureInfo.InvariantCulture);
                    }
                    if (itemLength > 2)
                    {
                        lineNode.Z = Convert.ToDouble(tempLineDataBuild[2], CultureInfo.InvariantCulture);
                    }
                    if (itemLength > 3)
                    {
                        lineNode.L = Convert.ToDouble(tempLineDataBuild[3], CultureInfo.InvariantCulture);
                    }
                    Nodes.Add(lineNode);
                }
            }
        }
        return Nodes.Count > 0;
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine($"Pline.{Name}");
        // Width is written only when positive. The trailing blank line matches the terminator at
        // which DfdRead stops.
        if (Width > 0)
        {
            sb.AppendLine($"W {Width}");
        }
        foreach (var point in Nodes)
        {
            sb.AppendLine(point.ToString());
        }
        if (!string.IsNullOrEmpty(LineType))
        {
            sb.AppendLine(LineType);
        }
        sb.AppendLine();
        return sb.ToString();
    }
}
