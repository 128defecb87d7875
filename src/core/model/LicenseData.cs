using System;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// ライセンス情報保持クラスです。
    /// </summary>
    [Serializable]
    public class LicenseData
    {
        /// <summary>
        /// マシン識別子
        /// </summary>
        public string UUID { get; set; }

        /// <summary>
        /// ユーザ名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 病院
        /// </summary>
        public string HospitalName { get; set; }

        /// <summary>
        /// 有効日数
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// [Serializable] marks the type for runtime serialization. All properties start null, and
        /// Date holds the valid-days value as text.
        /// </summary>
        public LicenseData()
        { }
    }
}
