using CytoDetectViewer.core.model;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CytoDetectViewer.core.fileio
{
    /// <summary>
    /// Writes the cell counts of a slide to count.txt in its folder, which the main window reads
    /// back for the row details: one UTF-8 line per entry, Name, Number and Ratio tab separated.
    /// </summary>
    public class CountInfoSerializer
    {
        private const string COUNT_FILE_NAME = "count.txt";

        /// <summary>
        /// I/O errors reach the caller.
        /// </summary>
        public void Save(string directoryPath, Dictionary<string, CountData> countInfo)
        {
            using (var writer = new StreamWriter(Path.Combine(directoryPath, COUNT_FILE_NAME), false, Encoding.UTF8))
            {
                foreach (CountData data in countInfo.Values)
                {
                    writer.WriteLine(data.Name + "\t" + data.Number + "\t" + data.Ratio);
                }
            }
        }
    }
}
