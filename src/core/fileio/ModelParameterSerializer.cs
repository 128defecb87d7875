/*
 * Reads and writes a model's parameters as a text file of key/value lines. Save writes the fixed
 * keys, then the two name lists and the two cell lists, then one paramN line per ParameterList
 * row. Load parses the same keys back into a fresh ModelParameter and stores it only when the
 * whole file was read without error. Quote, Unquote, Items and ReadCellList form the small quoting
 * and list syntax that both directions share.
 */
using CytoDetectViewer.common;
using CytoDetectViewer.core.model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

namespace CytoDetectViewer.core.fileio
{
    /// <summary>
    /// A model's parameters in ModelParameter.sh, one "name &lt;- value" line each, as in the
    /// analysis script. Name lists are written as c("a","b") and cell lists as
    /// c("A"=TRUE,"B"=FALSE), the flag being the cell's check.
    /// </summary>
    public class ModelParameterSerializer
    {
        /// <summary>
        /// The parameters read by the last successful Load.
        /// </summary>
        public ModelParameter ModelParameter { get; set; }

        /// <summary>
        /// Exceptions are not caught, so I/O errors reach the caller.
        /// </summary>
        public bool Save(string filePath, ModelParameter parameter)
        {
            // Save and Load both use Shift_JIS, so a file written in another encoding does not
            // read back the same. The false argument overwrites any earlier file.
            using (var sw = new StreamWriter(filePath, false, Encoding.GetEncoding("Shift_JIS")))
            {
                WriteValue(sw, "ModelName", Quote(parameter.ModelName));
                WriteValue(sw, "HP_ModelName", Quote(parameter.HPModelName));
                WriteValue(sw, "PortalFileName", Quote(parameter.PortalFileName));
                WriteValue(sw, "MeanImage", Quote(parameter.MeanImageFileName));
                WriteValue(sw, "Grid_interval", Quote(parameter.GridInterval));
                WriteValue(sw, "paramCutoff", Quote(parameter.ParamCutoff));
                WriteValue(sw, "HistD_W_size", Quote(parameter.HistSize));
                WriteValue(sw, "HistD_W_interval", Quote(parameter.HistInterval));
                WriteValue(sw, "WSI_ViewMode", Quote(parameter.Wsi));
                // The two indices are written bare, not quoted, because Load reads them with
                // int.Parse.
                WriteValue(sw, "Trimming", parameter.TrimmingSelectIndex.ToString());
                WriteValue(sw, "TargetCorrection", parameter.TargetCorrectionIndex.ToString());
                // Example: names a and b give c("a","b"); an empty list gives c(), which Items
                // reads back as no items.
                WriteValue(sw, "TrimmingNameList", "c(" + string.Join(",", parameter.TrimmingNameList.Select(Quote)) + ")");
                WriteValue(sw, "TargetCorrectionList", "c(" + string.Join(",", parameter.TargetCorrectionList.Select(Quote)) + ")");
                WriteValue(sw, "Marking", CellList(parameter.MarkingList));
                WriteValue(sw, "Exclude", CellList(parameter.ExcludeList));
                foreach (var data in parameter.ParameterList)
                {
                    // The R format writes a double that parses back to the same value, so a row
                    // with No "3" and value 0.1 becomes param3 <- 0.1.
                    WriteValue(sw, "param" + data.No, data.Value.ToString("R"));
                }
            }
            // Always true; a failed write surfaces as an exception instead.
            return true;
        }

        /// <summary>
        /// Starts from a new ModelParameter, so a missing line keeps its default. A parameter
        /// whose No is not among the fixed rows is added as an extra row. Any error returns false
        /// and leaves ModelParameter unchanged.
        /// </summary>
        public bool Load(string filePath)
        {
            var parameter = new ModelParameter();
            try
            {
                foreach (string line in File.ReadAllLines(filePath, Encoding.GetEncoding("Shift_JIS")))
                {
                    // Only lines with exactly one " <- " separator are used. Blank lines, other
                    // text, and a value that itself contains the separator give a different count
                    // and are skipped.
                    string[] items = line.Split(new string[] { " <- " }, StringSplitOptions.None);
                    if (items.Length != 2)
                    {
                        continue;
                    }
                    string value = items[1];
                    switch (items[0])
                    {
                        case "ModelName": parameter.ModelName = Unquote(value); break;
                        case "HP_ModelName": parameter.HPModelName = Unquote(value); break;
                        case "PortalFileName": parameter.PortalFileName = Unquote(value); break;
                        case "MeanImage": parameter.MeanImageFileName = Unquote(value); break;
                        case "Grid_interval": parameter.GridInterval = Unquote(value); break;
                        case "paramCutoff": parameter.ParamCutoff = Unquote(value); break;
                        case "HistD_W_size": parameter.HistSize = Unquote(value); break;
                        case "HistD_W_interval": parameter.HistInterval = Unquote(value); break;
                        case "WSI_ViewMode": parameter.Wsi = Unquote(value); break;
                        // A value that is not an integer throws here, which sends the whole load
                        // to the catch below.
                        case "Trimming": parameter.TrimmingSelectIndex = int.Parse(value); break;
                        case "TargetCorrection": parameter.TargetCorrectionIndex = int.Parse(value); break;
                        case "TrimmingNameList": parameter.TrimmingNameList = new ObservableCollection<string>(Items(value).Select(Unquote)); break;
                        case "TargetCorrectionList": parameter.TargetCorrectionList = new ObservableCollection<string>(Items(value).Select(Unquote)); break;
                        case "Marking": parameter.MarkingList = ReadCellList(value); break;
                        case "Exclude": parameter.ExcludeList = ReadCellList(value); break;
                        // paramCutoff has its own case above, so it never reaches this branch.
                        // Other keys that do not start with param are ignored.
                        default:
                            if (items[0].StartsWith("param"))
                            {
                                // The rest of the key is the row number as text, so param12 gives
                                // No "12".
                                string no = items[0].Substring("param".Length);
                                var data = parameter.ParameterList.FirstOrDefault(x => x.No == no);
                                if (data == null)
                                {
                                    data = new ParameterData { No = no };
                                    parameter.ParameterList.Add(data);
                                }
                                // A repeated key overwrites the row's earlier value, so the last
                                // line wins.
                                data.Value = double.Parse(value);
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message, e);
                return false;
            }
            this.ModelParameter = parameter;
            return true;
        }

        private static void WriteValue(StreamWriter sw, string key, string value)
        {
            sw.WriteLine(key + " <- " + value);
        }

        private static string Quote(string value)
        {
            return "\"" + value + "\"";
        }

        private static string Unquote(string value)
        {
            // Trim strips every leading and trailing quote mark, so "a" gives a and a bare a stays
            // a.
            return value.Trim('"');
        }

        private static string CellList(ObservableCollection<CheckCellData> cells)
        {
            return "c(" + string.Join(",", cells.Select(x => Quote(x.CellName) + "=" + (x.Check ? "TRUE" : "FALSE"))) + ")";
        }

        /// <summary>
        /// The items of c(...), empty for c().
        /// </summary>
        private static IEnumerable<string> Items(string value)
        {
            // Drops the leading c( and the closing parenthesis. c("a","b") has length 10, so the
            // inner text starts at index 2 and is 7 characters long: "a","b".
            string inner = value.Substring("c(".Length, value.Length - "c()".Length);
            return inner.Length == 0 ? new string[0] : inner.Split(',');
        }

        private static ObservableCollection<CheckCellData> ReadCellList(string value)
        {
            var cells = new ObservableCollection<CheckCellData>();
            foreach (string item in Items(value))
            {
                // The last = splits the name from the flag. In "A"=TRUE the separator is at 3, the
                // name unquotes to A, and only the exact text TRUE sets Check.
                int separator = item.LastIndexOf('=');
                cells.Add(new CheckCellData { CellName = Unquote(item.Substring(0, separator)), Check = item.Substring(separator + 1) == "TRUE" });
            }
            return cells;
        }
    }
}
