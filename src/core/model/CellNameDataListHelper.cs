/*
 * Converts cell names between English and the chosen display encoding using the entries of a
 * CellNameDataList, and looks up an entry's pin color by English name. Both conversion methods
 * follow one pattern. English and any unhandled encoding pass the name through. Japanese and
 * abbreviation delegate to the list's translation methods, with NameOrAnother falling back to the
 * input. Mixed mode scans the entries and lets per-entry flags choose the form. Names not found in
 * the list come back unchanged, so callers get a string back rather than a lookup failure.
 * CellColorInEnglish relies on PinColorConverter to turn stored color text into a Color.
 */
using System.Windows.Media;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// 細胞名データリストのヘルパークラスです
    /// </summary>
    public class CellNameDataListHelper
    {
        /// <summary>
        /// 英語から細胞名を取得します
        /// </summary>
        /// <param name="nameDataList">細胞名データリスト</param>
        /// <param name="cytoEncoding">細胞名表示エンコード</param>
        /// <param name="nameInEnglish">英語名</param>
        /// <returns>細胞名</returns>
        public static string CellNameInEncoding(
            CellNameDataList nameDataList, Annotation.CytoEncoding cytoEncoding, string nameInEnglish)
        {
            // 以下の場合は細胞名を素通しで返す
            // ・自動細胞名
            // ・存在しない細胞名

            // 自動
            if (cytoEncoding == Annotation.CytoEncoding.Mixed)
            {
                // 存在するかチェック
                foreach (CellNameData nameData in nameDataList)
                {
                    // 存在した
                    if (string.Equals(nameData.English, nameInEnglish))
                    {
                        // In Mixed mode the first entry whose English name matches decides,
                        // with its flags tried in the order English, Japanese, abbreviation. An
                        // entry with no flag set is skipped, and the search goes on to later
                        // entries.
                        if (nameData.CheckEn)
                        {
                            return nameInEnglish;
                        }
                        else if (nameData.CheckJp)
                        {
                            // If the list's Japanese translation comes back null or empty, the
                            // English name is shown instead.
                            return NameOrAnother(nameDataList.TransEnToJp(nameInEnglish), nameInEnglish);
                        }
                        else if (nameData.CheckAb)
                        {
                            return NameOrAnother(nameDataList.TransEnToAb(nameInEnglish), nameInEnglish);
                        }
                    }
                }

                // 存在しない場合はそのまま返す
                return nameInEnglish;
            }

            // 英語
            if (cytoEncoding == Annotation.CytoEncoding.English)
            {
                return nameInEnglish;
            }
            // 日本語
            else if (cytoEncoding == Annotation.CytoEncoding.Japanese)
            {
                // If TransEnToJp yields null or empty for this name, NameOrAnother returns the
                // English input unchanged.
                return NameOrAnother(nameDataList.TransEnToJp(nameInEnglish), nameInEnglish);
            }
            // 省略名
            else if (cytoEncoding == Annotation.CytoEncoding.Abbreviation)
            {
                return NameOrAnother(nameDataList.TransEnToAb(nameInEnglish), nameInEnglish);
            }
            // トーカライズ
            else
            {
                // Any encoding other than the four handled above returns the name exactly as
                // given.
                return nameInEnglish;
            }
        }

        /// <summary>
        /// 細胞名を英語に変換します
        /// </summary>
        /// <param name="nameDataList">細胞名データリスト</param>
        /// <param name="cytoEncoding">細胞名エンコード</param>
        /// <param name="nameInEncoding">エンコーディングされた細胞名</param>
        /// <returns>英語細胞名</returns>
        public static string CellNameInEnglish(
            CellNameDataList nameDataList, Annotation.CytoEncoding cytoEncoding, string nameInEncoding)
        {
            // 以下の場合は細胞名を素通しで返す
            // ・自動細胞名
            // ・存在しない細胞名

            // 自動
            if (cytoEncoding == Annotation.CytoEncoding.Mixed)
            {
                // 存在するかチェック
                foreach (CellNameData nameData in nameDataList)
                {
                    // 英語でチェック
                    if (nameData.CheckEn)
                    {
                        // 存在した
                        if (string.Equals(nameInEncoding, nameData.English))
                        {
                            // In Mixed mode each entry is compared only against the one field
                            // chosen by its first set flag (English, then Japanese, then
                            // abbreviation); on a mismatch the loop moves on to the next entry
                            // rather than trying that entry's other fields.
                            return nameInEncoding;
                        }
                    }
                    // 日本語でチェック
                    else if (nameData.CheckJp)
                    {
                        // 存在した
                        if (string.Equals(nameInEncoding, nameData.Japanese))
                        {
                            // The matched Japanese name is translated back through the list and
                            // that result is returned as is, without the NameOrAnother fallback
                            // used in the non-Mixed branches.
                            return nameDataList.TransJpToEn(nameInEncoding);
                        }
                    }
                    // 略称でチェック
                    else if (nameData.CheckAb)
                    {
                        // 存在した
                        if (string.Equals(nameInEncoding, nameData.Abbreviation))
                        {
                            return nameDataList.TransAbToEn(nameInEncoding);
                        }
                    }
                }

                // 存在しない場合はそのまま返す
                return nameInEncoding;
            }

            // 英語
            if (cytoEncoding == Annotation.CytoEncoding.English)
            {
                return nameInEncoding;
            }
            // 日本語
            else if (cytoEncoding == Annotation.CytoEncoding.Japanese)
            {
                // Example: a Japanese name with no entry makes TransJpToEn give null or empty, so
                // the Japanese input itself is returned.
                return NameOrAnother(nameDataList.TransJpToEn(nameInEncoding), nameInEncoding);
            }
            // 省略名
            else if (cytoEncoding == Annotation.CytoEncoding.Abbreviation)
            {
                return NameOrAnother(nameDataList.TransAbToEn(nameInEncoding), nameInEncoding);
            }
            // トーカライズ
            else
            {
                return nameInEncoding;
            }
        }


        /// <summary>
        /// 指定文字列を返しますが、文字列が未定義であれば、別の文字列を返します。
        /// </summary>
        /// <param name="name">希望される文字列</param>
        /// <param name="anotherName">別の文字列</param>
        /// <returns>文字列</returns>
        private static string NameOrAnother(string name, string anotherName)
        {
            // Null and empty are treated alike, so both an absent translation and a blank one fall
            // back to anotherName.
            if (string.IsNullOrEmpty(name))
            {
                return anotherName;
            }
            else
            {
                return name;
            }
        }

        /// <summary>
        /// 英語細胞名からレンダー色を取得します。存在しない場合は、指定既定色を返します。
        /// </summary>
        /// <param name="nameDataList">細胞名データリスト</param>
        /// <param name="nameInEnglish">英語細胞名</param>
        /// <param name="defaultColor">指定既定色</param>
        /// <returns>色</returns>
        public static Color CellColorInEnglish(
            CellNameDataList nameDataList, string nameInEnglish, Color defaultColor)
        {
            // 細胞名から色を取得して返す
            foreach (CellNameData nameData in nameDataList)
            {
                // Only the first entry with this English name is used; later entries with the same
                // name are ignored even if they carry a color.
                if (string.Equals(nameData.English, nameInEnglish))
                {
                    // Blank color text means no color was assigned, so the caller's default is
                    // returned rather than FromName's white.
                    if (string.IsNullOrEmpty(nameData.ColorText))
                    {
                        return defaultColor;
                    }

                    // FromName lowercases the text, so "Red" gives Colors.Red, while an unknown
                    // text such as "purple" gives Colors.White, not defaultColor.
                    return PinColorConverter.FromName(nameData.ColorText);
                }
            }

            return defaultColor;
        }

    }
}
