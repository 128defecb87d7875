/*
 * Round-trips the two file serializers through temporary folders. Counts saved by
 * CountInfoSerializer must read back from count.txt as tab-separated name, number and ratio lines.
 * A ModelParameter saved and then loaded by ModelParameterSerializer, and one built by its copy
 * constructor, must serialize to the same XML as the source object.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using CytoDetectViewer.core.fileio;
using CytoDetectViewer.core.model;
using Xunit;

namespace CytoDetectViewer.Tests
{
    public class SerializerTests
    {
        /// <summary>
        /// Each call gives a test its own randomly named folder, so tests never read each other's
        /// files.
        /// </summary>
        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void CountFileLinesSplitIntoNameNumberAndRatio()
        {
            string folder = NewFolder();
            // The non-ASCII name checks that the text survives a UTF-8 save and read.
            var counts = new Dictionary<string, CountData>
            {
                { "Neutrophil", new CountData { Name = "Neutrophil", Number = 3, Ratio = "37.5" } },
                { "好中球", new CountData { Name = "好中球", Number = 5, Ratio = "62.5" } },
            };
            new CountInfoSerializer().Save(folder, counts);

            // Read as ImageTableData.UpdateDetailData reads it.
            var rows = File.ReadAllLines(Path.Combine(folder, "count.txt"), Encoding.UTF8).Select(x => x.Split('\t')).ToList();
            // The comparison is element by element and in order, so the file must hold entries in
            // insertion order, with exactly three fields each.
            Assert.Equal(new[] { new[] { "Neutrophil", "3", "37.5" }, new[] { "好中球", "5", "62.5" } }, rows);
        }

        [Fact]
        public void ModelParameterReadsBackAsSaved()
        {
            // The empty HistSize and the non-ASCII list entry check that blank and Unicode strings
            // come back unchanged.
            var parameter = new ModelParameter
            {
                ModelName = "model A",
                HPModelName = "hp",
                PortalFileName = "portal.dl",
                MeanImageFileName = "mean.jpg",
                GridInterval = "20",
                ParamCutoff = "0.5",
                HistSize = "",
                HistInterval = "3",
                Wsi = "2",
                TrimmingSelectIndex = 1,
                TargetCorrectionIndex = 2,
                TrimmingNameList = new ObservableCollection<string> { "none", "トリミング" },
                TargetCorrectionList = new ObservableCollection<string> { "a", "b", "c" },
            };
            parameter.MarkingList.Add(new CheckCellData { CellName = "Neutrophil", Check = true });
            parameter.MarkingList.Add(new CheckCellData { CellName = "好中球", Check = false });
            // Indexing up to 10 relies on the constructor filling ParameterList with at least
            // eleven entries. The appended entry checks that a list longer than that default
            // length is kept.
            parameter.ParameterList[0].Value = 1.25;
            parameter.ParameterList[10].Value = -3;
            parameter.ParameterList.Add(new ParameterData { No = "G", Value = 7 });
            string path = Path.Combine(NewFolder(), "ModelParameter.sh");

            new ModelParameterSerializer().Save(path, parameter);
            var serializer = new ModelParameterSerializer();

            // A fresh serializer instance shows that the loaded values come from the file, not
            // from state left by Save.
            Assert.True(serializer.Load(path));
            // XmlSerializer output compares every serialized public member at once, instead of
            // checking each field by hand.
            var xml = new XmlSerializer(typeof(ModelParameter));
            var expected = new StringWriter();
            var actual = new StringWriter();
            xml.Serialize(expected, parameter);
            xml.Serialize(actual, serializer.ModelParameter);
            Assert.Equal(expected.ToString(), actual.ToString());

            // A copy keeps every value, the read-only flags included.
            var copy = new StringWriter();
            xml.Serialize(copy, new ModelParameter(parameter));
            Assert.Equal(expected.ToString(), copy.ToString());
        }
    }
}
