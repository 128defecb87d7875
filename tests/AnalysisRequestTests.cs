/*
 * Checks two steps of an analysis request: how TCPConnect reads the server's reply, and how
 * ScriptSerializer loads a script file. The reply theory opens a listener on a free loopback port
 * and connects TCPConnect to it. It then writes one reply line, or nothing, and expects Receive to
 * map that to OK, ERROR or NONE. The script test writes a Shift_JIS file of R-style assignments
 * and compares the values ScriptData exposes after Load.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Text;
using CytoDetectViewer.core.fileio;
using CytoDetectViewer.ui.viewer;
using Xunit;

// ConnectSocket gives a connection 100 ms; tests running beside it can hold up its callback.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CytoDetectViewer.Tests
{
    public class AnalysisRequestTests
    {
        [Theory]
        [InlineData("OK\r\n", TCPConnect.ReceiveMessage.OK)]
        [InlineData("ERROR\r\n", TCPConnect.ReceiveMessage.ERROR)]
        [InlineData(null, TCPConnect.ReceiveMessage.NONE)]
        public void ReceiveGivesTheServersReply(string reply, TCPConnect.ReceiveMessage expected)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint, so
            // cases never collide over a fixed port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var tcp = new TCPConnect();
            try
            {
                // The connection waits in the started listener's queue until the AcceptTcpClient
                // below takes it, so connecting first works.
                Assert.True(tcp.ConnectSocket("127.0.0.1", port));
                using (TcpClient server = listener.AcceptTcpClient())
                {
                    // In the null case the server sends nothing but keeps the connection open
                    // until Receive has returned, and the theory expects NONE.
                    if (reply != null)
                    {
                        byte[] bytes = Encoding.ASCII.GetBytes(reply);
                        server.GetStream().Write(bytes, 0, bytes.Length);
                    }
                    Assert.Equal(expected, tcp.Receive(500));
                }
            }
            finally
            {
                // Runs even when an assert fails, so each case releases its connection and port.
                tcp.Close();
                listener.Stop();
            }
        }

        [Fact]
        public void ScriptLoadReadsTheValuesSaveWrites()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // Written as Shift_JIS, so the Japanese organ name only comes back intact if Load
            // decodes that encoding.
            File.WriteAllLines(path, new[]
            {
                "WD <- \"/run1/slide01/\"",
                "IMGD <- \"/run1/slide01/\"",
                "OutputPath <- \"/run1/slide01/\"",
                "SysPath <- \"/sys\"",
                "",
                "Input <- \"slide01.ndpi\"",
                "StainName <- \"Pap\"",
                "OrganName <- \"子宮頸部\"",
                "um_per_100pixels <- 25.5",
                "HistD_W_size <- 64",
                "HistD_W_interval <- 2",
                "ModelName <- \"model A\"",
                "HP_ModelName <- \"hp\"",
                "MeanImage <- \"mean_image.jpg\"",
                "Trimming <- 1",
                "Grid_interval <- 20",
                "TargetCorrection <- 0",
                "Marking <- c(\"A\",\"B\")",
                "Exclude <- 0",
                "WSI_ViewMode <- 2",
                "paramCutoff <- 0.5",
                "param1 <- 1.5",
                "param2 <- 2",
                "param3 <- 3",
                "param5 <- 5",
                "param6 <- 6",
                "param7 <- 7",
                "paramB <- 11",
                "paramC <- 12",
                "paramD <- 13",
                "paramE <- 14",
                "paramF <- 15",
                "paramG <- 16",
                "source(paste(SysPath, \"/\", \"CytoDetect_portal.dl\" , sep=\"\"))",
            }, Encoding.GetEncoding("Shift_JIS"));
            var serializer = new ScriptSerializer();

            Assert.True(serializer.Load(path));
            var data = serializer.ScriptData;
            // Numbers are compared as text: Grid_interval 20 gives "20", HistD_W_size 64 gives
            // HistSize "64" and HistD_W_interval 2 gives HistInterval "2".
            Assert.Equal(new[] { "Pap", "子宮頸部", "model A", "hp", "20", "0.5", "64", "2" },
                new[] { data.StainName, data.OrganName, data.ModelName, data.HPModelName, data.GridInterval, data.ParamCutoff, data.HistSize, data.HistInterval });
            Assert.Equal(1, data.TrimmingSelectIndex);
            // Only parameters present in the file appear, so param4, param8, param9 and paramA are
            // skipped. No is the part after "param": paramG becomes "G". paramCutoff is left out
            // of this list and read as ParamCutoff instead.
            Assert.Equal(new[] { "1", "2", "3", "5", "6", "7", "B", "C", "D", "E", "F", "G" }, data.ParameterList.Select(x => x.No));
            // Values are paired by position with the numbers above, for example paramB's 11 with
            // "B".
            Assert.Equal(new[] { 1.5, 2, 3, 5, 6, 7, 11, 12, 13, 14, 15, 16 }, data.ParameterList.Select(x => x.Value));
        }
    }
}
