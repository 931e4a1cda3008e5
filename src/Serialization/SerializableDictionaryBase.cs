/*
 * A Dictionary base class that can also write and read itself as XML through IXmlSerializable. The
 * static ToXML and FromXML overloads forward to SerializationUtility, and the instance ToXML
 * overloads route this object into the same calls. ReadXml and WriteXml only walk the XML; the
 * per-entry work is left to the overridable ReadXmlItem and WriteXml(XmlWriterHelper). The static
 * schema helpers load an XSD from a URL found by short type name and add it to a caller's
 * XmlSchemaSet.
 */
namespace SyteVia.API.Common.Serialization
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Text;
	using System.Xml.Serialization;
	using System.Xml.Schema;
	using System.Collections.Generic;

	using SyteVia.API.Common.Types;

	///<summary>
	///SerializableDictionaryBase provides the needed interface for IXmlSerializable and adds serialization helper functions.
	///</summary>
	[XmlInclude(typeof(CloneableDictionaryBase<,>))]
	public abstract class SerializableDictionaryBase<T, U> : Dictionary<T, U>, IXmlSerializable where U : class
	{
		#region public static serialization/deserialization functions
		#region ToXML functions
		/// <summary>
		/// The generic parameter is constrained to derived dictionary types, so any subclass can be
		/// passed without a cast; the XML text itself comes from SerializationUtility.
		/// </summary>
		public static string ToXML<DictionaryType>(
			DictionaryType value
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			return SerializationUtility.ToXML(value);
		}
		public static string ToXML<DictionaryType>(
			DictionaryType value,
			Encoding encoding
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			return SerializationUtility.ToXML(value, encoding);
		}
		public static string ToXML<DictionaryType>(
			DictionaryType value,
			XmlRootAttribute rootAttribute
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			return SerializationUtility.ToXML(value, rootAttribute);
		}
		public static string ToXML<DictionaryType>(
			DictionaryType value,
			Encoding encoding,
			XmlRootAttribute rootAttribute
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			return SerializationUtility.ToXML(value, encoding, rootAttribute);
		}
		/// <summary>
		/// The Stream overloads write into the caller's stream and return nothing; the caller keeps
		/// ownership of the stream.
		/// </summary>
		public static void ToXML<DictionaryType>(
			DictionaryType value,
			Stream stream
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			SerializationUtility.ToXML(value, stream);
		}
		public static void ToXML<DictionaryType>(
			DictionaryType value,
			Stream stream,
			Encoding encoding
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			SerializationUtility.ToXML(value, stream, encoding);
		}
		public static void ToXML<DictionaryType>(
			DictionaryType value,
			Stream stream,
			XmlRootAttribute rootAttribute
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			SerializationUtility.ToXML(value, stream, rootAttribute);
		}
		public static void ToXML<DictionaryType>(
			DictionaryType value,
			Stream stream,
			Encoding encoding,
			XmlRootAttribute rootAttribute
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			SerializationUtility.ToXML(value, stream, encoding, rootAttribute);
		}
		public static void ToXML<DictionaryType>(
			DictionaryType value,
			XmlWriter writer
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			SerializationUtility.ToXML(value, writer);
		}
		public static void ToXML<DictionaryType>(
			DictionaryType value,
			XmlWriter writer,
			XmlRootAttribute rootAttribute
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			SerializationUtility.ToXML(value, writer, rootAttribute);
		}
		public static void ToXML<DictionaryType>(
			DictionaryType value,
			TextWriter writer
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			SerializationUtility.ToXML(value, writer);
		}
		public static void ToXML<DictionaryType>(
			DictionaryType value,
			TextWriter writer,
			XmlRootAttribute rootAttribute
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			SerializationUtility.ToXML(value, writer, rootAttribute);
		}
		#endregion
		#region FromXML functions
		
		/// <summary>
		/// Being generic over the derived type, the caller names the concrete dictionary class and
		/// gets that class back without casting.
		/// </summary>
		public static DictionaryType FromXML<DictionaryType>(
			string xml
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			return SerializationUtility.FromXML<DictionaryType>(xml);
		}
		
		public static DictionaryType FromXML<DictionaryType>(
			string xml,
			XmlRootAttribute rootAttribute
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			return SerializationUtility.FromXML<DictionaryType>(xml, rootAttribute);
		}
		
		public static DictionaryType FromXML<DictionaryType>(
			StreamReader streamReader
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			return SerializationUtility.FromXML<DictionaryType>(streamReader);
		}
		public static DictionaryType FromXML<DictionaryType>(
			StreamReader streamReader,
			XmlRootAttribute rootAttribute
			) where DictionaryType : SerializableDictionaryBase<T, U>
		{
			return SerializationUtility.FromXML<DictionaryType>(streamReader, rootAttribute);
		}
		#endregion
		#region GetSchema
		
		/// <summary>
		/// Only type.Name is used, not the namespace-qualified name, so two types sharing a short
		/// name map to the same schema.
		/// </summary>
		public static XmlQualifiedName GetSchema(Type type, string ns, XmlSchemaSet xs)
		{
			return GetSchema(type.Name, ns, xs);
		}
		
		/// <summary>
		/// The XmlUrlResolver is set on the schema set before the schema is added, so that
		/// references inside the loaded XSD can be resolved through URLs. The returned qualified
		/// name is built only from the given typeName and ns.
		/// </summary>
		public static XmlQualifiedName GetSchema(string typeName, string ns, XmlSchemaSet xs)
		{
			XmlSchema schema = GetSchemaInternal(typeName);
			xs.XmlResolver = new XmlUrlResolver();
			xs.Add(schema);
			return new XmlQualifiedName(typeName, ns);
		}
		
		public static XmlSchema GetSchemaInternal(Type type)
		{
			return GetSchemaInternal(type.Name);
		}
		
		/// <summary>
		/// The XSD is read straight from the URL given by GetSchemaUrl and deserialized into an
		/// XmlSchema. The reader is disposed by the using block once deserialization returns.
		/// </summary>
		public static XmlSchema GetSchemaInternal(string typeName)
		{
			XmlSerializer sRead = new XmlSerializer(typeof(XmlSchema));
			using (XmlTextReader schemaReader = new XmlTextReader(GetSchemaUrl(typeName)))
			{
				// With DTD processing prohibited, a schema document that contains a DTD makes the
				// read throw rather than process it.
				schemaReader.DtdProcessing = DtdProcessing.Prohibit;
				XmlSchema schema = (XmlSchema)sRead.Deserialize(schemaReader);
				return schema;
			}
		}
		
		public static string GetSchemaUrl(Type type)
		{
			return GetSchemaUrl(type.Name);
		}
		
		/// <summary>
		/// The XSD location is looked up in GlobalProperties by the short type name.
		/// </summary>
		public static string GetSchemaUrl(string typeName)
		{
			return GlobalProperties.GetSchemaXsdUrl(typeName);
		}
		#endregion
		#endregion

		#region public methods
		#region constructors
		/// <summary>
		/// Each constructor passes straight through to the matching Dictionary constructor and adds
		/// no state of its own.
		/// </summary>
		public SerializableDictionaryBase() : base() { }
		public SerializableDictionaryBase(int capacity) : base(capacity) { }
		public SerializableDictionaryBase(System.Collections.Generic.IEqualityComparer<T> comparer) : base(comparer) { }
		public SerializableDictionaryBase(int capacity, System.Collections.Generic.IEqualityComparer<T> comparer) : base(capacity, comparer) { }
		public SerializableDictionaryBase(System.Collections.Generic.IDictionary<T, U> items) : base(items) { }
		public SerializableDictionaryBase(System.Collections.Generic.IDictionary<T, U> items, System.Collections.Generic.IEqualityComparer<T> comparer) : base(items, comparer) { }
		#endregion
		#region ToXML methods
		/// <summary>
		/// Inside the class, this has the static type SerializableDictionaryBase&lt;T, U&gt;, so
		/// that is the type the static overload infers for DictionaryType.
		/// </summary>
		public virtual string ToXML()
		{
			return ToXML(this);
		}
		public virtual string ToXML(Encoding encoding)
		{
			return ToXML(this, encoding);
		}
		public virtual string ToXML(XmlRootAttribute rootAttribute)
		{
			return ToXML(this, rootAttribute);
		}
		public virtual string ToXML(Encoding encoding, XmlRootAttribute rootAttribute)
		{
			return ToXML(this, encoding, rootAttribute);
		}
		/// <summary>
		/// The stream, writer and text-writer overloads call SerializationUtility directly instead
		/// of going through the static overloads, which forward there anyway.
		/// </summary>
		public virtual void ToXML(Stream stream)
		{
			SerializationUtility.ToXML(this, stream);
		}
		public virtual void ToXML(Stream stream, Encoding encoding)
		{
			SerializationUtility.ToXML(this, stream, encoding);
		}
		public virtual void ToXML(Stream stream, XmlRootAttribute rootAttribute)
		{
			SerializationUtility.ToXML(this, stream, rootAttribute);
		}
		public virtual void ToXML(Stream stream, Encoding encoding, XmlRootAttribute rootAttribute)
		{
			SerializationUtility.ToXML(this, stream, encoding, rootAttribute);
		}
		public virtual void ToXML(XmlWriter writer)
		{
			SerializationUtility.ToXML(this, writer);
		}
		public virtual void ToXML(XmlWriter writer, XmlRootAttribute rootAttribute)
		{
			SerializationUtility.ToXML(this, writer, rootAttribute);
		}
		public virtual void ToXML(TextWriter writer)
		{
			SerializationUtility.ToXML(this, writer);
		}
		public virtual void ToXML(TextWriter writer, XmlRootAttribute rootAttribute)
		{
			SerializationUtility.ToXML(this, writer, rootAttribute);
		}
		#endregion
		#region IXmlSerializable Methods
		
		/// <summary>
		/// This always throws, so any caller of the interface method fails here; the static
		/// GetSchema overloads give schema access instead.
		/// </summary>
		public virtual XmlSchema GetSchema()
		{
			throw new NotImplementedException("SerializableDictionaryBase.GetSchema method is deprecated");
		}
		
		/// <summary>
		/// The loop runs until the helper reports the end element of the node it was created on.
		/// Elements go to ReadXmlItem, whitespace is skipped, and any other node, such as a comment
		/// or text, is passed over with reader.Read. Each call made in the loop must move the
		/// reader forward, or the loop never ends.
		/// </summary>
		public virtual void ReadXml(XmlReader reader)
		{
			XmlReaderHelper helper = new XmlReaderHelper(reader);

			#region read xml data node
			while (!helper.IsCreationNodeEndElement())
			{
				if (helper.NodeType == XmlNodeType.Element)
					ReadXmlItem(helper);
				else if (helper.NodeTypeIsWhitespace)
					helper.SkipWhitespace();
				else
					reader.Read();
			}
			#endregion
			helper.ReadEndElement();
		}
		/// <summary>
		/// The default moves past the node and adds no entry. Overrides must consume the whole item
		/// element and put its key and value into the dictionary.
		/// </summary>
		protected virtual void ReadXmlItem(XmlReaderHelper helper)
		{
			helper.ReadNextNode();
		}
		
		/// <summary>
		/// The raw writer is wrapped in an XmlWriterHelper, and the work is handed to the protected
		/// overload so derived classes can write entries through the helper.
		/// </summary>
		public virtual void WriteXml(XmlWriter writer)
		{
			XmlWriterHelper helper = new XmlWriterHelper(writer);
			WriteXml(helper);
		}
		/// <summary>
		/// Empty in the base class, so a dictionary that does not override this writes no entries.
		/// </summary>
		protected virtual void WriteXml(XmlWriterHelper helper)
		{
		}
		#endregion
		#endregion
	}
}
