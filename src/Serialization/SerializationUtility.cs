using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml;

namespace SyteVia.API.Common.Serialization
{
    /// <summary>
    /// Static XML helpers built on XmlSerializer; the many overloads funnel into a few workers.
    /// Ownership differs between them: the Stream and XmlWriter writers leave the target open, the
    /// TextWriter writer closes it, and every FromXML overload that takes a reader or stream closes
    /// it.
    /// </summary>
    public static class SerializationUtility
    {
        /// <summary>
        /// UTF-16 little-endian, used whenever no encoding is passed, for writing and for reading
        /// streams alike. Each ASCII character takes two bytes, so "&lt;a/&gt;" is eight bytes
        /// before any byte-order mark.
        /// </summary>
        public static readonly Encoding DEFAULT_ENCODING = System.Text.Encoding.Unicode;

        /// <summary>
        /// XmlSerializer access is not thread-safe, so an object-level filter is ant to help synchronize its use
        /// </summary>
        private static readonly object SYNC_LOCK = new object();

        /// <summary>
        /// XmlSerializer access is not thread-safe, so an object-level filter is ant to help synchronize its use
        /// </summary>
        private static readonly object XmlSerializerCache_SYNC_LOCK = new object();

        /// <summary>
        /// XmlSerializer access is not thread-safe, so an object-level filter is ant to help synchronize its use
        /// </summary>
        private static Dictionary<string, object> XmlSerializerCache_locks = new Dictionary<string, object>();

        /// <summary>
        /// Returns one lock object per key, created on first request; later calls with the same key
        /// get the same object. Entries are never removed, so the dictionary grows with the number
        /// of distinct keys.
        /// </summary>
        private static object SyncObject(string key)
        {
            lock (XmlSerializerCache_SYNC_LOCK)
            {
                if (XmlSerializerCache_locks.ContainsKey(key) == false)
                {
                    XmlSerializerCache_locks.Add(key, new object());
                }
                return XmlSerializerCache_locks[key];
            }
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        public static string ToXML(object value)
        {
            return ToXML(value, DEFAULT_ENCODING, null);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        public static string ToXML(object value, Encoding encoding)
        {
            return ToXML(value, encoding, null);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        public static string ToXML(object value, XmlRootAttribute rootAttribute)
        {
            return ToXML(value, DEFAULT_ENCODING, rootAttribute);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        public static string ToXML(object value, Encoding encoding, XmlRootAttribute rootAttribute)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                ToXML(value, stream, encoding, rootAttribute);

                // The XmlWriter was closed by the call above. That flushed its buffer but left
                // this MemoryStream open, because the settings keep CloseOutput at its default of
                // false. The stream now sits at its end, so it is rewound before the text is read
                // back.
                stream.Position = 0;

                // The reader decodes with the same encoding the writer used. Any byte-order mark
                // at the start is consumed by the StreamReader and is not part of the returned
                // string.
                using (StreamReader reader = new StreamReader(stream, encoding))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="stream">The stream to which the XML is written</param>
        public static void ToXML(object value, Stream stream)
        {
            ToXML(value, stream, DEFAULT_ENCODING);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="stream">The stream to which the XML is written</param>
        public static void ToXML(object value, Stream stream, XmlRootAttribute rootAttribute)
        {
            ToXML(value, stream, DEFAULT_ENCODING, rootAttribute);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="stream">The stream to which the XML is written</param>
        public static void ToXML(object value, Stream stream, Encoding encoding)
        {
            ToXML(value, stream, encoding, null);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="stream">The stream to which the XML is written</param>
        public static void ToXML(object value, Stream stream, Encoding encoding, XmlRootAttribute rootAttribute)
        {
            XmlWriterSettings settings = new XmlWriterSettings();

            settings.Encoding = encoding;
            settings.Indent = true;
            // Auto lets the writer decide between document and fragment rules from what is
            // written.
            settings.ConformanceLevel = ConformanceLevel.Auto;
            XmlWriter writer = XmlWriter.Create(stream, settings);
            try
            {
                ToXML(value, writer, rootAttribute);
            }
            finally
            {
                // Close flushes the writer's buffered output, and the string overload depends on
                // that before it rewinds the stream. The stream itself stays open, so the caller
                // keeps ownership of it.
                writer.Close();
            }
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="writer">The writer to write the XML to</param>
        public static void ToXML(object value, XmlWriter writer)
        {
            ToXML(value, writer, null);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="writer">The writer to write the XML to</param>
        public static void ToXML(object value, XmlWriter writer, XmlRootAttribute rootAttribute)
        {
            // The serializer is picked by the runtime type of value, so a null value throws here
            // before anything is written. The caller's XmlWriter is left open.
            XmlSerializer serializer = getXmlSerializer(value.GetType(), rootAttribute);

            serializer.Serialize(writer, value);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="writer">The writer to write the XML to</param>
        public static void ToXML(object value, TextWriter writer)
        {
            ToXML(value, writer, null);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="writer">The writer to write the XML to</param>
        public static void ToXML(object value, TextWriter writer, XmlRootAttribute rootAttribute)
        {
            XmlSerializer serializer = getXmlSerializer(value.GetType(), rootAttribute);

            try
            {
                serializer.Serialize(writer, value);
            }
            finally
            {
                // Unlike the XmlWriter overload, this one closes the caller's TextWriter, even
                // when serialization throws. The writer cannot be written to after this call.
                writer.Close();
            }
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        public static string ToXML<T>(T value)
        {
            // Casting to object routes this through the runtime-type path. For example,
            // ToXML<Base>(derivedInstance) serializes with the derived type, not with T.
            return ToXML((object)value);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        public static string ToXML<T>(T value, Encoding encoding)
        {
            return ToXML((object)value, encoding);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        public static string ToXML<T>(T value, XmlRootAttribute rootAttribute)
        {
            return ToXML((object)value, rootAttribute);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        public static string ToXML<T>(T value, Encoding encoding, XmlRootAttribute rootAttribute)
        {
            return ToXML((object)value, encoding, rootAttribute);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="stream">The stream to which the XML is written</param>
        public static void ToXML<T>(T value, Stream stream)
        {
            ToXML((object)value, stream);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="stream">The stream to which the XML is written</param>
        public static void ToXML<T>(T value, Stream stream, Encoding encoding)
        {
            ToXML((object)value, stream, encoding);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="stream">The stream to which the XML is written</param>
        public static void ToXML<T>(T value, Stream stream, XmlRootAttribute rootAttribute)
        {
            ToXML((object)value, stream, rootAttribute);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="stream">The stream to which the XML is written</param>
        public static void ToXML<T>(T value, Stream stream, Encoding encoding, XmlRootAttribute rootAttribute)
        {
            ToXML((object)value, stream, encoding, rootAttribute);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="writer">The writer to write the XML to</param>
        public static void ToXML<T>(T value, XmlWriter writer)
        {
            ToXML((object)value, writer);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="writer">The writer to write the XML to</param>
        public static void ToXML<T>(T value, XmlWriter writer, XmlRootAttribute rootAttribute)
        {
            ToXML((object)value, writer, rootAttribute);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="writer">The writer to write the XML to</param>
        public static void ToXML<T>(T value, TextWriter writer)
        {
            ToXML((object)value, writer);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <param name="value">The value to serialize (this cannot be null)</param>
        /// <param name="writer">The writer to write the XML to</param>
        public static void ToXML<T>(T value, TextWriter writer, XmlRootAttribute rootAttribute)
        {
            ToXML((object)value, writer, rootAttribute);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <typeparam name="T">The type that will result from serializing the XML</typeparam>
        /// <param name="xml">The XML data to serialize</param>
        /// <returns>An instance of Type T generated from the serialized XML</returns>
        public static T FromXML<T>(string xml)
        {
            return FromXML<T>(xml, null);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <typeparam name="T">The type that will result from serializing the XML</typeparam>
        /// <param name="xml">The XML data to serialize</param>
        /// <returns>An instance of Type T generated from the serialized XML</returns>
        public static T FromXML<T>(string xml, XmlRootAttribute rootAttribute)
        {
            // Null or empty input returns default(T) without deserializing: null for reference
            // types, zero or false for value types. Whitespace-only text still goes to the
            // serializer.
            if (!string.IsNullOrEmpty(xml))
            {
                XmlSerializer serializer = getXmlSerializer(typeof(T), rootAttribute);

                using (StringReader reader = new StringReader(xml))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }

            return default(T);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <typeparam name="T">The type that will result from serializing the XML</typeparam>
        /// <param name="stream">The stream with the XML data to serialize</param>
        /// <returns>An instance of Type T generated from the serialized XML</returns>
        public static T FromXML<T>(Stream stream)
        {
            return FromXML<T>(stream, DEFAULT_ENCODING, null);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <typeparam name="T">The type that will result from serializing the XML</typeparam>
        /// <param name="stream">The stream with the XML data to serialize</param>
        /// <returns>An instance of Type T generated from the serialized XML</returns>
        public static T FromXML<T>(Stream stream, Encoding encoding)
        {
            return FromXML<T>(stream, encoding, null);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <typeparam name="T">The type that will result from serializing the XML</typeparam>
        /// <param name="stream">The stream with the XML data to serialize</param>
        /// <returns>An instance of Type T generated from the serialized XML</returns>
        public static T FromXML<T>(Stream stream, XmlRootAttribute rootAttribute)
        {
            return FromXML<T>(stream, DEFAULT_ENCODING, rootAttribute);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize to XML
        /// </summary>
        /// <typeparam name="T">The type that will result from serializing the XML</typeparam>
        /// <param name="stream">The stream with the XML data to serialize</param>
        /// <returns>An instance of Type T generated from the serialized XML</returns>
        public static T FromXML<T>(Stream stream, Encoding encoding, XmlRootAttribute rootAttribute)
        {
            // Disposing the StreamReader also closes the caller's stream, so the stream cannot be
            // read again after this call. A byte-order mark in the data overrides the given
            // encoding. Without one, the bytes are decoded as that encoding, so it must match the
            // encoding the data was written with.
            using (TextReader reader = new StreamReader(stream, encoding))
            {
                return FromXML<T>(reader, rootAttribute);
            }
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize from XML
        /// </summary>
        /// <typeparam name="T">The type that will result from serializing the XML</typeparam>
        /// <param name="reader">The reader with the XML data to serialize</param>
        public static T FromXML<T>(XmlReader reader)
        {
            return FromXML<T>(reader, null);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize from XML
        /// </summary>
        /// <typeparam name="T">The type that will result from serializing the XML</typeparam>
        /// <param name="reader">The reader with the XML data to serialize</param>
        public static T FromXML<T>(XmlReader reader, XmlRootAttribute rootAttribute)
        {
            XmlSerializer serializer = getXmlSerializer(typeof(T), rootAttribute);

            try
            {
                return (T)serializer.Deserialize(reader);
            }
            finally
            {
                // The reader is closed whether or not deserialization succeeds, so callers must
                // not use it afterwards.
                reader.Close();
            }
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize from XML
        /// </summary>
        /// <typeparam name="T">The type that will result from serializing the XML</typeparam>
        /// <param name="reader">The reader with the XML data to serialize</param>
        public static T FromXML<T>(TextReader reader)
        {
            return FromXML<T>(reader, null);
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize from XML
        /// </summary>
        /// <typeparam name="T">The type that will result from serializing the XML</typeparam>
        /// <param name="reader">The reader with the XML data to serialize</param>
        public static T FromXML<T>(TextReader reader, XmlRootAttribute rootAttribute)
        {
            XmlSerializer serializer = getXmlSerializer(typeof(T), rootAttribute);

            try
            {
                return (T)serializer.Deserialize(reader);
            }
            finally
            {
                // As with the XmlReader overload, the caller's reader is closed even when
                // deserialization throws.
                reader.Close();
            }
        }

        /// <summary>
        /// Uses the built-in (slow) Xml Serializer to serialize from XML
        /// </summary>
        /// <param name="reader">The reader with the XML data to serialize</param>
        public static void ReadXml(XmlReader reader, XmlReaderHelperDelegate readItemDelegate)
        {
            // One process-wide lock serializes every ReadXml call. Monitor locks are re-entrant,
            // so a delegate that calls ReadXml again for a nested list on the same thread does not
            // block. Other threads wait until the outermost call returns.
            lock (SYNC_LOCK)
            {
                XmlReaderHelper readerHelper;
                int itemIndex = 0;

                // If this is an empty element, do nothing
                if (reader.IsEmptyElement)
                    reader.Read();

                // Otherwise, loop through the elements
                else
                {
                    // The helper records the name and depth of the node the reader is on now,
                    // which must be the container's start tag. The end test of the loop compares
                    // against these values.
                    readerHelper = new XmlReaderHelper(reader);
                    // Each pass must move the reader forward. Non-elements are skipped below, and
                    // every element goes to the delegate, which must consume at least that element
                    // or the loop never ends.
                    while (true)
                    {
                        // If we are all done, break
                        if (readerHelper.IsCreationNodeEndElement())
                        {
                            // Consumes the container's end tag, so the reader is left on the
                            // following node, just as in the empty-element branch.
                            readerHelper.ReadEndElement();
                            break;
                        }

                        // Skip anything that isn't an element
                        if (readerHelper.NodeType != XmlNodeType.Element)
                        {
                            // Comments count as whitespace here. Any other non-element node, such
                            // as text or an inner end tag, is stepped over.
                            if (readerHelper.NodeTypeIsWhitespace)
                                readerHelper.SkipWhitespace();
                            else
                                readerHelper.ReadNextNode();

                            continue;
                        }

                        // Read the item with the delegate
                        readItemDelegate(readerHelper);

                        //Increment the item counter... just for debugging
                        itemIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// A null rootAttribute is never passed on to XmlSerializerCache.Create; the
        /// single-argument overload is used instead.
        /// </summary>
        private static XmlSerializer getXmlSerializer(Type type, XmlRootAttribute rootAttribute)
        {
            XmlSerializer serializer = null;

            if (rootAttribute != null)
                serializer = XmlSerializerCache.Create(type, rootAttribute);
            else
                serializer = XmlSerializerCache.Create(type);

            return serializer;
        }
    }
}
