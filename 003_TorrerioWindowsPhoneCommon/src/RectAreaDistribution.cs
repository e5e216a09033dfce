namespace Torrerio.WindowsPhone.Common
{
    /// <summary>
    /// 相对于一个矩形,目标点所在位置表达 
    /// </summary>
    public enum RectAreaDistribution
    {
        /// <summary>
        /// Values are powers of two, so Top and Left, for example, can be combined as flags.
        /// </summary>
        OutScope = 0,
           Top = 1,
           Bottom = 2,
           Left =4,
           Right = 8,
    }
}
