/*
 * Reads and writes a script of key <- value assignments in R syntax. Load keeps only the
 * model-related keys, maps the known param names to fixed positions in ParameterList, and appends
 * other param keys as extra parameters. ScriptData is set only after the whole file is read. Save
 * writes paths, model settings, cell selections and parameters from the given model and image
 * data, ending with a source line that loads the portal script from SysPath. Load skips that line
 * and several of the keys Save writes.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using CytoDetectViewer.common;
using CytoDetectViewer.core;
using CytoDetectViewer.core.model;
using CytoDetectViewer.Properties;

namespace CytoDetectViewer.core.fileio
{
    /// <summary>
    /// スクリプトファイルのシリアライズ
    /// </summary>
    public class ScriptSerializer
    {
        // スクリプトファイル名
        const string SCRIPT_FILE_NAME = @"\script.sh";

        /// <summary>
        /// スクリプトデータ
        /// </summary>
        public ScriptData ScriptData { get; set; }

        /// <summary>
        /// スクリプトファイルの読み込み
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool Load(string filePath)
        {
            bool result = false;
            StreamReader sr;

            // Filled locally and assigned to ScriptData only on success, so a failed Load leaves
            // the previous ScriptData in place.
            var scriptData = new ScriptData();

            try
            {
                // ファイル読み込み
                using (sr = new StreamReader(filePath, Encoding.GetEncoding("Shift_JIS")))
                {
                    while (!sr.EndOfStream)
                    {
                        string text = sr.ReadLine();
                        // Only lines that split into exactly two parts on the exact text " <- "
                        // are used. Blank lines, the source line Save writes last, and any line
                        // whose value itself contains " <- " are skipped.
                        string[] items = text.Split(new string[] { " <- " }, StringSplitOptions.None);
                        if (items.Length == 2)
                        {
                            // ""を除去
                            bool isQuote = items[1].Contains("\"");
                            string value = items[1];
                            if (isQuote)
                            {
                                value = items[1].Substring(1, items[1].Length - 2);
                            }

                            // いらない項目は読み飛ばす
                            switch (items[0])
                            {
                                case "WD":
                                    continue;
                                case "IMGD":
                                    continue;
                                case "OutputPath":
                                    continue;
                                case "SysPath":
                                    continue;
                                case "Input":
                                    continue;
                                case "um_per_100pixels":
                                    continue;
                                case "TargetCorrection":
                                    continue;
                                case "Marking":
                                    continue;
                                case "Exclude":
                                    continue;
                                case "StainName":
                                    scriptData.StainName = value;
                                    continue;
                                case "OrganName":
                                    scriptData.OrganName = value;
                                    continue;
                                case "ModelName":
                                    scriptData.ModelName = value;
                                    continue;
                                case "HP_ModelName":
                                    scriptData.HPModelName = value;
                                    continue;
                                case "Trimming":
                                    // int.Parse throws on a non-integer value, and any exception
                                    // makes Load return false.
                                    scriptData.TrimmingSelectIndex = int.Parse(value);
                                    continue;
                                case "Grid_interval":
                                    scriptData.GridInterval = value;
                                    continue;
                                case "paramCutoff":
                                    scriptData.ParamCutoff = value;
                                    continue;
                                case "HistD_W_size":
                                    scriptData.HistSize = value;
                                    continue;
                                case "HistD_W_interval":
                                    scriptData.HistInterval = value;
                                    continue;
                                case "param1":
                                    // The fixed names map to positions 0 to 10 of ParameterList.
                                    // There is no param4, and letters follow param7, so the new
                                    // ScriptData must already hold at least 11 parameters. A
                                    // Double.Parse failure ends the load like any other error.
                                    scriptData.ParameterList[0].Value = Double.Parse(value);
                                    continue;
                                case "param2":
                                    scriptData.ParameterList[1].Value = Double.Parse(value);
                                    continue;
                                case "param3":
                                    scriptData.ParameterList[2].Value = Double.Parse(value);
                                    continue;
                                case "param5":
                                    scriptData.ParameterList[3].Value = Double.Parse(value);
                                    continue;
                                case "param6":
                                    scriptData.ParameterList[4].Value = Double.Parse(value);
                                    continue;
                                case "param7":
                                    scriptData.ParameterList[5].Value = Double.Parse(value);
                                    continue;
                                case "paramB":
                                    scriptData.ParameterList[6].Value = Double.Parse(value);
                                    continue;
                                case "paramC":
                                    scriptData.ParameterList[7].Value = Double.Parse(value);
                                    continue;
                                case "paramD":
                                    scriptData.ParameterList[8].Value = Double.Parse(value);
                                    continue;
                                case "paramE":
                                    scriptData.ParameterList[9].Value = Double.Parse(value);
                                    continue;
                                case "paramF":
                                    scriptData.ParameterList[10].Value = Double.Parse(value);
                                    continue;
                                default:
                                    break;
                            }

                            // カスタマイズパラメータ
                            if (items[0].StartsWith("param"))
                            {
                                ParameterData parameter = new ParameterData();
                                var index = 60 + scriptData.ParameterList.Count;
                                if (index < 122)
                                {
                                    parameter.No = Convert.ToChar(index).ToString();
                            double pValue = parameter.Value;
                            Double.TryParse(value, out pValue);
                            parameter.Value = pValue;
                                    scriptData.ParameterList.Add(parameter);
                                }
                            }

                        }
                    }

                    result = true;
                    this.ScriptData = scriptData;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message, e);
            }

            return result;
        }

        /// <summary>
        /// スクリプトデータをファイル出力
        /// </summary>
        /// <returns></returns>
        public bool Save(string analyzeFolderName, ImageTableData imageTableData, ModelParameter modelParameter, double accuracy, string organName, string stainName)
        {
            // Exceptions are not caught here, unlike Load, so I/O errors reach the caller.
            // The file name is appended with its leading backslash, so DirectoryPath must not end
            // with a separator.
            string filePath = imageTableData.DirectoryPath + SCRIPT_FILE_NAME;

            // ファイル生成
            using (FileStream fs = File.Create(filePath))
            {
                // File.Create creates or empties the file, and its handle is released before the
                // StreamWriter reopens the same path with append set to false.
                if (fs != null)
                    fs.Close();
            }

            // ファイル書き込み
            // Shift_JIS, as Load reads it.
            using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.GetEncoding("Shift_JIS")))
            {
                // WD, IMGD, OutputPath
                string WD = "/" + analyzeFolderName + "/" + System.IO.Path.GetFileName(imageTableData.DirectoryName) + "/";
                // WD is "/" + analyzeFolderName + "/" + directory name + "/", as in the request
                // that TCPConnect.SendMessage sends: with "run1" and "2024.05.01-003" it is
                // "/run1/2024.05.01-003/". The same path is used for WD, IMGD and OutputPath.
                this.WriteStringValue(sw, "WD", WD);
                this.WriteStringValue(sw, "IMGD", WD);
                this.WriteStringValue(sw, "OutputPath", WD);
                // スクリプトからサーバ共通設定ファイルへの相対パス
                this.WriteStringValue(sw, "SysPath", Settings.Default.ServerSystemPath);
                // This blank line splits on " <- " into a single part, so Load skips it.
                sw.WriteLine();

                this.WriteStringValue(sw, "Input", imageTableData.FileName);
                this.WriteStringValue(sw, "StainName", stainName);
                this.WriteStringValue(sw, "OrganName", organName);
                // WriteValue writes the value unquoted and serves numbers and c(...)
                // expressions alike. WriteStringValue wraps the value in double quotes as is, so
                // such a value must not itself contain a double quote.
                this.WriteValue(sw, "um_per_100pixels", accuracy.ToString());
                
                // The HistD_W_size and HistD_W_interval lines are left out when empty, and Load
                // then keeps ScriptData's own values for them.
                if (!string.IsNullOrEmpty(modelParameter.HistSize))
                {
                    this.WriteValue(sw, "HistD_W_size", modelParameter.HistSize);
                }
                
                if (!string.IsNullOrEmpty(modelParameter.HistInterval))
                {
                    this.WriteValue(sw, "HistD_W_interval", modelParameter.HistInterval);
                }


                // ModelName
                this.WriteStringValue(sw, "ModelName", modelParameter.ModelName);

                // HP_ModelName
                this.WriteStringValue(sw, "HP_ModelName", modelParameter.HPModelName);

                // MeanImage
                if (string.IsNullOrEmpty(modelParameter.MeanImageFileName))
                {
                    this.WriteStringValue(sw, "MeanImage", "mean_image.jpg");
                }
                else
                {
                    this.WriteStringValue(sw, "MeanImage", modelParameter.MeanImageFileName);
                }

                // Trimming
                this.WriteValue(sw, "Trimming", modelParameter.TrimmingSelectIndex.ToString());

                // Written unquoted, exactly as ModelParameter holds it.
                this.WriteValue(sw, "Grid_interval", modelParameter.GridInterval);
                // Trimming and TargetCorrection are both written as integers, but Load reads back
                // only Trimming.
                this.WriteValue(sw, "TargetCorrection", modelParameter.TargetCorrectionIndex.ToString());

                // Marking
                var marking = string.Empty;

                var count = 0;
                var markingCells = new System.Collections.ObjectModel.ObservableCollection<core.model.CheckCellData>();
                // Checked cells are collected only when organName is non-empty and MarkingList
                // exists. Otherwise count stays 0 and Marking is written as 0.
                if ((!string.IsNullOrEmpty(organName)) && (modelParameter.MarkingList != null))
                {
                    foreach (var markingCell in modelParameter.MarkingList)
                    {
                        if (markingCell.Check)
                        {
                            count++;
                            markingCells.Add(markingCell);
                        }
                    }
                }

                if (count == 0)
                {
                    marking = "0";
                }
                else
                {
                    // Each checked name is quoted and followed by a comma, and the final comma is
                    // cut before the closing parenthesis, so cells A and B give c("A","B").
                    marking = "c(";
                    foreach (var markingCell in markingCells)
                    {
                        if (markingCell.Check)
                        {
                            marking += "\"" + markingCell.CellName + "\",";
                        }
                    }
                    marking = marking.Substring(0, marking.Length - 1);
                    marking += ")";
                }
                this.WriteValue(sw, "Marking", marking);

                // Exclude
                var exclude = string.Empty;

                // Exclude repeats the Marking steps on ExcludeList, reusing count with a fresh
                // collection. It writes 0 when nothing is checked or organName is empty.
                count = 0;
                markingCells = new System.Collections.ObjectModel.ObservableCollection<core.model.CheckCellData>();
                if ((!string.IsNullOrEmpty(organName)) && (modelParameter.ExcludeList != null))
                {
                    foreach (var markingCell in modelParameter.ExcludeList)
                    {
                        if (markingCell.Check)
                        {
                            count++;
                            markingCells.Add(markingCell);
                        }
                    }
                }
                if (count == 0)
                {
                    exclude = "0";
                }
                else
                {
                    exclude = "c(";
                    foreach (var markingCell in markingCells)
                    {
                        if (markingCell.Check)
                        {
                            exclude += "\"" + markingCell.CellName + "\",";
                        }
                    }
                    exclude = exclude.Substring(0, exclude.Length - 1);
                    exclude += ")";
                }
                this.WriteValue(sw, "Exclude", exclude);

                // wsiモード
                this.WriteValue(sw, "WSI_ViewMode", modelParameter.Wsi);

                // カットオフ値
                this.WriteValue(sw, "paramCutoff", modelParameter.ParamCutoff);

                // カスタマイズパラメータ
                foreach (var parameter in modelParameter.ParameterList)
                {
                    // Each parameter is written as param followed by its No, so a parameter whose
                    // No is 1 becomes param1, which Load maps back to position 0. Value.ToString
                    // uses the current culture, as Double.Parse in Load does.
                    this.WriteValue(sw, "param" + parameter.No, parameter.Value.ToString());
                }

                // ポータルのFileName
                var portalFileName = modelParameter.PortalFileName;
                // When the model gives no portal file name, the default portal script name is
                // used.
                if (string.IsNullOrEmpty(portalFileName))
                    portalFileName = "CytoDetect_portal.dl";

                // source(paste(SysPath, "/", portalFileName, sep=""))
                sw.WriteLine("source(paste(SysPath, \"/\", \"" + portalFileName + "\" , sep=\"\"))");
            }

            // Reached only if nothing threw; this method has no false return.
            return true;
        }

        /// <summary>
        /// Stringを書き込み
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void WriteStringValue(StreamWriter sw, string key, string value)
        {
            // String concatenation turns a null value into an empty string, giving key <- "".
            sw.WriteLine(key + " <- \"" + value + "\"");
        }

        /// <summary>
        /// 値を書き込み
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        private void WriteValue(StreamWriter sw, string key, string value)
        {
            // A null value leaves the right-hand side empty, so the line ends right after the
            // arrow.
            sw.WriteLine(key + " <- " + value);
        }
    }
}
