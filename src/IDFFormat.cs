using System.Collections.Generic;
using System.Data;


namespace DfdIO
{
    /// <summary>
    /// Column order of line records: name first or coordinates first, with or without Z.
    /// </summary>
    public enum LineDataFormat
    {
        NameXY = 0,
        NameXYZ = 1,
        XYName = 2,
        XYZName = 3
    }
    public enum LineTypeEnum
    {
        Original = 0,
        Close = 1,
        Bezier = 2
    }
    /// <summary>
    /// Point record layouts; each step adds one trailing field after Name, X and Y.
    /// </summary>
    public enum PointDataFormat
    {
        NameXY = 0,
        NameXYZ = 1,
        NameXYZL = 2,
        NameXYZLL = 3,
    }
    interface IDFFormat
    {
        /// <summary>
        /// 生成文本信息
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        List<DfLine> GetLineList(string dataString);

        /// <summary>
        /// 从数据库字符串生成文本 
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        List<DfLine> GetLineListFromData(string dataString);

        /// <summary>
        /// 从数据库表生成文本 
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        List<DfLine> GetLineListFromData(DataTable dataTable);

        /// <summary>
        /// 生成文本信息
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        List<DfPoint> GetPointList(string dataString);

        /// <summary>
        /// 从数据库字符串生成文本 
        /// </summary>
        /// <param name="dataString"></param>
        /// <returns></returns>
        List<DfPoint> GetPointListFromData(string dataString);

        /// <summary>
        /// 从数据库表生成文本 
        /// </summary>
        /// <param name="dataTable"></param>
        /// <returns></returns>
        List<DfPoint> GetPointListFromData(DataTable dataTable);
    }
}
