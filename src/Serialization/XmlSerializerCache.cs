/*
 * Hands out XmlSerializer instances, building each only once per distinct combination of type,
 * extra types, and root element name and namespace, then reusing it from a static dictionary. The
 * three public overloads all lead into one private method. That method derives a string key,
 * constructs a serializer on a miss and returns the stored one, all under a single lock shared by
 * every caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;

namespace SyteVia.API.Common.Serialization
{
    public static class XmlSerializerCache
    {
        static XmlSerializerCache()
        {
            SerializerCache = new Dictionary<String, XmlSerializer>();
            SyncRoot = new object();
        }

        public static XmlSerializer Create(Type type)
        {
            return Create(type, rootAttribute: null, extraTypes: null);
        }

        public static XmlSerializer Create(Type type, Type[] extraTypes)
        {
            return Create(type, rootAttribute: null, extraTypes: extraTypes);
        }

        public static XmlSerializer Create(Type type, XmlRootAttribute root)
        {
            return Create(type, root, null);
        }

        private static XmlSerializer Create(Type type, XmlRootAttribute rootAttribute, Type[] extraTypes)
        {
            XmlSerializer serializer = null;

            lock (SyncRoot)
            {
                // The key starts with the type's full name. Each extra type appends ':' and its
                // name, and a root appends ':element:namespace', so type A.Order with root Item in
                // namespace urn:x gives 'A.Order:Item:urn:x'.
                string key = type.ToString();

                if (extraTypes != null)
                {
                    foreach (Type t in extraTypes)
                    {
                        key += String.Format(CultureInfo.InvariantCulture, ":{0}", t.ToString());
                    }
                }

                if (rootAttribute != null)
                {
                    key += String.Format(CultureInfo.InvariantCulture, ":{0}:{1}", rootAttribute.ElementName, rootAttribute.Namespace);
                }

                // On a miss the root attribute takes precedence over extra types; the public
                // overloads never pass both, so only one branch applies to any key.
                if (!SerializerCache.ContainsKey(key))
                {
                    if (rootAttribute != null)
                    {
                        serializer = new XmlSerializer(type, rootAttribute);
                    }
                    else if (extraTypes != null)
                    {
                        serializer = new XmlSerializer(type, extraTypes);
                    }
                    else
                    {
                        serializer = new XmlSerializer(type);
                    }

                    try
                    {
                        SerializerCache.Add(key, serializer);
                    }
                    catch (Exception exception)
                    {
                        // Attaches the computed key to the failure so the catcher can tell which
                        // cache entry could not be stored.
                        exception.Data.Add("SerializerKey", key);
                        throw exception;
                    }
                }

                serializer = SerializerCache[key];
            }

            return serializer;
        }

        private static readonly Dictionary<String, XmlSerializer> SerializerCache;
        private static object SyncRoot;
    }
}
