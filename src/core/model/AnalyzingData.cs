namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// 解析情報
    /// </summary>
    public class AnalyzingData
    {
        /// <summary>
        /// No default value; stays null until assigned.
        /// </summary>
        public string user { get; set; }        // 解析ユーザ
    }

}
