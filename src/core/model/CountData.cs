/*
 * Holds one counted item: its label, its count and its ratio kept as preformatted text. The
 * constructor sets empty strings and zero, so no property starts out null.
 */
namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// カウント内容を保持するクラスです
    /// </summary>
    public class CountData
    {
        public CountData()
        {
            Name   = string.Empty;
            Number = 0;
            Ratio  = string.Empty;
        }

        /// <summary>
        /// 項目名
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// カウント数
        /// </summary>
        public int Number
        {
            get;
            set;
        }

        /// <summary>
        /// 割合
        /// </summary>
        public string Ratio
        {
            get;
            set;
        }
    }
}
