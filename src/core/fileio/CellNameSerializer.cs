using CytoDetectViewer.common;
using CytoDetectViewer.core.model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CytoDetectViewer.core.fileio
{
    /// <summary>
    /// One cell-name list per organ, in a file named after the organ. Each line is one cell name,
    /// tab separated: English, Japanese, abbreviation, the three language flags, numeric key,
    /// upper, lower and pin colour. Empty trailing columns may be missing and keep the defaults.
    /// </summary>
    public class CellNameSerializer
    {
        private const string FILE_PATTERN = "*.txt";

        public Dictionary<string, CellNameDataList> organToCellNameList = new Dictionary<string, CellNameDataList>();

        public CellNameDataList cellNameDataList = new CellNameDataList();

        /// <summary>
        /// Reads every organ file of the folder; a missing folder throws.
        /// </summary>
        public void LoadDirectory(string folder)
        {
            organToCellNameList = new Dictionary<string, CellNameDataList>();
            foreach (string file in Directory.GetFiles(folder, FILE_PATTERN))
            {
                Load(file);
                organToCellNameList[Path.GetFileNameWithoutExtension(file)] = cellNameDataList;
            }
        }

        private void Load(string filePath)
        {
            var list = new CellNameDataList();
            using (var reader = new CsvFileReader(filePath, Encoding.UTF8) { Separator = '\t' })
            {
                var row = new CsvRow();
                while (!reader.EndOfStream)
                {
                    // An empty line holds no cell name and is skipped.
                    if (!reader.ReadRow(row))
                    {
                        continue;
                    }
                    var data = new CellNameData();
                    data.English = Column(row, 0);
                    data.Japanese = Column(row, 1);
                    data.Abbreviation = Column(row, 2);
                    data.CheckEn = Column(row, 3) == bool.TrueString;
                    data.CheckJp = Column(row, 4) == bool.TrueString;
                    data.CheckAb = Column(row, 5) == bool.TrueString;
                    data.NumericText = Column(row, 6);
                    data.Upper = Column(row, 7);
                    data.Lower = Column(row, 8);
                    data.ColorText = Column(row, 9);
                    list.Add(data);
                }
            }
            cellNameDataList = list;
        }

        public bool Save(string filePath)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                using (var writer = new CsvFileWriter(filePath, Encoding.UTF8) { Separator = '\t' })
                {
                    foreach (CellNameData data in cellNameDataList)
                    {
                        writer.WriteRow(new CsvRow()
                        {
                            data.English, data.Japanese, data.Abbreviation,
                            data.CheckEn.ToString(), data.CheckJp.ToString(), data.CheckAb.ToString(),
                            data.NumericText, data.Upper, data.Lower, data.ColorText
                        });
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message, e);
                return false;
            }
        }

        private static string Column(CsvRow row, int index)
        {
            return index < row.Count ? row[index] : string.Empty;
        }
    }
}
