/*
 * Wraps another XmlWriter and forwards each member it overrides to that writer, adding helpers
 * that write a whole element for a value, nullable value, enum, byte range or object. A missing
 * value becomes an element carrying the XML Schema instance nil attribute set to true, written by
 * WriteNullTagLiteral while the start tag is still open. Objects are written with serializers
 * obtained from XmlSerializerCache. The overridden WriteString strips control characters and
 * U+FFFE/U+FFFF before passing text on.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SyteVia.API.Common.Serialization
{
    public class XmlWriterHelper : XmlWriter
    {
        /// <summary>
        /// The target of every forwarded call; if it is replaced after construction, later calls go
        /// to the new writer.
        /// </summary>
        public XmlWriter XmlWriter { get; set; }

        public XmlWriterHelper(XmlWriter xmlWriter) => XmlWriter = xmlWriter;

        public void WriteElement(string name)
        {
            WriteElement(name, null);
        }

        /// <summary>
        /// Null becomes a nil element; any other value goes through WriteValue, which renders typed
        /// values in XML Schema form, e.g. true rather than True for a bool.
        /// </summary>
        public void WriteElement(string name, object value)
        {
            XmlWriter.WriteStartElement(name);
            if (value == null)
            {
                WriteNullTagLiteral();
            }
            else
            {
                XmlWriter.WriteValue(value);
            }
            XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The text goes into a CDATA section instead of being escaped; null still yields a nil
        /// element, not an empty CDATA section.
        /// </summary>
        public void WriteElementCData(string name, string value)
        {
            XmlWriter.WriteStartElement(name);
            if (value == null)
            {
                WriteNullTagLiteral();
            }
            else
            {
                XmlWriter.WriteCData(value);
            }
            XmlWriter.WriteEndElement();
        }

        public void WriteElementGuid(string name, Guid value)
        {
            XmlWriter.WriteElementString(name, value.ToString());
        }

        public void WriteElementNullableGuid(string name, Guid? value)
        {
            if (!value.HasValue)
            {
                WriteElement(name);
            }
            else
            {
                WriteElementGuid(name, value.Value);
            }
        }

        public void WriteElementNullable<T>(string name, Nullable<T> value) where T : struct
        {
            if (value.HasValue)
            {
                // These types go through WriteElement to get XML Schema formatting, such as a
                // DateTime in ISO 8601 or a lowercase bool; any other struct, e.g. an int, is
                // written as its ToString text.
                if (value.Value is bool or double or float or decimal or DateTime or DateTimeOffset)
                {
                    WriteElement(name, value.Value);
                }
                else
                {
                    XmlWriter.WriteElementString(name, value.ToString());
                }
            }
            else
            {
                WriteElement(name);
            }
        }

        /// <summary>
        /// A null buffer gives a nil element; otherwise only count bytes starting at index are
        /// base64-encoded as content.
        /// </summary>
        public void WriteElementBase64(String name, Byte[] buffer, Int32 index, Int32 count)
        {
            if (buffer == null)
            {
                WriteElement(name);
            }
            else
            {
                XmlWriter.WriteStartElement(name);
                XmlWriter.WriteBase64(buffer, index, count);
                XmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the ToString text, so an enum appears as its member name, e.g. Red, and a flags
        /// combination as a comma-separated list.
        /// </summary>
        public void WriteElementEnum<T>(string name, T value) where T : struct
        {
            XmlWriter.WriteStartElement(name);
            XmlWriter.WriteValue(value.ToString());
            XmlWriter.WriteEndElement();
        }

        public void WriteElementNullableEnum<T>(String name, T? value) where T : struct
        {
            XmlWriter.WriteStartElement(name);
            if (value.HasValue)
            {
                XmlWriter.WriteValue(value.Value.ToString());
            }
            else
            {
                WriteNullTagLiteral();
            }
            XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The serializer is built for the runtime type, not T. Its root element is renamed to name
        /// but keeps the namespace from the type's own XmlRoot attribute, or none. The cache keys
        /// on name and namespace, so repeated calls reuse one serializer.
        /// </summary>
        public void WriteObject<T>(string name, T value) where T : class
        {
            if (value == null)
            {
                WriteElement(name);
            }
            else
            {
                XmlRootAttribute typeRootAttribute = (XmlRootAttribute)Attribute.GetCustomAttribute(value.GetType(), typeof(XmlRootAttribute), false);
                XmlSerializer serializer = XmlSerializerCache.Create(value.GetType(), new XmlRootAttribute(name) { Namespace = typeRootAttribute?.Namespace });

                serializer.Serialize(XmlWriter, value);
            }
        }

        public void WriteObject<T>(XmlRootAttribute rootAttribute, T value) where T : class
        {
            // Null writes a nil element named ElementName without the attribute's namespace;
            // otherwise the serializer targets the declared type T.
            if (value == null)
            {
                WriteElement(rootAttribute.ElementName);
            }
            else
            {
                XmlSerializer serializer = XmlSerializerCache.Create(typeof(T), rootAttribute);

                serializer.Serialize(XmlWriter, value);
            }
        }

        /// <summary>
        /// This overload wraps the serialized object in an outer element called name, so the
        /// serializer's own root for T appears as a child.
        /// </summary>
        public void WriteObject<T>(string name, T value, Type[] extraTypes) where T : class
        {
            XmlWriter.WriteStartElement(name);
            if (value == null)
            {
                WriteNullTagLiteral();
            }
            else
            {
                XmlSerializer serializer = XmlSerializerCache.Create(typeof(T), extraTypes);

                serializer.Serialize(XmlWriter, value);
            }
            XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The wrapped writer chooses or declares the prefix for the XML Schema instance namespace.
        /// This must be called while a start tag is open, before any content.
        /// </summary>
        public void WriteNullTagLiteral()
        {
            XmlWriter.WriteAttributeString("nil", "http://www.w3.org/2001/XMLSchema-instance", "true");
        }

        /// <summary>
        /// Keeps each character except those below 32 other than tab, newline and carriage return,
        /// and U+FFFE/U+FFFF; 'a', U+0001, 'b' becomes 'ab'.
        /// </summary>
        private string EncodeSpecialCharacters(string value)
        {
            string targetValue = String.Empty;

            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] < 32 && value[i] != '\t' && value[i] != '\n' && value[i] != '\r')
                {
                    continue;
                }
                else if (value[i] > 0xFFFD)
                {
                    continue;
                }
                targetValue += value[i];
            }

            return targetValue;
        }

        public override void WriteString(string value)
        {
            // Null passes through unchanged; WriteValue, WriteCData and serializer output reach
            // the wrapped writer without this filtering.
            string targetValue = value == null ? null : EncodeSpecialCharacters(value);
            XmlWriter.WriteString(targetValue);
        }

        #region XmlWriter members

        public override void Close()
        {
            XmlWriter.Close();
        }

        public override void Flush()
        {
            XmlWriter.Flush();
        }

        public override string LookupPrefix(string ns)
        {
            return XmlWriter.LookupPrefix(ns);
        }

        public override void WriteBase64(byte[] buffer, int index, int count)
        {
            XmlWriter.WriteBase64(buffer, index, count);
        }

        public override void WriteCData(string text)
        {
            XmlWriter.WriteCData(text);
        }

        public override void WriteCharEntity(char ch)
        {
            XmlWriter.WriteCharEntity(ch);
        }

        public override void WriteChars(char[] buffer, int index, int count)
        {
            XmlWriter.WriteChars(buffer, index, count);
        }

        public override void WriteComment(string text)
        {
            XmlWriter.WriteComment(text);
        }

        public override void WriteDocType(string name, string pubid, string sysid, string subset)
        {
            XmlWriter.WriteDocType(name, pubid, sysid, subset);
        }

        public override void WriteEndAttribute()
        {
            XmlWriter.WriteEndAttribute();
        }

        public override void WriteEndDocument()
        {
            XmlWriter.WriteEndDocument();
        }

        /// <summary>
        /// True adds the nil attribute just before closing, which requires the start tag still to
        /// be open with no content written.
        /// </summary>
        public void WriteEndElement(bool writeNullAttributes)
        {
            if (writeNullAttributes)
            {
                WriteNullTagLiteral();
            }

            XmlWriter.WriteEndElement();
        }

        /// <summary>
        /// The override never adds the nil attribute.
        /// </summary>
        public override void WriteEndElement()
        {
            WriteEndElement(false);
        }

        public override void WriteEntityRef(string name)
        {
            XmlWriter.WriteEntityRef(name);
        }

        public override void WriteFullEndElement()
        {
            XmlWriter.WriteFullEndElement();
        }

        public override void WriteProcessingInstruction(string name, string text)
        {
            XmlWriter.WriteProcessingInstruction(name, text);
        }

        public override void WriteRaw(string data)
        {
            XmlWriter.WriteRaw(data);
        }

        public override void WriteRaw(char[] buffer, int index, int count)
        {
            XmlWriter.WriteRaw(buffer, index, count);
        }

        public override void WriteStartAttribute(string prefix, string localName, string ns)
        {
            XmlWriter.WriteStartAttribute(prefix, localName, ns);
        }

        public override void WriteStartDocument(bool standalone)
        {
            XmlWriter.WriteStartDocument(standalone);
        }

        public override void WriteStartDocument()
        {
            XmlWriter.WriteStartDocument();
        }

        public override void WriteStartElement(string prefix, string localName, string ns)
        {
            XmlWriter.WriteStartElement(prefix, localName, ns);
        }

        public override WriteState WriteState
        {
            get { return XmlWriter.WriteState; }
        }

        public override void WriteSurrogateCharEntity(char lowChar, char highChar)
        {
            XmlWriter.WriteSurrogateCharEntity(lowChar, highChar);
        }

        public override void WriteWhitespace(string ws)
        {
            XmlWriter.WriteWhitespace(ws);
        }

        #endregion XmlWriter members
    }
}
