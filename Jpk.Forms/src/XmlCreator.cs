using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Jpk
{
    /// <summary>
    /// Reads and writes the XML-serialisation classes of the JPK forms and of the gateway's
    /// documents. Namespaces are declared on the root element.
    /// </summary>
    public class XmlCreator<T> where T : class
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(T));
        private readonly bool indent;

        /// <param name="indent">Whether the written XML is indented.</param>
        public XmlCreator(bool indent)
        {
            this.indent = indent;
        }

        public T Create(XmlDocument document)
        {
            using (var reader = new XmlNodeReader(document))
                return (T)serializer.Deserialize(reader);
        }

        public XmlDocument Create(T value)
        {
            var document = new XmlDocument();
            using (var stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = indent }))
                    serializer.Serialize(writer, value);
                stream.Position = 0;
                document.Load(stream);
            }
            return document;
        }
    }
}
