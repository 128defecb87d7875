/*
 * A list of cell-name records that converts between the English, Japanese and abbreviated forms of
 * a name. Each Trans method scans the list in order and compares its argument with one field of
 * each record using case-sensitive string Equals. It then returns another field of the first
 * matching record, or an empty string when nothing matches.
 */
using System.Collections.ObjectModel;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// 細胞名データリスト
    /// </summary>
    public class CellNameDataList : ObservableCollection<CellNameData>
    {

        /// <summary>
        /// データの追加
        /// </summary>
        /// <param name="data">追加するデータ</param>
        public void AddData(CellNameData data)
        {
            Add(data);
        }

        /// <summary>
        /// データの削除
        /// </summary>
        /// <param name="data">削除するデータ</param>
        public void RemoveData(CellNameData data)
        {
            Remove(data);
        }

        /// <summary>
        /// データの変更
        /// </summary>
        public void ChangeData(CellNameData data)
        {
        }

        /// <summary>
        /// 英名→和名変換
        /// </summary>
        /// <param name="english">英名</param>
        /// <returns>和名</returns>
        public string TransEnToJp(string english)
        {
            
            string japanese = string.Empty;
            // If several records share the English name, the earliest one wins because of the
            // break. A null english throws NullReferenceException, since Equals is called on it.
            foreach (var c in this)
            {
                if (english.Equals(c.English))
                {
                    japanese = c.Japanese;
                    break;
                }
            }
            return japanese;
        }

        /// <summary>
        /// 英名→略称変換
        /// </summary>
        public string TransEnToAb(string english)
        {
            
            // Same lookup as TransEnToJp but returning Abbreviation; a matched record with a null
            // Abbreviation yields null rather than the empty default.
            string abbreviation = string.Empty;
            foreach (var c in this)
            {
                if (english.Equals(c.English))
                {
                    abbreviation = c.Abbreviation;
                    break;
                }
            }
            return abbreviation;
        }

        /// <summary>
        /// 和名→英名変換
        /// </summary>
        /// <param name="japanese">和名</param>
        /// <returns>英名</returns>
        public string TransJpToEn(string japanese)
        {
            
            string english = string.Empty;
            foreach (var c in this)
            {
                // A record whose Japanese is null never matches, because Equals with a null
                // argument is false.
                if (japanese.Equals(c.Japanese))
                {
                    english = c.English;
                    break;
                }
            }
            return english;
        }

        /// <summary>
        /// 和名→略称変換
        /// </summary>
        public string TransJpToAb(string japanese)
        {
            
            string abbreviation = string.Empty;
            foreach (var c in this)
            {
                if (japanese.Equals(c.Japanese))
                {
                    abbreviation = c.Abbreviation;
                    break;
                }
            }
            return abbreviation;
        }

        /// <summary>
        /// 略称→英名変換
        /// </summary>
        /// <param name="abbreviation">略称</param>
        /// <returns>英名</returns>
        public string TransAbToEn(string abbreviation)
        {
            
            string english = string.Empty;
            foreach (var c in this)
            {
                // With duplicate abbreviations, the first record in list order decides the result
                // of both abbreviation-keyed lookups.
                if (abbreviation.Equals(c.Abbreviation))
                {
                    english = c.English;
                    break;
                }
            }
            return english;
        }

        /// <summary>
        /// 略称→和名変換
        /// </summary>
        /// <param name="abbreviation">略称</param>
        /// <returns>和名</returns>
        public string TransAbToJp(string abbreviation)
        {
            
            string japanese = string.Empty;
            foreach (var c in this)
            {
                if (abbreviation.Equals(c.Abbreviation))
                {
                    japanese = c.Japanese;
                    break;
                }
            }
            return japanese;
        }

    }
}
