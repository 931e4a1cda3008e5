/*
 * Demonstrates the SyteVia common library from a console entry point: Main reports an operating
 * system, round-trips a DriverCatalog through XML and looks up its schema, then runs a
 * DriverClient download whose first attempt fails. DriverCatalog writes each entry as a Driver
 * element and reads that shape back, passing other elements to its base. DriverClient counts calls
 * in _Calls, so only the first call throws, and recovery depends on the Retry handler Main
 * attaches before downloading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using System.Xml.Schema;
using SyteVia.API.Common.Communication;
using SyteVia.API.Common.Serialization;
using SyteVia.API.Common.Types;

namespace SyteVia.API.Common.Example
{
    /// <summary>
    /// A driver, as held in a <see cref="DriverCatalog"/>.
    /// </summary>
    public class Driver
    {
        public string Version;
    }

    /// <summary>
    /// Drivers by name, written as &lt;Driver key="name"&gt;&lt;Version&gt;...&lt;/Version&gt;&lt;/Driver&gt;.
    /// </summary>
    public class DriverCatalog : CloneableDictionaryBase<string, Driver>
    {
        protected override void WriteXml(XmlWriterHelper helper)
        {
            // Writes one Driver element per entry, with the key as an attribute, so ReadXmlItem
            // can rebuild the same key and value pairs.
            foreach (KeyValuePair<string, Driver> entry in this)
            {
                helper.WriteStartElement("Driver");
                helper.WriteAttributeString("key", entry.Key);
                helper.WriteElement("Version", entry.Value.Version);
                helper.WriteEndElement();
            }
        }

        protected override void ReadXmlItem(XmlReaderHelper helper)
        {
            // Elements other than Driver go to the base reader, so they are not read as entries.
            if (helper.LocalName != "Driver")
            {
                base.ReadXmlItem(helper);
                return;
            }
            // The key is read while the reader still sits on the Driver start tag, before
            // ReadStartElement moves into its content.
            string key = helper.XmlReader.GetAttribute("key");
            helper.ReadStartElement("Driver");
            Add(key, new Driver { Version = helper.ReadElementAsString("Version") });
            helper.ReadEndElement();
        }
    }

    /// <summary>
    /// A client whose first call fails to connect; the failed call is retried through the Retry event.
    /// </summary>
    public class DriverClient : CommBase
    {
        private delegate string DownloadMethod(string name);

        /// <summary>
        /// Counts every Download call, including calls made through a retry, and is never reset, so
        /// only the first call on an instance fails.
        /// </summary>
        private int _Calls;

        public string Download(string name)
        {
            try
            {
                // With pre-increment, the first call sees 1 and throws a ConnectFailure
                // WebException, while later calls return a message with the call number.
                if (++_Calls == 1)
                    throw new WebException("Unable to connect to the driver service.", WebExceptionStatus.ConnectFailure);
                return name + " driver downloaded on call " + _Calls;
            }
            catch (Exception ex)
            {
                // Passes Download and its argument list so a Retry handler can repeat the same
                // call, and the result is used only when the handler reports that the retry
                // function was called.
                RetryEventArgs e = OnRetry(new DownloadMethod(Download), false, new ArrayList { name }, ex);
                if (e != null && e.RetryFunctionCalled)
                    return (string)e.RetryFunctionReturnValue;
                // Rethrows the original exception, keeping its stack trace, when no retry ran.
                throw;
            }
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            // The operating system of a funky string such as Win32NT-6.1-8, or of this machine.
            OperatingSystemInfo os = args.Length > 0 ? OSUtility.GetOperatingSystemInfo(args[0]) : OSUtility.GetOperatingSystemInfo();
            OperatingSystems osValue = args.Length > 0 ? OSUtility.GetOperatingSystemEnum(args[0]) : OSUtility.GetOperatingSystemEnum();
            // A string outside the catalogue gives a null os, printed as placeholders, while the
            // enum value is printed as returned.
            Console.WriteLine("Operating system: {0} ({1}), {2}", os == null ? "not in the catalogue" : os.FriendlyName, os == null ? "-" : os.ShortName, osValue);

            // A dictionary written to XML, read back, and its schema looked up where App.config points.
            DriverCatalog catalog = new DriverCatalog();
            catalog.Add("printer", new Driver { Version = "2.1" });
            catalog.Add("scanner", new Driver { Version = "1.4" });
            string xml = catalog.ToXML();
            Console.WriteLine(xml);
            DriverCatalog read = DriverCatalog.FromXML<DriverCatalog>(xml);
            Console.WriteLine("Read back {0} drivers; printer {1}, scanner {2}", read.Count, read["printer"].Version, read["scanner"].Version);
            XmlSchemaSet schemas = new XmlSchemaSet();
            XmlQualifiedName schemaName = DriverCatalog.GetSchema(typeof(DriverCatalog), "", schemas);
            Console.WriteLine("Schema of {0} read from {1}", schemaName, DriverCatalog.GetSchemaUrl(typeof(DriverCatalog)));

            // A call that fails once to connect, retried through the Retry event.
            DriverClient client = new DriverClient { MaxRetryCount = 3, RetryDelayTimeSpan = TimeSpan.FromMilliseconds(100) };
            // Attached before Download is called, so the first failure has a handler to retry it.
            client.Retry += (sender, e) =>
            {
                Console.WriteLine("Retry {0} of {1} after: {2}", e.CurrentRetryCount, e.MaxRetryCount, e.Exception.Message);
                e.RetryLastCall();
            };
            // If RetryLastCall re-invokes Download with "printer", _Calls reaches 2 and this
            // prints "printer driver downloaded on call 2".
            Console.WriteLine(client.Download("printer"));
        }
    }
}
