/*
 * Builds model parameter file paths; the class is a list of strings, but GetPath ignores the
 * list's contents and only combines its arguments.
 */
using CytoDetectViewer.common;
using System.Collections.Generic;
using System.IO;

namespace CytoDetectViewer.core.model
{
    /// <summary>
    /// モデルパラメータファイルパスリストです
    /// </summary>
    public class ModelParameterPathList : List<string>
    {
        /// <summary>
        /// モデルパラメータファイルパスを取得します。
        /// </summary>
        /// <param name="organName">臓器名</param>
        /// <param name="stainName">染色名</param>
        /// <param name="ideName">IDE名</param>
        /// <returns></returns>
        public string GetPath(string organName, string stainName, string ideName)
        {
            // Example: organ "A", stain "B", IDE "C" give
            // AppModelParameterFolder\A\B\C\ModelParameter.sh; whether the file exists is not
            // checked.
            return Path.Combine(Globals.AppModelParameterFolder, organName, stainName, ideName, "ModelParameter.sh");
        }
    }
}
