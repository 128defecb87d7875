/*
 * Maps between a fixed set of five lowercase pin color names and WPF Colors in both directions.
 * Two private lists, aligned by index, define the pairs. Each lookup direction builds its
 * dictionary from them on first use and reuses it afterwards. Failed lookups, including unknown
 * keys, fall back to white.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// ピンの色変換です
    /// </summary>
    public class PinColorConverter
    {
        /// <summary>
        /// 色名リスト
        /// </summary>
        public static List<string> ColorNames
        {
            get
            {
                // Returns the live list, so changes made through it reach the dictionaries only if
                // made before the first lookup builds them.
                return colorNames;
            }

        }

        /// <summary>
        /// 色リスト
        /// </summary>
        public static List<Color> ColorValues
        {
            get
            {
                return colorValues;
            }
        }

        /// <summary>
        /// 色名
        /// </summary>
        private static List<string> colorNames = new List<string>()
        {
            "red",
            "green",
            "blue",
            "yellow",
            "orange",
        };

        /// <summary>
        /// 色リスト
        /// </summary>
        private static List<Color> colorValues = new List<Color>()
        {
            Colors.Red,
            Colors.Green,
            Colors.Blue,
            Colors.Yellow,
            Colors.Orange
        };

        /// <summary>
        /// 名称から色を取得します
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns>色</returns>
        public static Color FromName(string name)
        {
            try
            {
                // The name is lowercased before lookup, so "Blue" finds Colors.Blue; a null name
                // throws inside the try and, like a missing key, ends in the white fallback.
                return GetNameToValue()[name.ToLower()];
            }
            catch (System.Exception)
            {
                // 見つからない場合白で返す
                return Colors.White;
            }
        }

        /// <summary>
        /// 色から名称を取得します
        /// </summary>
        /// <param name="value">色</param>
        /// <returns>色名称</returns>
        public static string ToName(Color value)
        {
            try
            {
                // Colors are compared by value, so any Color equal to Colors.Red maps to "red";
                // Colors.White is not in the lists and yields "white" only through the fallback.
                return GetValueToName()[value];
            }
            catch (System.Exception)
            {
                // 見つからない場合白で返す
                return "white";
            }
        }


        /// <summary>
        /// 名称から色へのディクショナリ
        /// </summary>
        private static Dictionary<string, Color> nameToValue;

        /// <summary>
        /// 色から名称へのディクショナリ
        /// </summary>
        private static Dictionary<Color, string> valueToName;

        /// <summary>
        /// 名称から色へのディクショナリを取得します。
        /// 初回のみ生成します。
        /// </summary>
        /// <returns>名称から色へのディクショナリ</returns>
        private static Dictionary<string, Color> GetNameToValue()
        {
            // null ならば生成
            if (nameToValue == null)
            {
                nameToValue = new Dictionary<string, Color>();
                // Pairs are taken by shared index, so colorValues must be at least as long as
                // colorNames, and names must be distinct because Add rejects duplicate keys.
                for (int i = 0; i < colorNames.Count; i ++)
                {
                    nameToValue.Add(colorNames[i], colorValues[i]);
                }
            }

            return nameToValue;
        }

        /// <summary>
        /// 色から名称へのディクショナリを取得します。
        /// 初回のみ生成します。
        /// </summary>
        /// <returns>色から名称へのディクショナリ</returns>
        private static Dictionary<Color, string> GetValueToName()
        {
            // null ならば生成
            if (valueToName == null)
            {
                valueToName = new Dictionary<Color, string>();
                for (int i = 0; i < colorValues.Count; i++)
                {
                    valueToName.Add(colorValues[i], colorNames[i]);
                }
            }

            return valueToName;
        }



    }
}
