using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace SyteVia.API.Common.Serialization
{
    public class XmlReaderHelper
    {
        /// <summary>
        /// Comments are treated as whitespace, so every skip in this class passes over them too.
        /// </summary>
        public static bool IsNodeTypeWhitespace(XmlNodeType nodeType)
        {
            switch (nodeType)
            {
                case XmlNodeType.Whitespace:
                case XmlNodeType.SignificantWhitespace:
                case XmlNodeType.Comment:
                    return true;
                default:
                    return false;
            }
        }

        private XmlReader m_xmlReader;
        public XmlReader XmlReader
        {
            get { return m_xmlReader; }
            set { m_xmlReader = value; }
        }
        private string m_creationNodeName;
        private string CreationNodeName
        {
            get { return m_creationNodeName; }
            set { m_creationNodeName = value; }
        }

        private int m_creationNodeDepth;
        private int CreationNodeDepth
        {
            get { return m_creationNodeDepth; }
            set { m_creationNodeDepth = value; }
        }

        public string LocalName
        {
            get
            {
                return XmlReader.LocalName;
            }
        }

        public string Name
        {
            get
            {
                return XmlReader.Name;
            }
        }

        public int Depth
        {
            get
            {
                return XmlReader.Depth;
            }
        }

        public XmlNodeType NodeType
        {
            get
            {
                return XmlReader.NodeType;
            }
        }

        public bool NodeTypeIsWhitespace
        {
            get
            {
                return IsNodeTypeWhitespace(NodeType);
            }
        }

        /// <summary>
        /// Must be created while the reader is on the container's start tag; the name and depth
        /// captured here drive IsCreationNodeEndElement.
        /// </summary>
        public XmlReaderHelper(XmlReader xmlReader)
        {
            XmlReader = xmlReader;
            CreationNodeName = xmlReader.Name;
            CreationNodeDepth = xmlReader.Depth;
        }

        /// <summary>
        /// True only for an empty element that has no attributes or has an xsi:nil attribute; the
        /// attribute's value is not examined. &lt;a/&gt; and &lt;a xsi:nil="true"/&gt; give true
        /// and are skipped. &lt;a id="1"/&gt; and &lt;a&gt;&lt;/a&gt; give false and leave the
        /// reader where it was.
        /// </summary>
        private bool ReadNullRedirect()
        {
            if (!XmlReader.IsEmptyElement)
                return false;
            if (XmlReader.HasAttributes && !XmlReader.MoveToAttribute("nil", XmlSchema.InstanceNamespace))
                return false;
            XmlReader.Skip();
            return true;
        }

        public object ReadElementAsObject()
        {
            return ReadElementAsObject(Name);
        }

        /// <summary>
        /// Returns null for a null-marked element, and also when the element holds no text, for
        /// example only child elements.
        /// </summary>
        public object ReadElementAsObject(string name)
        {
            object o;
            if (ReadNullRedirect())
                return null;
            o = null;
            if (ReadStartElementAndMoveToContent(name))
            {
                XmlReader.MoveToContent();
                o = XmlReader.ReadContentAsObject();
            }
            ReadEndElement();
            return o;
        }

        public T ReadElementAsObject<T>() where T : class
        {
            return ReadElementAsObject<T>(Name);
        }

        /// <summary>
        /// If the reader is already on an element whose local name is name, that element is
        /// deserialized itself, with a root override carrying its name and namespace, so T's own
        /// root name need not match. Otherwise the element is a wrapper: its start tag is consumed,
        /// the child is deserialized with T's default root, and the wrapper's end tag is consumed
        /// afterwards.
        /// </summary>
        public T ReadElementAsObject<T>(string name) where T : class
        {
            T result;
            if(ReadNullRedirect())
                return default(T);

            XmlSerializer serializer = null;
            bool readStartElement = LocalName != name;
            try
            {
                if (readStartElement)
                {
                    ReadStartElement(name);
                    if (XmlReader.NodeType == XmlNodeType.Element)
                    {
                        XmlReader.MoveToContent();
                    }
                }
            }
            finally
            {
                // Because this runs in the finally block, deserialization is attempted even when
                // reading the wrapper's start tag threw.
                serializer = readStartElement ? XmlSerializerCache.Create(typeof(T)) : XmlSerializerCache.Create(typeof(T), new XmlRootAttribute(name) { Namespace = XmlReader.NamespaceURI });
                result = (T)serializer.Deserialize(XmlReader);
            }
            if (readStartElement)
                ReadEndElement();
            return result;
        }

        /// <summary>
        /// The reader must be on the element described by rootAttribute; no wrapper tags are read.
        /// </summary>
        public T ReadElementAsObject<T>(XmlRootAttribute rootAttribute) where T : class
        {
            if (ReadNullRedirect())
                return default(T);

            XmlSerializer serializer = XmlSerializerCache.Create(typeof(T), rootAttribute);
            return (T)serializer.Deserialize(XmlReader);
        }

        /// <summary>
        /// Ends on the next node that is neither whitespace nor a comment.
        /// </summary>
        public void ReadNextNode()
        {
            SkipWhitespace();
            XmlReader.Read();
            SkipWhitespace();
         }

        /// <summary>
        /// Skip on a whitespace or comment node moves one node. The loop ends at the first other
        /// node, including None at end of input.
        /// </summary>
        public void SkipWhitespace()
        {
            while(NodeTypeIsWhitespace)
                XmlReader.Skip();
        }

        public void ReadStartElement()
        {
            ReadStartElement(Name);
        }

        /// <summary>
        /// Does nothing unless the reader, past whitespace, is on an element.
        /// XmlReader.ReadStartElement then throws if that element's qualified name differs from
        /// name.
        /// </summary>
        public void ReadStartElement(string name)
        {
            SkipWhitespace();
            if(XmlReader.NodeType == XmlNodeType.Element)
            {
                XmlReader.ReadStartElement(name);
                SkipWhitespace();
            }
        }

        public bool ReadStartElementAndMoveToContent()
        {
            return ReadStartElementAndMoveToContent(Name);
        }

        /// <summary>
        /// True only when the start tag is followed directly by text or CDATA, after whitespace and
        /// comments are skipped; the while acts as an if. A child element or an immediate end tag
        /// gives false and leaves the reader on it.
        /// </summary>
        public bool ReadStartElementAndMoveToContent(string name)
        {
            ReadStartElement(name);
            // moves to Element, Text, CDATA, or EntityReference
            // (ignores whitespace, XmlDeclaration, ProcessingInstruction, Comment)
            while(XmlReader.NodeType == XmlNodeType.Text || XmlReader.NodeType == XmlNodeType.CDATA )
            {
                XmlReader.MoveToContent();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Consumes an end tag only when one is next, so callers can call this unconditionally.
        /// </summary>
        public void ReadEndElement()
        {
            SkipWhitespace();
            if(XmlReader.NodeType == XmlNodeType.EndElement)
            {
                XmlReader.ReadEndElement();
                SkipWhitespace();
            }
        }

        /// <summary>
        /// Skips to just past the current element's end tag. The loop stops at an end tag no deeper
        /// than the start, at end of input, or at the first later node at any depth whose name
        /// matches the starting element, ignoring case under the current culture.
        /// </summary>
        public void ReadToEndElement()
        {
            SkipWhitespace();
            string elementName = string.Empty;
            int depth = Depth;
            if(XmlReader.NodeType == XmlNodeType.Element)
            {
                elementName = Name;
            }
            // An empty element has no end tag, so the reader only moves to the next node.
            if(XmlReader.IsEmptyElement)
            {
                ReadNextNode();
                return;
            }
            // Keeps the first pass from matching the starting element against its own name.
            bool atStartNode = true;

            while((XmlReader.NodeType != XmlNodeType.EndElement || XmlReader.Depth > depth) && !XmlReader.EOF)
            {
                // The name check is off when starting on a non-element, since elementName stays
                // empty.
                if(!atStartNode && !string.IsNullOrEmpty(elementName) && string.Compare(Name, elementName, true) == 0)
                {
                    break;
                }
                ReadNextNode();
                atStartNode = false;
            }
            // Now read the end tag of and element
            ReadEndElement();
        }

        public string ReadElementAsString()
        {
            return ReadElementAsString(Name);
        }

        /// <summary>
        /// &lt;s/&gt; gives null, while &lt;s&gt;&lt;/s&gt; gives an empty string.
        /// </summary>
        public string ReadElementAsString(string name)
        {
            string s;
            if(ReadNullRedirect())
                return null;
            if(ReadStartElementAndMoveToContent(name))
            {
                s = XmlReader.ReadContentAsString();
            }
            else
            {
                s = string.Empty;
            }
            ReadEndElement();
            return s;
        }

        public int ReadElementAsInt()
        {
            return ReadElementAsInt(Name);
        }

        /// <summary>
        /// Null-marked or textless elements give 0. Text that is not a valid integer makes
        /// ReadContentAsInt throw.
        /// </summary>
        public int ReadElementAsInt(string name)
        {
            int i;
            if(ReadNullRedirect())
                return 0;
            if(ReadStartElementAndMoveToContent(name))
            {
                i = XmlReader.ReadContentAsInt();
            }
            else
            {
                i = 0;
            }
            ReadEndElement();
            return i;
        }

        public int? ReadElementAsNullableInt()
        {
            return ReadElementAsNullableInt(Name);
        }

        /// <summary>
        /// Null comes only from a null-marked empty element. &lt;n&gt;&lt;/n&gt; has no text and
        /// gives 0, not null; the other nullable readers follow the same rule.
        /// </summary>
        public int? ReadElementAsNullableInt(string name)
        {
            if (ReadNullRedirect())
                return null;
            return ReadElementAsInt(name);
        }

        public bool ReadElementAsBool()
        {
            return ReadElementAsBool(Name);
        }

        public bool ReadElementAsBool(string name)
        {
            bool b;
            if (ReadNullRedirect())
                return false;
            if(ReadStartElementAndMoveToContent(name))
            {
                b = XmlReader.ReadContentAsBoolean();
            }
            else
            {
                b = false;
            }
            ReadEndElement();
            return b;
        }

        public bool? ReadElementAsNullableBool()
        {
            return ReadElementAsNullableBool(Name);
        }

        public bool? ReadElementAsNullableBool(string name)
        {
            if (ReadNullRedirect())
                return null;
            return ReadElementAsBool(name);
        }

        public T ReadElementAsEnum<T>() where T : struct
        {
            return ReadElementAsEnum<T>(Name);
        }

        /// <summary>
        /// Missing or empty text gives default(T), the enum's zero value. Enum.Parse is
        /// case-sensitive, accepts numeric strings and throws ArgumentException for an unknown
        /// name.
        /// </summary>
        public T ReadElementAsEnum<T>(string name) where T : struct
        {
            string s = ReadElementAsString(name);
            if (string.IsNullOrEmpty(s))
                return default(T);
            return (T)Enum.Parse(typeof(T), s);
        }

        public T? ReadElementAsNullableEnum<T>() where T : struct
        {
            return ReadElementAsNullableEnum<T>(Name);
        }

        /// <summary>
        /// Unlike the non-nullable version, empty text gives null here rather than the zero value.
        /// </summary>
        public T? ReadElementAsNullableEnum<T>(string name) where T : struct
        {
            if (ReadNullRedirect())
                return null;
            string s = ReadElementAsString(name);
            if (string.IsNullOrEmpty(s))
                return null;
            return (T)Enum.Parse(typeof(T), s);
        }

        public Guid ReadElementAsGuid()
        {
            return ReadElementAsGuid(Name);
        }

        public Guid ReadElementAsGuid(string name)
        {
            Guid g;
            if (ReadNullRedirect())
                return Guid.Empty;
            if (ReadStartElementAndMoveToContent(name))
            {
                // new Guid throws FormatException when the text is not a GUID.
                g = new Guid(XmlReader.ReadContentAsString());
            }
            else
            {
                g = Guid.Empty;
            }
            ReadEndElement();
            return g;
        }

        public Guid? ReadElementAsNullableGuid()
        {
            return ReadElementAsNullableGuid(Name);
        }

        public Guid? ReadElementAsNullableGuid(string name)
        {
            if (ReadNullRedirect())
                return null;
            return ReadElementAsGuid(name);
        }

        public DateTime ReadElementAsDateTime()
        {
            return ReadElementAsDateTime(Name);
        }

        /// <summary>
        /// A null-marked element or one without text gives DateTime.MinValue rather than failing.
        /// </summary>
        public DateTime ReadElementAsDateTime(string name)
        {
            DateTime dt;
            if (ReadNullRedirect())
                return DateTime.MinValue;
            if(ReadStartElementAndMoveToContent(name))
            {
                dt = XmlReader.ReadContentAsDateTime();
            }
            else
            {
                dt = DateTime.MinValue;
            }
            ReadEndElement();
            return dt;
        }

        public DateTime? ReadElementAsNullableDateTime()
        {
            return ReadElementAsNullableDateTime(Name);
        }

        public DateTime? ReadElementAsNullableDateTime(string name)
        {
            if (ReadNullRedirect())
                return null;
            return ReadElementAsDateTime(name);
        }

        public decimal ReadElementAsDecimal()
        {
            return ReadElementAsDecimal(Name);
        }

        public decimal ReadElementAsDecimal(string name)
        {
            decimal d;
            if (ReadNullRedirect())
                return new decimal(0);
            if (ReadStartElementAndMoveToContent(name))
            {
                d=XmlReader.ReadContentAsDecimal();
            }
            else
            {
                d=new decimal(0);
            }
            ReadEndElement();
            return d;
        }

        public decimal? ReadElementAsNullableDecimal()
        {
            return ReadElementAsNullableDecimal(Name);
        }

        public decimal? ReadElementAsNullableDecimal(string name)
        {
            if (ReadNullRedirect())
                return null;
            return ReadElementAsDecimal(name);
        }

        public double ReadElementAsDouble()
        {
            return ReadElementAsDouble(Name);
        }

        public double ReadElementAsDouble(string name)
        {
            double d;
            if (ReadNullRedirect())
                return 0.0;
            if(ReadStartElementAndMoveToContent(name))
            {
                d = XmlReader.ReadContentAsDouble();
            }
            else
            {
                d = 0.0;
            }
            ReadEndElement();
            return d;
        }

        public double? ReadElementAsNullableDouble()
        {
            return ReadElementAsNullableDouble(Name);
        }

        public double? ReadElementAsNullableDouble(string name)
        {
            if (ReadNullRedirect())
                return null;
            return ReadElementAsDouble(name);
        }

        public float ReadElementAsFloat()
        {
            return ReadElementAsFloat(Name);
        }

        public float ReadElementAsFloat(string name)
        {
            float f;
            if (ReadNullRedirect())
                return 0.0f;
            if(ReadStartElementAndMoveToContent(name))
            {
                f = XmlReader.ReadContentAsFloat();
            }
            else
            {
                f = 0.0f;
            }
            ReadEndElement();
            return f;
        }

        public float? ReadElementAsNullableFloat()
        {
            return ReadElementAsNullableFloat(Name);
        }

        public float? ReadElementAsNullableFloat(string name)
        {
            if (ReadNullRedirect())
                return null;
            return ReadElementAsFloat(name);
        }

        public long ReadElementAsLong()
        {
            return ReadElementAsLong(Name);
        }

        public long ReadElementAsLong(string name)
        {
            long l;
            if (ReadNullRedirect())
                return 0L;
            if(ReadStartElementAndMoveToContent(name))
            {
                l = XmlReader.ReadContentAsLong();
            }
            else
            {
                l = 0L;
            }
            ReadEndElement();
            return l;
        }

        public long? ReadElementAsNullableLong()
        {
            return ReadElementAsNullableLong(Name);
        }

        public long? ReadElementAsNullableLong(string name)
        {
            if (ReadNullRedirect())
                return null;
            return ReadElementAsLong(name);
        }

        public byte[] ReadElementAsBinary()
        {
            return ReadElementAsBinary(Name);
        }

        public byte[] ReadElementAsBinary(string name)
        {
            if (ReadNullRedirect())
                return null;
            ReadStartElement(name);
            XmlReader.MoveToContent();
            // The reader converts the content to a byte array from base64 text.
            byte[] bary = (byte[]) XmlReader.ReadContentAs(typeof (byte[]), null);
            ReadEndElement();
            return bary;
        }

        /// <summary>
        /// True once the reader has left the container. That means its end tag (matched by name
        /// only, so a nested element with the same name also ends it), no current node, a depth
        /// less than the container's, or end of input.
        /// </summary>
        public bool IsCreationNodeEndElement()
        {
            if (XmlReader.NodeType == XmlNodeType.EndElement && Name == CreationNodeName)
                return true;
            if (XmlReader.NodeType == XmlNodeType.None)
                return true;
            if (XmlReader.Depth < CreationNodeDepth)
                return true;
            return XmlReader.EOF;
        }

        /// <summary>
        /// Load reads from the reader's current position, so the reader is advanced past what was
        /// loaded.
        /// </summary>
        public string GetReaderXml()
        {
            XmlDocument Xml = new XmlDocument();
            Xml.Load(XmlReader);
            return Xml.OuterXml;
        }
    }
}
