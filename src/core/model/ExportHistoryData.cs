using CytoDetectViewer.core.model;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// エクスポート履歴データ
    /// </summary>
    public class ExportHistoryData
    {
        /// <summary>
        /// 日付
        /// </summary>
        public string Date
        {
            // The date is held as text and never parsed or validated here.
            get;
            set;
        }

        /// <summary>
        /// 病院
        /// </summary>
        public string HospitalName
        {
            get;
            set;
        }

        /// <summary>
        /// ユーザ名
        /// </summary>
        public string UserName
        {
            get;
            set;
        }

        /// <summary>
        /// 画像ファイル名
        /// </summary>
        public string ImageName
        {
            get;
            set;
        }

        /// <summary>
        /// No defaults are set, so every property stays null until it is assigned.
        /// </summary>
        public ExportHistoryData()
        { }

    }
}
