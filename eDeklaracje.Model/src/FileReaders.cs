using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace eDeklaracje.Model
{
    /// <summary>
    /// Reads an import file as lines of FIELD=VALUE (see TaxDeclarationDataProvider).
    /// </summary>
    public interface IFileReader
    {
        List<string> GetTextFileLinesFromFile(string path);
    }

    /// <summary>
    /// The reader for a file's extension (.txt or .dbf), in the code page the configuration sets
    /// for it.
    /// </summary>
    public static class FileReaderFactory
    {
        public static IFileReader GetFileReader(string extension)
        {
            var configuration = Configurator.Configurator.GetCurrentConfiguration();
            switch ((extension ?? string.Empty).ToLowerInvariant())
            {
                case ".txt":
                    return new TextFileReader(Encoding.GetEncoding((int)configuration.CodePageTXT));
                case ".dbf":
                    return new DbfFileReader(Encoding.GetEncoding((int)configuration.CodePageDBF));
                default:
                    throw new NotSupportedException("Nieobsługiwany format pliku: " + extension);
            }
        }
    }

    /// <summary>
    /// A text file's lines as they are.
    /// </summary>
    public class TextFileReader : IFileReader
    {
        private readonly Encoding encoding;

        public TextFileReader(Encoding encoding)
        {
            this.encoding = encoding;
        }

        public List<string> GetTextFileLinesFromFile(string path)
        {
            return File.ReadAllLines(path, encoding).ToList();
        }
    }

    /// <summary>
    /// A dBase (III and later) table, one declaration per record: its column TYP holds the form
    /// type, NAZWA the name, every other column a field (column name = field name). Each record
    /// becomes its lines TYP=..., NAZWA=..., FIELD=VALUE; deleted records are left out.
    /// </summary>
    public class DbfFileReader : IFileReader
    {
        private readonly Encoding encoding;

        public DbfFileReader(Encoding encoding)
        {
            this.encoding = encoding;
        }

        public List<string> GetTextFileLinesFromFile(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            int recordCount = BitConverter.ToInt32(data, 4), headerLength = BitConverter.ToInt16(data, 8), recordLength = BitConverter.ToInt16(data, 10);
            var columns = new List<Tuple<string, int>>();
            for (int i = 32; i + 32 <= headerLength && data[i] != 0x0D; i += 32)
                columns.Add(Tuple.Create(Encoding.ASCII.GetString(data, i, 11).TrimEnd('\0', ' '), (int)data[i + 16]));
            var lines = new List<string>();
            for (int r = 0; r < recordCount; r++)
            {
                int start = headerLength + r * recordLength;
                if (data[start++] == '*')
                    continue;
                var record = new List<string>();
                foreach (var column in columns)
                {
                    record.Add(column.Item1 + "=" + encoding.GetString(data, start, column.Item2).Trim());
                    start += column.Item2;
                }
                // the type line first: it starts the record's declaration
                lines.AddRange(record.OrderBy(line => !line.StartsWith(TaxDeclarationDataProvider.TypeKey + "=")));
            }
            return lines;
        }
    }
}
