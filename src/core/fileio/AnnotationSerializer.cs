/*
 * Reads and writes annotation history as tab-separated text in the configured encoding, which is
 * Shift-JIS unless changed. Each history entry is a block of annotation rows, and blocks are
 * separated by an empty line: loading splits on those lines, and saving writes one between
 * entries. The file and text entry points all go through LoadFromStream or SaveToStream, which use
 * the CsvFileReader and CsvFileWriter defined here. Failures are logged and reported as false
 * rather than thrown.
 */
using CytoDetectViewer.core.model;
using CytoDetectViewer.common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CytoDetectViewer.core.fileio
{
    public class AnnotationSerializer
    {
        public AnnotationHistory AnnotationHistory
        {
            get;
            set;
        }

        public string Encoding
        {
            get { return encoding; }
            set { this.encoding = value; }
        }
        /// <summary>
        /// The name passed to Encoding.GetEncoding both when text is turned into bytes and when the
        /// reader or writer decodes them. LoadFromText and SaveToText therefore round-trip only
        /// when both sides use the same value.
        /// </summary>
        string encoding = "Shift-JIS";

        public AnnotationSerializer()
        {
            AnnotationHistory = new AnnotationHistory();
        }

        public bool LoadFromFile(string filePath)
        {
            try
            {
                // FileShare.ReadWrite lets the file be opened while another process holds it open
                // for writing.
                using (FileStream fs = new FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
                {
                    return LoadFromStream(fs);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
                return false;
            }
        }

        public bool LoadFromText(string text)
        {
            try
            {
                // The string is encoded with Encoding so that LoadFromStream decodes it with the
                // same encoding.
                using (Stream stream = new MemoryStream(System.Text.Encoding.GetEncoding(this.Encoding).GetBytes(text)))
                {
                    if (LoadFromStream(stream))
                        return true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
            }
            return false;
        }

        public bool LoadFromStream(Stream stream)
        {
            // The history is replaced before reading. After a failure it holds whatever blocks
            // were read before the error, not the previous history.
            AnnotationHistory = new AnnotationHistory();
            try
            {
                using (CsvFileReader reader = new CsvFileReader(stream, System.Text.Encoding.GetEncoding(Encoding)) { Separator = '\t' })
                {
                    // One row object is reused for every line; ReadRow overwrites its fields and
                    // records the raw line in LineText.
                    var row = new CsvRow();
                    var isLoop = false;
                    while (!isLoop)
                    {
                        List<Annotation> annotations = new List<Annotation>();
                        // ReadRow returns false at an empty line or at end of input, and LineText
                        // tells the two apart, null meaning end of input. Example: lines A, B,
                        // empty, C give entries [A, B] and [C]. An empty input, or a trailing
                        // empty line, yields an entry with no annotations.
                        while (reader.ReadRow(row))
                        {
                            AddAnnotation(annotations, row);
                        }

                        var entry = new AnnotationHistory.Entry();
                        entry.Annotations.AddRange(annotations);
                        AnnotationHistory.Entries.Add(entry);

                        if (row.LineText == null)
                            isLoop = true;
                    }
                    reader.Close();
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Fields are taken in the order X, Y, Judgement, Probability and pin color name, and every
        /// further field is added to Person; a short row fills only its leading fields. On a parse
        /// error the row is logged and dropped, and because Number is the count of kept annotations
        /// plus one, numbering stays consecutive. Example: fields 10, 20, a judgement and 0.85 give
        /// X 10, Y 20 and Probability 85, leaving pin color and persons untouched.
        /// </summary>
        private bool AddAnnotation(List<Annotation> annotations, CsvRow row)
        {
            try
            {
                var annotation = new Annotation();
                annotation.Number = annotations.Count + 1;
                var i = 0;
                if (i < row.Count)
                {
                    annotation.X = int.Parse(row[i++]);
                    if (i < row.Count)
                    {
                        annotation.Y = int.Parse(row[i++]);
                        if (i < row.Count)
                        {
                            annotation.Judgement = row[i++];
                            if (i < row.Count)
                            {
                                // The file holds a fraction and the model holds a percentage;
                                // WriteAnnotation divides by 100 again.
                                annotation.Probability = double.Parse(row[i++]) * 100;
                                if (i < row.Count)
                                {
                                    annotation.PinColorName = row[i++];
                                    // 変更者
                                    while (i < row.Count)
                                    {
                                        annotation.Person.Add(row[i++]);
                                    }
                                }
                            }
                        }
                    }
                }
                annotation.IsDirty = false;
                annotations.Add(annotation);
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
                return false;
            }
            return true;
        }

        public bool SaveToFile(string filePath)
        {
            try
            {
                using (FileStream fs = new FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite))
                {
                    if (SaveToStream(fs))
                        return true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Unlike SaveToFile, writes only the entry returned by AnnotationHistory.Latest, with no
        /// blank separator rows.
        /// </summary>
        public bool CreateFile(string filePath)
        {

            try
            {
                using (FileStream fs = new FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    if (SaveToStreamLast(fs))
                        return true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
            }
            return false;
        }
        public bool SaveToText(out string text)
        {
            text = null;
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    if (SaveToStream(stream))
                    {
                        // The writer has already closed the MemoryStream here, and ToArray still
                        // returns its contents after closing.
                        text = System.Text.Encoding.GetEncoding(this.Encoding).GetString(stream.ToArray());
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
            }
            return false;
        }

        public bool SaveToStream(Stream stream)
        {
            try
            {
                using (CsvFileWriter writer = new CsvFileWriter(stream, System.Text.Encoding.GetEncoding(Encoding)) { Separator = '\t' })
                {
                    // A row with one empty field is written as an empty line, which is the
                    // separator LoadFromStream splits entries on.
                    var blankRow = new CsvRow() { "" };
                    var index = 0;
                    foreach (var entry in AnnotationHistory.Entries)
                    {
                        if (index > 0)
                            writer.WriteRow(blankRow);

                        WriteAnnotation(writer, entry.Annotations);

                        index++;
                    }
                    writer.Close();
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
            }
            return false;
        }

        //最新のアノテーションのみ出力
        public bool SaveToStreamLast(Stream stream)
        {
            try
            {
                using (CsvFileWriter writer = new CsvFileWriter(stream, System.Text.Encoding.GetEncoding(Encoding)) { Separator = '\t' })
                {
                    WriteAnnotation(writer, this.AnnotationHistory.Latest.Annotations);
                    writer.Close();
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Writes six fields per annotation in the order AddAnnotation reads them. Only LastPerson
        /// is written, not every entry in Person, and the pin color name comes from
        /// PinColorConverter.ToName of PinColor.
        /// </summary>
        private bool WriteAnnotation(CsvFileWriter writer, List<Annotation> annotations)
        {
            foreach (var annotation in annotations)
            {
                var row = new CsvRow();
                row.Add(annotation.X.ToString());
                row.Add(annotation.Y.ToString());
                row.Add(annotation.Judgement);
                row.Add((annotation.Probability / 100).ToString());
                row.Add(PinColorConverter.ToName(annotation.PinColor));
                row.Add(annotation.LastPerson);
                writer.WriteRow(row);
            }
            return true;
        }
    }

    #region CsvRow
    public class CsvRow : List<string>
    {
        /// <summary>
        /// The raw text of the last line read or written; it is null after ReadRow reaches the end
        /// of input.
        /// </summary>
        public string LineText { get; set; }
        public CsvRow()
        {
        }
    }
    #endregion

    #region CsvFileReader
    public class CsvFileReader : StreamReader
    {
        public CsvFileReader(Stream stream, Encoding encoding)
            : base(stream, encoding)
        {
            Separator = ',';
        }

        public CsvFileReader(string filename, Encoding encoding)
            : base(filename, encoding)
        {
            Separator = ',';
        }

        public char Separator
        {
            get;
            set;
        }

        /// <summary>
        /// Splits one line into fields, reusing the elements of row and removing any left over from
        /// a longer earlier row. It returns false only for an empty line or end of input, since a
        /// non-empty line always yields at least one field. A trailing separator adds no empty
        /// field, so "a" followed by a tab gives one field.
        /// </summary>
        public bool ReadRow(CsvRow row)
        {
            row.LineText = ReadLine();
            if (String.IsNullOrEmpty(row.LineText))
                return false;

            int pos = 0;
            int rows = 0;

            while (pos < row.LineText.Length)
            {
                string value;

                // Special handling for quoted field
                if (row.LineText[pos] == '"')
                {
                    // Skip initial quote
                    pos++;

                    // Parse quoted value
                    int start = pos;
                    while (pos < row.LineText.Length)
                    {
                        // Test for quote character
                        if (row.LineText[pos] == '"')
                        {
                            // Found one
                            pos++;

                            // If two quotes together, keep one
                            // Otherwise, indicates end of value
                            if (pos >= row.LineText.Length || row.LineText[pos] != '"')
                            {
                                pos--;
                                break;
                            }
                        }
                        pos++;
                    }
                    // For the line "a""b" followed by a tab and c, the scan stops before the
                    // closing quote. The substring a""b becomes a"b, and the skip loop below
                    // passes the closing quote and the tab before c is read.
                    value = row.LineText.Substring(start, pos - start);
                    value = value.Replace("\"\"", "\"");
                }
                else
                {
                    // Parse unquoted value
                    var start = pos;
                    while (pos < row.LineText.Length && row.LineText[pos] != Separator)
                        pos++;
                    value = row.LineText.Substring(start, pos - start);
                }

                // Add field to list
                if (rows < row.Count)
                    row[rows] = value;
                else
                    row.Add(value);
                rows++;

                // Eat up to and including next separator
                while (pos < row.LineText.Length && row.LineText[pos] != Separator)
                    pos++;
                if (pos < row.LineText.Length)
                    pos++;
            }
            // Delete any unused items
            while (row.Count > rows)
                row.RemoveAt(rows);

            // Return true if any columns read
            return (row.Count > 0);
        }
    }
    #endregion

    #region CsvFileWriter

    public class CsvFileWriter : StreamWriter
    {
        public CsvFileWriter(Stream stream, Encoding encoding)
            : base(stream, encoding) 
        {
            Separator = ',';
            RowCount = 0;
        }

        public CsvFileWriter(string filename, System.Text.Encoding encoding)
            : base(filename, false, encoding)
        {
            Separator = ',';
            RowCount = 0;
        }

        public char Separator
        {
            get;
            set;
        }
        public int RowCount
        {
            get;
            set;
        }
        /// <summary>
        /// A field that contains a double quote or the separator is quoted, with its inner quotes
        /// doubled, so a"b is written as "a""b" and CsvFileReader reads it back. Every value must
        /// be non-null, since IndexOfAny is called on it. RowCount counts the lines written so far,
        /// which limits the ID rule to the first line.
        /// </summary>
        public void WriteRow(CsvRow row)
        {
            var builder = new StringBuilder();
            var first = true;
            foreach (var value in row)
            {
                if (!first)
                    builder.Append(Separator);

                bool forceQuoted = false;
                // ファイルの一行目にID列があるとデコードエラーが起こるケースがあるため、強制quote対応
                if (this.RowCount == 0 && first && value.StartsWith("ID"))
                {
                    forceQuoted = true;
                }

                if ((value.IndexOfAny(new char[] { '"', Separator }) != -1) || forceQuoted)
                {
                    builder.AppendFormat("\"{0}\"", value.Replace("\"", "\"\""));
                }
                else
                {
                    builder.Append(value);
                }
                first = false;
            }
            row.LineText = builder.ToString();
            WriteLine(row.LineText);
            this.RowCount++;
        }
    }

    #endregion
}
