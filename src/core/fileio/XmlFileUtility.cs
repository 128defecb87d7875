/*
 * Static helpers that use XmlSerializer to load an object from an XML file, save one as indented
 * Shift_JIS XML, and compare two objects by their serialized text. Errors are logged and reported
 * as false instead of thrown.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CytoDetectViewer.common;
using CytoDetectViewer.core.model;
using CytoDetectViewer.Properties;
using Microsoft.Win32;

namespace CytoDetectViewer.core.fileio
{
    public class XmlFileUtility
    {
        #region Utility methods 

        public static bool LoadXmlFile<T>(string inputFilePath, out T o_data)
        {
            // Set before the try, so the out value is default(T) when reading or deserializing
            // fails.
            o_data = default(T);
            try
            {
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();

                using (XmlReader reader = XmlReader.Create(inputFilePath, xmlReaderSettings))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(T));
                    o_data = (T)ser.Deserialize(reader);
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
                return false;
            }
        }

        public static bool SaveXmlFile<T>(string outputFilePath, T data)
        {
            try
            {
                // The target folder is created first, so saving into a folder that does not exist
                // yet works.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(outputFilePath));
                XmlWriterSettings settings = new XmlWriterSettings();
                // Entitize writes line breaks inside text as character references, so reading the
                // file back returns them instead of normalized ones.
                settings.NewLineHandling = NewLineHandling.Entitize;
                settings.Indent = true;
                settings.IndentChars = ("  ");
                settings.Encoding = Encoding.GetEncoding("Shift_JIS");

                using (XmlWriter xw = XmlWriter.Create(outputFilePath, settings))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(T));
                    ser.Serialize(xw, data);
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
                return false;
            }
        }

        public static bool EqualsObject<T>(T object1, T object2)
        {
            // Both null count as equal and one null as unequal. Otherwise each object is
            // serialized with default settings and the two texts are compared, with differing
            // lengths giving false at once. A serialization error is logged and gives false.
            if (object1 == null)
            {
                return (object2 == null);
            }
            if (object2 == null)
            {
                return (object1 == null);
            }
            try
            {
                var builder1 = new StringBuilder();
                var builder2 = new StringBuilder();
                var writerSettings = new XmlWriterSettings();
                using (XmlWriter writer1 = XmlWriter.Create(builder1, writerSettings))
                using (XmlWriter writer2 = XmlWriter.Create(builder2, writerSettings))
                {
                    var ser = new XmlSerializer(typeof(T));
                    ser.Serialize(writer1, object1);
                    ser.Serialize(writer2, object2);

                    if (builder1.Length == builder2.Length)
                        return builder1.Equals(builder2);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
            }

            return false;
        }
        #endregion
    }
}
