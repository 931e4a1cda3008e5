using System;
using System.Threading;

namespace SyteVia.API.Common.Communication
{
    /// <summary>
    /// Used as the base class for async results that return no value.
    /// </summary>
    public class AsyncResult : IAsyncResult
    {
        /// <summary>
        /// Waits until the operation has completed, ends it and rethrows the exception it completed with, if any.
        /// </summary>
        /// <param name="result">The async result returned when the operation was begun.</param>
        /// <param name="owner">The object that began the operation.</param>
        /// <param name="operationId">The identifier of the operation that was begun.</param>
        public static void End(IAsyncResult result, object owner, string operationId)
        {
            AsyncResult asyncResult = result as AsyncResult;

            if (asyncResult == null)
            {
                throw new ArgumentException("Result passed represents an operation not supported by this framework.", "result");
            }

            // Owner is compared by reference and operationId by string value.
            if (asyncResult.m_Owner != owner || asyncResult.m_OperationId != operationId)
            {
                throw new ArgumentException("Result passed was not begun by this owner for this operation.", "result");
            }

            // The flag is tested and set under the lock, so that of two concurrent End calls only
            // one proceeds and the other throws.
            lock (asyncResult.m_SyncLock)
            {
                if (asyncResult.m_EndCalled)
                {
                    throw new InvalidOperationException("End was already called for this operation.");
                }
                asyncResult.m_EndCalled = true;
            }

            // Complete may run between this check and the wait. The handle is then either set by
            // Complete or created already signaled by the getter, so the wait returns in both
            // cases.
            if (!asyncResult.IsCompleted)
            {
                asyncResult.AsyncWaitHandle.WaitOne();
                lock (asyncResult.m_SyncLock)
                {
                    // Only this waiting path closes the handle; a handle created by a caller after
                    // the operation had completed is left open.
                    asyncResult.m_AsyncWaitHandle.Close();
                    asyncResult.m_AsyncWaitHandle = null;
                }
            }

            if (asyncResult.m_Exception != null)
            {
                throw asyncResult.m_Exception;
            }
        }

        private readonly AsyncCallback m_AsyncCallback;
        private readonly object m_AsyncState;
        private readonly object m_Owner;
        private readonly string m_OperationId;
        private readonly object m_SyncLock = new object();
        private ManualResetEvent m_AsyncWaitHandle;
        private bool m_CompletedSynchronously;
        private bool m_IsCompleted;
        private bool m_EndCalled;
        private Exception m_Exception;

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="asyncCallback">The callback provided to the owner object.</param>
        /// <param name="state">User supplied state.</param>
        /// <param name="owner">The object that begins the operation.</param>
        /// <param name="operationId">The identifier of the operation.</param>
        public AsyncResult(AsyncCallback asyncCallback, object state, object owner, string operationId)
        {
            m_AsyncCallback = asyncCallback;
            m_AsyncState = state;
            m_Owner = owner;
            m_OperationId = operationId;
        }

        #region IAsyncResult Members

        /// <summary>
        /// Gets the user supplied state.
        /// </summary>
        public object AsyncState
        {
            get { return m_AsyncState; }
        }

        /// <summary>
        /// Gets a handle that is signaled when the operation has completed.
        /// </summary>
        public WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (m_SyncLock)
                {
                    if (m_AsyncWaitHandle == null)
                    {
                        // Created lazily under the lock with its initial state taken from
                        // m_IsCompleted. A handle first requested after Complete has run is
                        // therefore already signaled, and WaitOne cannot miss the completion.
                        m_AsyncWaitHandle = new ManualResetEvent(m_IsCompleted);
                    }
                    return m_AsyncWaitHandle;
                }
            }
        }

        /// <summary>
        /// Gets whether the operation completed on the thread that began it.
        /// </summary>
        public bool CompletedSynchronously
        {
            get { lock (m_SyncLock) { return m_CompletedSynchronously; } }
        }

        /// <summary>
        /// Gets whether the operation has completed.
        /// </summary>
        public bool IsCompleted
        {
            get { lock (m_SyncLock) { return m_IsCompleted; } }
        }

        #endregion

        /// <summary>
        /// Completes the operation: signals the wait handle and calls the callback.
        /// </summary>
        /// <param name="completedSynchronously">True if the operation completed on the thread that began it.</param>
        /// <param name="exception">The exception the operation failed with, or null if it succeeded.</param>
        protected void Complete(bool completedSynchronously, Exception exception)
        {
            lock (m_SyncLock)
            {
                if (m_IsCompleted)
                {
                    throw new InvalidOperationException("The operation was already completed.");
                }
                m_IsCompleted = true;
                m_CompletedSynchronously = completedSynchronously;
                m_Exception = exception;
                if (m_AsyncWaitHandle != null)
                {
                    m_AsyncWaitHandle.Set();
                }
            }

            // Invoked after the lock is released and after IsCompleted is true, so a callback that
            // calls End finds the operation completed and does not wait. An exception from the
            // callback propagates to the caller of Complete.
            if (m_AsyncCallback != null)
            {
                m_AsyncCallback(this);
            }
        }
    }
}
