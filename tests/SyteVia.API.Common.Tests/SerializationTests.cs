/*
 * Checks the XML helpers. SerializationUtility round trips objects through strings and streams,
 * and walks list elements with a delegate. XmlWriterHelper and XmlReaderHelper write and read
 * typed elements, with xsi:nil for nulls. The cloneable dictionary base serializes the Catalog
 * fixture and finds its schema. The writer and reader tests move one element at a time, so each
 * call depends on where the previous one left off.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using SyteVia.API.Common.Serialization;
using Xunit;

namespace SyteVia.API.Common.Tests
{
    /// <summary>
    /// A plain type with public fields, the object the serialization helpers round trip.
    /// </summary>
    public class Part
    {
        public string Name;
        public int Count;
    }

    public class SerializationTests
    {
        [Fact]
        public void ToXML_FromXML_RoundTripThroughAStringAStreamAndARootAttribute()
        {
            Part part = new Part { Name = "bolt", Count = 3 };

            Part fromString = SerializationUtility.FromXML<Part>(SerializationUtility.ToXML(part));
            Assert.Equal(("bolt", 3), (fromString.Name, fromString.Count));

            MemoryStream stream = new MemoryStream();
            SerializationUtility.ToXML(part, stream, Encoding.UTF8);
            // The written bytes are copied into a new stream so reading starts at position 0, not
            // at the end where writing left the first stream.
            Part fromStream = SerializationUtility.FromXML<Part>(new MemoryStream(stream.ToArray()), Encoding.UTF8);
            Assert.Equal(("bolt", 3), (fromStream.Name, fromStream.Count));

            XmlRootAttribute root = new XmlRootAttribute("Piece");
            // The root override renames the top element to Piece, so the same override must be
            // passed when reading back.
            string rooted = SerializationUtility.ToXML(part, root);
            Assert.Contains("<Piece", rooted);
            Assert.Equal("bolt", SerializationUtility.FromXML<Part>(rooted, root).Name);

            // An empty string gives null rather than an exception.
            Assert.Null(SerializationUtility.FromXML<Part>(""));
        }

        [Fact]
        public void ReadXml_HandsEachElementToTheDelegateAndSkipsTheRest()
        {
            // Fragment conformance allows the second top-level element, Next, which shows where
            // ReadXml leaves the reader.
            XmlReader reader = XmlReader.Create(new StringReader("<List>\n  <!-- first -->\n  <A>1</A>\n  <A>2</A>\n</List><Next/>"), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment });
            reader.MoveToContent();
            List<int> values = new List<int>();

            // Any node that is not an A element is stepped over with ReadNextNode, so the loop
            // keeps moving.
            SerializationUtility.ReadXml(reader, helper =>
            {
                if (helper.LocalName == "A")
                    values.Add(helper.ReadElementAsInt());
                else
                    helper.ReadNextNode();
            });

            Assert.Equal(new[] { 1, 2 }, values);
            // ReadXml consumes the closing List tag and leaves the reader on the following
            // element.
            Assert.Equal("Next", reader.LocalName);

            XmlReader empty = XmlReader.Create(new StringReader("<List/><Next/>"), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment });
            empty.MoveToContent();
            // For an empty List the delegate must never run, or it would throw.
            SerializationUtility.ReadXml(empty, helper => throw new InvalidOperationException("no element to read"));
            Assert.Equal("Next", empty.LocalName);
        }

        [Fact]
        public void XmlWriterHelper_WritesTypedElementsAndNil()
        {
            StringBuilder xml = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true });
            XmlWriterHelper helper = new XmlWriterHelper(writer);
            Guid guid = new Guid("6f9619ff-8b86-d011-b42d-00c04fc964ff");
            CultureInfo culture = CultureInfo.CurrentCulture;
            // A German culture would write 1.5 as 1,5; the expected output shows numbers and dates
            // written independently of culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");

            helper.WriteStartElement("R");
            // Declaring xsi on the root lets the nil markers below use the xsi prefix.
            helper.WriteAttributeString("xmlns", "xsi", null, XmlSchema.InstanceNamespace);
            // A null attribute value is written as an empty attribute, while a null element value
            // becomes xsi:nil="true".
            helper.WriteAttributeString("a", null);
            helper.WriteElement("N", null);
            helper.WriteElement("V", 12);
            helper.WriteElementNullable<int>("I", 5);
            helper.WriteElementNullable<int>("J", null);
            helper.WriteElementNullable<double>("D", 1.5);
            helper.WriteElementNullable<DateTime>("T", new DateTime(2010, 9, 1, 10, 20, 30));
            helper.WriteElementNullable<bool>("B", true);
            helper.WriteElementNullableGuid("G", guid);
            helper.WriteElementBase64("X", new byte[] { 1, 2, 3 }, 0, 3);
            helper.WriteElementEnum("E", DayOfWeek.Friday);
            helper.WriteElementNullableEnum<DayOfWeek>("F", null);
            helper.WriteElementCData("C", "a<b");
            // WriteElementString drops U+0001 and U+FFFE but keeps the tab.
            helper.WriteElementString("S", "a\u0001b\uFFFEc\td");
            helper.WriteEndElement();
            helper.Flush();
            CultureInfo.CurrentCulture = culture;

            Assert.Equal("<R xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" a=\"\">"
                + "<N xsi:nil=\"true\" /><V>12</V><I>5</I><J xsi:nil=\"true\" /><D>1.5</D><T>2010-09-01T10:20:30</T><B>true</B><G>6f9619ff-8b86-d011-b42d-00c04fc964ff</G>"
                + "<X>AQID</X><E>Friday</E><F xsi:nil=\"true\" /><C><![CDATA[a<b]]></C><S>abc\td</S></R>", xml.ToString());

            StringBuilder objectXml = new StringBuilder();
            XmlWriterHelper objectWriter = new XmlWriterHelper(XmlWriter.Create(objectXml, new XmlWriterSettings { OmitXmlDeclaration = true }));
            objectWriter.WriteStartElement("R");
            objectWriter.WriteObject("Spare", new Part { Name = "bolt" });
            objectWriter.WriteEndElement();
            objectWriter.Flush();
            XmlReader objectReader = XmlReader.Create(new StringReader(objectXml.ToString()));
            objectReader.MoveToContent();
            XmlReaderHelper objectHelper = new XmlReaderHelper(objectReader);
            objectHelper.ReadStartElement("R");

            // WriteObject writes the Part under the element name Spare, with attributes following
            // the name, and the reader turns it back into a Part.
            Assert.StartsWith("<R><Spare ", objectXml.ToString());
            Assert.Equal("bolt", objectHelper.ReadElementAsObject<Part>("Spare").Name);
            // Reading the object consumes Spare completely and stops on the closing R tag.
            Assert.Equal(XmlNodeType.EndElement, objectReader.NodeType);
        }

        [Fact]
        public void XmlReaderHelper_ReadsTypedElementsInTurnAndNilAsNull()
        {
            XmlReader reader = XmlReader.Create(new StringReader(
                "<R xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">"
                + "<S>text</S><I>42</I><B>true</B><G>6f9619ff-8b86-d011-b42d-00c04fc964ff</G><D>2010-09-01T10:20:30</D>"
                + "<M>12.5</M><F>2.25</F><L>9000000000</L><X>AQID</X><E>Friday</E><O>5</O><Last>end</Last>"
                + "<NI xsi:nil=\"true\"/><NB xsi:nil=\"true\"/><NG xsi:nil=\"true\"/><ND xsi:nil=\"true\"/><NE xsi:nil=\"true\"/><NS xsi:nil=\"true\"/><NX xsi:nil=\"true\"/>"
                + "<A><B>x</B><C/></A><Z/><VI>7</VI></R>"));
            reader.MoveToContent();
            XmlReaderHelper helper = new XmlReaderHelper(reader);

            // Each typed read consumes the named element and moves on to the next one, so the
            // calls follow document order.
            helper.ReadStartElement("R");
            Assert.Equal("text", helper.ReadElementAsString("S"));
            Assert.Equal(42, helper.ReadElementAsInt("I"));
            Assert.True(helper.ReadElementAsBool("B"));
            Assert.Equal(new Guid("6f9619ff-8b86-d011-b42d-00c04fc964ff"), helper.ReadElementAsGuid("G"));
            Assert.Equal(new DateTime(2010, 9, 1, 10, 20, 30), helper.ReadElementAsDateTime("D"));
            Assert.Equal(12.5m, helper.ReadElementAsDecimal("M"));
            Assert.Equal(2.25, helper.ReadElementAsDouble("F"));
            Assert.Equal(9000000000L, helper.ReadElementAsLong("L"));
            Assert.Equal(new byte[] { 1, 2, 3 }, helper.ReadElementAsBinary("X"));
            Assert.Equal(DayOfWeek.Friday, helper.ReadElementAsEnum<DayOfWeek>("E"));
            // Without a type argument the content comes back as the string "5".
            Assert.Equal("5", helper.ReadElementAsObject("O"));
            Assert.Equal("end", helper.ReadElementAsString("Last"));
            // Elements marked xsi:nil read as null, whether the value is nullable, a string or
            // binary.
            Assert.Null(helper.ReadElementAsNullableInt("NI"));
            Assert.Null(helper.ReadElementAsNullableBool("NB"));
            Assert.Null(helper.ReadElementAsNullableGuid("NG"));
            Assert.Null(helper.ReadElementAsNullableDateTime("ND"));
            Assert.Null(helper.ReadElementAsNullableEnum<DayOfWeek>("NE"));
            Assert.Null(helper.ReadElementAsString("NS"));
            Assert.Null(helper.ReadElementAsBinary("NX"));
            // These two calls must carry the reader past the A element with its children and the
            // empty Z element, so that VI is next.
            helper.ReadToEndElement();
            helper.ReadToEndElement();
            Assert.Equal(7, helper.ReadElementAsNullableInt("VI"));
            helper.ReadEndElement();
            Assert.True(reader.EOF);

            XmlReader other = XmlReader.Create(new StringReader("<Part><Name>bolt</Name></Part>"));
            other.MoveToContent();
            // Asking for Spare while the reader is on Part fails with an XmlException.
            Assert.Throws<XmlException>(() => new XmlReaderHelper(other).ReadElementAsObject<Part>("Spare"));
        }

        [Fact]
        public void Catalog_ToXML_FromXML_GivesBackTheSameEntries()
        {
            Catalog catalog = new Catalog();
            catalog.Add("a", new Item { Name = "Anvil" });
            catalog.Add("b", new Item { Name = "Bucket" });

            // Catalog's own WriteXml and ReadXmlItem set the markup: one Item element per entry,
            // with the key as an attribute.
            string xml = catalog.ToXML();
            Catalog read = Catalog.FromXML<Catalog>(xml);

            Assert.Contains("<Item key=\"a\">", xml);
            // Entries come back in the order they were written.
            Assert.Equal(new[] { "a", "b" }, read.Keys);
            Assert.Equal(new[] { "Anvil", "Bucket" }, new[] { read["a"].Name, read["b"].Name });
        }

        [Fact]
        public void GetSchema_AddsTheSchemaFromTheConfiguredPlace()
        {
            XmlSchemaSet schemas = new XmlSchemaSet();

            XmlQualifiedName name = Catalog.GetSchema(typeof(Catalog), "urn:catalog", schemas);
            // The set is compiled so that GlobalElements is filled.
            schemas.Compile();

            // The returned name pairs the type name with the namespace passed in, while the global
            // element added from the schema is in no namespace.
            Assert.Equal("schemas/Catalog.xsd", Catalog.GetSchemaUrl("Catalog"));
            Assert.Equal(new XmlQualifiedName("Catalog", "urn:catalog"), name);
            Assert.True(schemas.GlobalElements.Contains(new XmlQualifiedName("Catalog")));
        }
    }
}
