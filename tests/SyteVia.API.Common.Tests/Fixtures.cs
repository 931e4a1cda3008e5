/*
 * Supplies test doubles for the common library. A client's Send fails a set number of times and
 * hands each failure to the retry machinery. An async result is finished by hand, and there are
 * cloneable items plus list and dictionary subclasses, one of which writes its entries as custom
 * XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using SyteVia.API.Common.Communication;
using SyteVia.API.Common.Interfaces;
using SyteVia.API.Common.Serialization;
using SyteVia.API.Common.Types;

namespace SyteVia.API.Common.Tests
{
    /// <summary>
    /// A communication client whose calls fail while failures are left, retried through the Retry event.
    /// </summary>
    public class FlakyClient : CommBase
    {
        /// <summary>
        /// Matches Send's signature so the retry machinery can invoke it again with the saved
        /// message.
        /// </summary>
        private delegate string SendMethod(string message);

        public int Calls;
        public int FailuresLeft;
        public Exception Failure = new WebException("no route", WebExceptionStatus.ConnectFailure);

        public string Send(string message)
        {
            try
            {
                Calls++;
                // Post-decrement: FailuresLeft of 1 throws once and leaves 0, so the next call
                // succeeds.
                if (FailuresLeft-- > 0)
                    throw Failure;
                return message + " sent";
            }
            catch (Exception ex)
            {
                // The message is packed as the argument list for replaying the call, and "state"
                // is what handlers read as AdditionalState.
                RetryEventArgs e = OnRetry(new SendMethod(Send), false, new ArrayList { message }, ex, "state");
                if (e != null && e.RetryFunctionCalled)
                    return (string)e.RetryFunctionReturnValue;
                // A bare throw rethrows the original failure, so callers see the WebException
                // itself when no retry ran.
                throw;
            }
        }
    }

    /// <summary>
    /// An asynchronous sum whose owner completes it.
    /// </summary>
    public class SumResult : AsyncResult<int>
    {
        public SumResult(AsyncCallback callback, object state, object owner) : base(callback, state, owner, "Sum") { }

        public void Finish(int result, Exception exception)
        {
            // The result is stored before Complete signals waiters, so a waiter woken by Complete
            // finds it set.
            SetResult(result);
            Complete(false, exception);
        }
    }

    /// <summary>
    /// An item that clones itself shallowly.
    /// </summary>
    public class Item : ICloneable
    {
        public string Name;

        public object Clone()
        {
            return new Item { Name = Name };
        }
    }

    /// <summary>
    /// An item that clones itself deeply.
    /// </summary>
    public class DeepItem : IDeepCloneable
    {
        public object DeepClone()
        {
            return new DeepItem();
        }
    }

    public class Bag : CloneableListBase<object> { }

    public class Shelf : CloneableDictionaryBase<string, object>
    {
        public Shelf() { }

        public Shelf(IEqualityComparer<string> comparer) : base(comparer) { }
    }

    /// <summary>
    /// A dictionary that writes and reads its items as &lt;Item key="..."&gt;&lt;Name&gt;...&lt;/Name&gt;&lt;/Item&gt;.
    /// </summary>
    public class Catalog : CloneableDictionaryBase<string, Item>
    {
        protected override void WriteXml(XmlWriterHelper helper)
        {
            foreach (KeyValuePair<string, Item> entry in this)
            {
                helper.WriteStartElement("Item");
                helper.WriteAttributeString("key", entry.Key);
                helper.WriteElement("Name", entry.Value.Name);
                helper.WriteEndElement();
            }
        }

        protected override void ReadXmlItem(XmlReaderHelper helper)
        {
            // Elements other than Item fall back to the base handling.
            if (helper.LocalName != "Item")
            {
                base.ReadXmlItem(helper);
                return;
            }
            // The key attribute is read while the reader still sits on the start tag, before
            // ReadStartElement moves past it.
            string key = helper.XmlReader.GetAttribute("key");
            helper.ReadStartElement("Item");
            Add(key, new Item { Name = helper.ReadElementAsString("Name") });
            helper.ReadEndElement();
        }
    }
}
