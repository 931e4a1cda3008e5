using System;

namespace SyteVia.API.Common.Communication
{
    /// <summary>
    /// Used as the base class for async results.
    /// </summary>
    /// <typeparam name="TResult">The return type of this async result.</typeparam>
    public class AsyncResult<TResult> : AsyncResult
    {
        /// <summary>
        /// Hides the base End so callers get the typed value, while the base End still runs with
        /// the same owner and operation id.
        /// </summary>
        public new static TResult End(IAsyncResult result, object owner, string operationId)
        {
            AsyncResult<TResult> asyncResult = result as AsyncResult<TResult>;

            // A null result or one of another type throws here, before the base End is called.
            if (asyncResult == null)
            {
                throw new ArgumentException("Result passed represents an operation not supported by this framework.", "result");
            }

            AsyncResult.End(result, owner, operationId);

            // Yields default(TResult) if SetResult was never called.
            return asyncResult.m_Result;
        }

        private TResult m_Result = default(TResult);

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="asyncCallback">The callback provided to the owner object.</param>
        /// <param name="state">User supplied state.</param>
        public AsyncResult(AsyncCallback asyncCallback, object state, object owner, string operationId)
            : base(asyncCallback, state, owner, operationId)
        {
        }

        /// <summary>
        /// Sets the result of the operation.
        /// </summary>
        /// <param name="result">The value for TResult.</param>
        protected void SetResult(TResult result)
        {
            m_Result = result;
        }
    }
}
