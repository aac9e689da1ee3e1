/*
 * Mesh element of a drawing, kept mostly as raw text sections. DfdRead consumes, in order, a style
 * line, a zip line, data lines, an optional _ColorRuler section and an optional _MeshColor
 * section, advancing a shared line cursor. ToString writes the same sections back under a Mesh
 * line. StyleFlag holds an integer bit set, and its ruler bit is exposed through AutoUpdate.
 */
using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;

namespace DfdIO.DrawModel;

public class DrawerMesh : DrawerElementBase
{
    /// <summary>
    /// 模型数据
    /// 这是第1个Mesh数据,对应于：
    /// - the first line to "_ColorRuler" or ""
    /// </summary>
    public string? MeshData { get; set; }

    /// <summary>
    /// Mesh内部标识整数，比如
    /// 69633 * 4410 * 1
    /// 69633 * 2205 * 1
    /// </summary>
    [XmlAttribute]
    public int StyleFlag { get; set; } = 69633;

    [XmlIgnore]
    [Category("\t\t颜色标尺")]
    [DisplayName("自动设置")]
    public bool AutoUpdate
    {
        get
        {
            // Tests the MESH_UPDATE_RULER bit, 0x2000 (8192). The default 69633 is 0x11001, so that
            // bit is clear and AutoUpdate is false. Setting it gives 69633 | 8192 = 77825.
            if ((StyleFlag & (int)MeshAlphaType.MESH_UPDATE_RULER) > 0)
            {
                return true;
            }

            return false;
        }
        set
        {
            if (value)
            {
                StyleFlag |= (int)MeshAlphaType.MESH_UPDATE_RULER;
            }
            else
            {
                StyleFlag &= ~(int)MeshAlphaType.MESH_UPDATE_RULER;
            }
        }
    }

    /// <summary>
    /// "1 0" or "2 1" etc
    /// 2nd line following Mesh line
    /// </summary>
    public string OtherStyle { get; set; }

    /// <summary>
    /// zip information of Mesh line, for example:
    /// zip 334040
    /// </summary>
    public string ZipInfo { get; set; }

    /// <summary>
    /// "_ColorRuler" line plus its specified contents
    /// </summary>
    public string ColorRuler { get; set; }

    /// <summary>
    /// "_MeshColor" line plus its specified contents
    /// </summary>
    public string MeshColor { get; set; }

    /// <summary>
    /// Starts reading at the style line; the Mesh line that ToString writes first is not read here.
    /// Always returns true.
    /// </summary>
    public bool DfdRead(string[] saFileData, ref int curLine, short version = 0)
    {
        string strLine = string.Empty;

        #region second line of Mesh

        strLine = saFileData[curLine++];
        var items = strLine.Split(' ');
        // Example: "69633 1 0" gives StyleFlag 69633 and OtherStyle "1 0". The line needs at least
        // three space-separated words.
        StyleFlag = Convert.ToInt32(items[0]);

        OtherStyle = items[1] + " " + items[2];

        #endregion second line of Mesh

        #region zip information of Mesh is considered now

        ZipInfo = saFileData[curLine++];

        #endregion zip information of Mesh is considered now

        int totalLine = saFileData.Length;

        #region data part of Mesh

        StringBuilder sbMeshData = new StringBuilder(102400);
        while (curLine < totalLine)
        {
            strLine = saFileData[curLine++];
            // Data stops at a blank line or at either section marker. That stopping line is
            // consumed and left in strLine for the section checks below.
            if ((!strLine.Equals("_ColorRuler")) && (!string.IsNullOrEmpty(strLine)) && (!strLine.Equals("_MeshColor")))
            {
                sbMeshData.AppendLine(strLine);//此行可能为Zip压缩数据
                continue;
            }
            break;
        }
        MeshData = sbMeshData.ToString();

        #endregion data part of Mesh

        #region Ruler Part

        StringBuilder sbColorRuler = new StringBuilder();

        // Runs only when the data stopped on _ColorRuler. The marker itself is stored, and the
        // section stops at _MeshColor or a blank line.
        if (strLine.Equals("_ColorRuler"))
        {
            sbColorRuler.AppendLine("_ColorRuler");
            while (curLine < totalLine)
            {
                strLine = saFileData[curLine++];
                if (strLine.Equals("_MeshColor") || string.IsNullOrEmpty(strLine))
                {
                    break;
                }
                sbColorRuler.AppendLine(strLine);
            }
        }
        ColorRuler = sbColorRuler.ToString();
        #endregion Ruler Part

        #region Color Part

        StringBuilder sbMeshColor = new StringBuilder();

        // Entered when either loop above stopped on _MeshColor. The line after the marker is
        // always kept, even if blank, before reading on to the next blank line.
        if (strLine.Equals("_MeshColor"))
        {
            sbMeshColor.AppendLine("_MeshColor");
            strLine = saFileData[curLine++];
            sbMeshColor.AppendLine(strLine);
            while (curLine < totalLine)
            {
                strLine = saFileData[curLine++];
                if (string.IsNullOrEmpty(strLine))
                {
                    break;
                }

                sbMeshColor.AppendLine(strLine);
            }
        }
        MeshColor = sbMeshColor.ToString();
        return true;
        #endregion Color Part
    }

    public override string ToString()
    {
        var sb = new StringBuilder(102400);
        sb.AppendLine("Mesh");
        sb.AppendLine($"{StyleFlag} {OtherStyle}");
        sb.AppendLine($"{ZipInfo}");
        // Each section read back ends with its own line break.
        sb.Append(MeshData);
        if (!string.IsNullOrEmpty(ColorRuler))
        {
            sb.Append(ColorRuler);
        }
        if (!string.IsNullOrEmpty(MeshColor))
        {
            sb.Append(MeshColor);
        }
        // The closing blank line matches the terminator that DfdRead consumes at the end of the
        // last section.
        sb.AppendLine();
        return sb.ToString();
    }
}
