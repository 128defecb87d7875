/*
 * Holds save settings with defaults (JPG on, empty date and server path, view mode 0); its
 * parameterless constructor and public read/write properties fit XmlSerializer.
 */
using System.Xml.Serialization;

namespace CytoDetectViewer.core.model
{
    public class AnalyzedSaveData
    {
        public AnalyzedSaveData()
        {
            IsJpg = true;
            Date = string.Empty;
            ServerPath = string.Empty;
            WsiViewMode = 0;
        }

        public bool IsJpg { get; set; }

        public string Date { get; set; }

        public string ServerPath { get; set; }

        public int WsiViewMode { get; set; }
    }
}
