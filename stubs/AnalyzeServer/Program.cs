// Stand-in for the analysis server that TCPConnect sends slides to. It analyses nothing: it
// listens on the address and port given on its command line (127.0.0.1 and 50000 by default),
// checks that each request line holds the fields of TCPConnect.SendMessage's layout, prints them
// and answers OK, or ERROR for a line that does not.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace AnalyzeServer
{
    public static class Program
    {
        /// <summary>
        /// The fields of a request by position: each follows a '|', and one more '|' ends the line.
        /// Empty names are the vacant fields SendMessage leaves.
        /// </summary>
        private static readonly string[] FIELDS =
        {
            "Request", "Request_ID", "Image_ID", "File_In", "", "", "File_Out", "Stain", "Tissue",
            "Calib", "", "", "Material", "HPModel", "File_Meanimage", "Trimming", "GridInterval",
            "TargetCorrection", "Included_Organ", "Excluded_Organ", "WSI", "", "", "", "",
            "Base_Param", "param1", "param2", "param3", "param4", "param5", "param6", "param7",
            "param8", "param9", "paramA", "paramB", "paramC", "paramD", "paramE", "paramF"
        };

        public static void Main(string[] args)
        {
            var address = IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.1");
            int port = args.Length > 1 ? int.Parse(args[1]) : 50000;
            var listener = new TcpListener(address, port);
            listener.Start();
            Console.WriteLine("Listening on {0}:{1}", address, port);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        byte[] reply = Encoding.ASCII.GetBytes((Check(line) ? "OK" : "ERROR") + "\r\n");
                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }
        }

        /// <summary>
        /// A request starts and ends with '|', holds at least every field of the layout, names the
        /// slide folder in its first three fields and names the image file.
        /// </summary>
        private static bool Check(string line)
        {
            string[] parts = line.Split('|');
            if (!line.StartsWith("|") || !line.EndsWith("|") || parts.Length < FIELDS.Length + 2)
            {
                Console.WriteLine("ERROR: not a request: {0}", line);
                return false;
            }
            for (int i = 1; i < parts.Length - 1; i++)
            {
                string name = i <= FIELDS.Length ? FIELDS[i - 1] : "extra";
                if (name.Length > 0 || parts[i].Length > 0)
                {
                    Console.WriteLine("{0,-16} {1}", name, parts[i]);
                }
            }
            bool valid = parts[1].Length > 0 && parts[1] == parts[2] && parts[1] == parts[3] && parts[7].Length > 0;
            Console.WriteLine(valid ? "OK" : "ERROR: no slide folder or image file");
            return valid;
        }
    }
}
