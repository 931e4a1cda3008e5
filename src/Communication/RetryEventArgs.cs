using System;
using System.Collections;

namespace SyteVia.API.Common.Communication
{
    /// <summary>
    /// Provides data for the <see cref="Retry"/> <see cref="EventArgs"/>
    /// </summary>
    public class RetryEventArgs
    {
        #region Member Variables
        /// <summary>
        /// Carries one retry decision to CommBase.Retry handlers. The retry function, async flag,
        /// arguments, exception and additional state are fixed at construction; the remaining
        /// settings may be changed by a handler before it calls RetryLastCall.
        /// </summary>
        private Delegate m_retryFunction;
        private bool m_isRetryFunctionAsync;

        /// <summary>
        /// Null means the retry function is invoked with no arguments.
        /// </summary>
        private ArrayList m_arguments = null;
        private Exception m_exception = null;
        private object m_additionalState = null;

        private object m_retryFunctionReturnValue = null;

        private bool m_retryFunctionCalled = false;
        /// <summary>
        /// Guards only RetryFunctionCalled and RetryFunctionReturnValue, which RetryLastCall writes
        /// and another thread may read; the other fields are accessed without it.
        /// </summary>
        private object m_threadLock = new object();

        private bool m_silentRetry = false;
        private TimeSpan m_retryDelayTimeSpan = TimeSpan.Zero;

        private int m_maxRetryCount = 0;
        private int m_currentRetryCount = 0;
        
        private bool m_handled = false;
        private bool m_cancel = false;
        #endregion

        #region Properties
        /// <summary>
        /// <para>
        /// Returns a boolean value of true if the <see cref="RetryFunction"/> has been called.
        /// Returns a boolean value of false if the <see cref="RetryFunction"/> has not been called.
        /// </para>
        /// </summary>
        public bool RetryFunctionCalled
        {
            get { lock (m_threadLock) { return m_retryFunctionCalled; } }
            private set { lock (m_threadLock) { m_retryFunctionCalled = value; } }
        }

        /// <summary>
        /// <para>
        /// Returns the return value of the <see cref="RetryFunction"/>.
        /// Returns null if the <see cref="RetryFunction"/> has not been called.
        /// </para>
        /// </summary>
        public object RetryFunctionReturnValue
        {
            get { lock (m_threadLock) { return m_retryFunctionReturnValue; } }
            // Stays null until the retried call returns, keeps its previous value if the call
            // throws, and is null for delegates returning void.
            private set { lock (m_threadLock) { m_retryFunctionReturnValue = value; } }
        }

        /// <summary>
        /// <para>
        /// Returns the delegate of the <see cref="Retry"/> function. This Retry function can be
        /// called anytime during runtime without any exception occuring, or any input to the function.
        /// </para>
        /// </summary>
        public Delegate RetryFunction
        {
            get { return this.m_retryFunction; }
            private set { this.m_retryFunction = value; }
        }

        /// <summary>
        /// <para>
        /// Returns a boolean value. True if the <see cref="RetryFunction"/> is an Asynchronous
        /// function. False if the <see cref="RetryFunction"/> is a Synchronous function.
        /// </para>
        /// </summary>
        public bool IsRetryFunctionAsync
        {
            // CommBase.OnRetry uses this flag to decide whether the retry counter is cleared when
            // the handlers return.
            get { return this.m_isRetryFunctionAsync; }
            private set { this.m_isRetryFunctionAsync = value; }
        }

        /// <summary>
        /// <para>
        /// Returns the thrown exception at the time of firing of the event created by locating
        /// the root exception of all inner exceptions recursively for the thrown exception base.
        /// </para>
        /// </summary>
        public Exception Exception
        {
            get { return this.m_exception; }
            private set { this.m_exception = value; }
        }

        /// <summary>
        /// <para>
        /// Returns an additional input state supplied when the event arguments were created.
        /// </para>
        /// </summary>
        public object AdditionalState
        {
            get { return this.m_additionalState; }
            private set { this.m_additionalState = value; }
        }

        /// <summary>
        /// <para>
        /// Returns an ArrayList containing the arguments (if any) of the function call used before retrying.
        /// </para>
        /// </summary>
        private ArrayList Arguments
        {
            // Private, so handlers cannot replace the list. The ArrayList is the caller's own
            // instance, though, so changes made to it before RetryLastCall change what is passed.
            get { return this.m_arguments; }
            set { this.m_arguments = value; }
        }

        /// <summary>
        /// <para>
        /// Returns a boolean value which flags the retry operation to be performed silently.
        /// If true, it does not show the Yes, No and Cancel message boxes.
        /// If false, it shows the Yes, No and Cancel message boxes prior to retrying.
        /// </para>
        /// </summary>
        public bool SilentRetry
        {
            get { return this.m_silentRetry; }
            // CommBase sets this to true when either the per-call flag or its own SilentRetry is
            // true.
            set { this.m_silentRetry = value; }
        }

        /// <summary>
        /// <para>
        /// Returns a TimeSpan for which the retry operation waits for before retrying.
        /// </para>
        /// </summary>
        public TimeSpan RetryDelayTimeSpan
        {
            get { return this.m_retryDelayTimeSpan; }
            // Read by RetryLastCall, so a handler can change the delay before retrying; zero or
            // negative means no wait.
            set { this.m_retryDelayTimeSpan = value; }
        }

        /// <summary>
        /// <para>
        /// Returns an integer value containing the maximum retry limit for which retry operation cannot exceed.
        /// </para>
        /// </summary>
        public int MaxRetryCount
        {
            get { return this.m_maxRetryCount; }
            // RetryLastCall does not consult MaxRetryCount or CurrentRetryCount, and CommBase
            // enforces its limit from its own counters.
            set { this.m_maxRetryCount = value; }
        }

        /// <summary>
        /// <para>
        /// Returns an integer value containing the current retry iteration.
        /// </para>
        /// </summary>
        public int CurrentRetryCount
        {
            get { return this.m_currentRetryCount; }
            // CommBase sets this to the retry number starting at 1, which is the stored count plus
            // one.
            set { this.m_currentRetryCount = value; }
        }

        /// <summary>
        /// <para>
        /// Returns a boolean value of true if the exception has been handled.
        /// Returns a boolean value of false if the exception has not been handled.
        /// </para>
        /// </summary>
        public bool Handled
        {
            get { return this.m_handled; }
            // RetryLastCall sets this to true; a handler may also set it without retrying.
            set { this.m_handled = value; }
        }

        /// <summary>
        /// <para>
        /// Returns a boolean value of false if the processing of retrying is to continue.
        /// Returns a boolean value of true if the processing of retrying is to be cancelled.
        /// </para>
        /// </summary>
        public bool Cancel
        {
            get { return this.m_cancel; }
            // Checked only at the start of RetryLastCall. Setting it leaves Handled and
            // RetryFunctionCalled unchanged, and the function is not invoked.
            set { this.m_cancel = value; }
        }
        #endregion

        #region Constructor / Destructor
        /// <summary>
        /// <para>
        /// Initializes all member variables and setups the arguments and any additional properties
        /// to be given to the <see cref="Retry"/> <see cref="EventArgs"/> handler parameter.
        /// </para>
        /// </summary>
        /// <param name="retryFunction">The address of the retry function which can be called anytime during runtime.</param>
        /// <param name="isRetryFunctionAsync">True if the retry function is Asynchronous; False if it is Synchronous.</param>
        /// <param name="arguments">The argument list of the function call used prior to retrying.</param>
        /// <param name="ex">The exception handled within an application.</param>
        public RetryEventArgs(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex)
            : this(retryFunction, isRetryFunctionAsync, arguments, ex, null)
        { }

        /// <summary>
        /// <para>
        /// Initializes all member variables and setups the arguments and any additional properties
        /// to be given to the <see cref="Retry"/> <see cref="EventArgs"/> handler parameter.
        /// </para>
        /// </summary>
        /// <param name="retryFunction">The address of the retry function which can be called anytime during runtime.</param>
        /// <param name="isRetryFunctionAsync">True if the retry function is Asynchronous; False if it is Synchronous.</param>
        /// <param name="arguments">The argument list of the function call used prior to retrying.</param>
        /// <param name="ex">The exception handled within an application.</param>
        /// <param name="additionalState">An additional input state to be set and more addtional state to read.</param>
        public RetryEventArgs(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState)
            : this(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, false)
        { }

        /// <summary>
        /// <para>
        /// Initializes all member variables and setups the arguments and any additional properties
        /// to be given to the <see cref="Retry"/> <see cref="EventArgs"/> handler parameter.
        /// </para>
        /// </summary>
        /// <param name="retryFunction">The address of the retry function which can be called anytime during runtime.</param>
        /// <param name="isRetryFunctionAsync">True if the retry function is Asynchronous; False if it is Synchronous.</param>
        /// <param name="arguments">The argument list of the function call used prior to retrying.</param>
        /// <param name="ex">The exception handled within an application.</param>
        /// <param name="additionalState">An additional input state to be set and more addtional state to read.</param>
        /// <param name="silentRetry">Do not show the retry Yes No and Cancel message boxes if true. Show them if false.</param>
        public RetryEventArgs(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState,
            bool silentRetry)
            : this(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, silentRetry, TimeSpan.Zero)
        { }

        /// <summary>
        /// <para>
        /// Initializes all member variables and setups the arguments and any additional properties
        /// to be given to the <see cref="Retry"/> <see cref="EventArgs"/> handler parameter.
        /// </para>
        /// </summary>
        /// <param name="retryFunction">The address of the retry function which can be called anytime during runtime.</param>
        /// <param name="isRetryFunctionAsync">True if the retry function is Asynchronous; False if it is Synchronous.</param>
        /// <param name="arguments">The argument list of the function call used prior to retrying.</param>
        /// <param name="ex">The exception handled within an application.</param>
        /// <param name="additionalState">An additional input state to be set and more addtional state to read.</param>
        /// <param name="retryDelayTimeSpan">A TimeSpan for which the retry function is to wait prior to retrying.</param>
        public RetryEventArgs(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState,
            TimeSpan retryDelayTimeSpan)
            : this(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, false, retryDelayTimeSpan)
        { }

        /// <summary>
        /// <para>
        /// Initializes all member variables and setups the arguments and any additional properties
        /// to be given to the <see cref="Retry"/> <see cref="EventArgs"/> handler parameter.
        /// </para>
        /// </summary>
        /// <param name="retryFunction">The address of the retry function which can be called anytime during runtime.</param>
        /// <param name="isRetryFunctionAsync">True if the retry function is Asynchronous; False if it is Synchronous.</param>
        /// <param name="arguments">The argument list of the function call used prior to retrying.</param>
        /// <param name="ex">The exception handled within an application.</param>
        /// <param name="additionalState">An additional input state to be set and more addtional state to read.</param>
        /// <param name="silentRetry">Do not show the retry Yes No and Cancel message boxes if true. Show them if false.</param>
        /// <param name="retryDelayTimeSpan">A TimeSpan for which the retry function is to wait prior to retrying.</param>
        public RetryEventArgs(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState,
            bool silentRetry, TimeSpan retryDelayTimeSpan)
            : this(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, silentRetry, retryDelayTimeSpan, 0)
        { }

        /// <summary>
        /// <para>
        /// Initializes all member variables and setups the arguments and any additional properties
        /// to be given to the <see cref="Retry"/> <see cref="EventArgs"/> handler parameter.
        /// </para>
        /// </summary>
        /// <param name="retryFunction">The address of the retry function which can be called anytime during runtime.</param>
        /// <param name="isRetryFunctionAsync">True if the retry function is Asynchronous; False if it is Synchronous.</param>
        /// <param name="arguments">The argument list of the function call used prior to retrying.</param>
        /// <param name="ex">The exception handled within an application.</param>
        /// <param name="additionalState">An additional input state to be set and more addtional state to read.</param>
        /// <param name="silentRetry">Do not show the retry Yes No and Cancel message boxes if true. Show them if false.</param>
        /// <param name="retryDelayTimeSpan">A TimeSpan for which the retry function is to wait prior to retrying.</param>
        /// <param name="maxRetryCount">An integer containing the maximum allowable retry count.</param>
        public RetryEventArgs(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState,
            bool silentRetry, TimeSpan retryDelayTimeSpan, int maxRetryCount)
            : this(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, silentRetry, retryDelayTimeSpan, maxRetryCount, 0)
        { }

        /// <summary>
        /// <para>
        /// Initializes all member variables and setups the arguments and any additional properties
        /// to be given to the <see cref="Retry"/> <see cref="EventArgs"/> handler parameter.
        /// </para>
        /// </summary>
        /// <param name="retryFunction">The address of the retry function which can be called anytime during runtime.</param>
        /// <param name="isRetryFunctionAsync">True if the retry function is Asynchronous; False if it is Synchronous.</param>
        /// <param name="arguments">The argument list of the function call used prior to retrying.</param>
        /// <param name="ex">The exception handled within an application.</param>
        /// <param name="additionalState">An additional input state to be set and more addtional state to read.</param>
        /// <param name="silentRetry">Do not show the retry Yes No and Cancel message boxes if true. Show them if false.</param>
        /// <param name="retryDelayTimeSpan">A TimeSpan for which the retry function is to wait prior to retrying.</param>
        /// <param name="maxRetryCount">An integer containing the maximum allowable retry count.</param>
        /// <param name="currentRetryCount">An integer containing the current retry iteration.</param>
        public RetryEventArgs(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState,
            bool silentRetry, TimeSpan retryDelayTimeSpan, int maxRetryCount, int currentRetryCount)
        {
            // No argument is checked; a null retryFunction fails only when RetryLastCall invokes
            // it.
            this.RetryFunction = retryFunction;
            this.IsRetryFunctionAsync = isRetryFunctionAsync;
            this.Arguments = arguments;
            // The exception is stored unwrapped by ExceptionUtility.GetRealException, whatever the
            // caller passed.
            this.Exception = ExceptionUtility.GetRealException(ex);
            this.AdditionalState = additionalState;
            this.SilentRetry = silentRetry;
            this.RetryDelayTimeSpan = retryDelayTimeSpan;
            this.MaxRetryCount = maxRetryCount;
            this.CurrentRetryCount = currentRetryCount;
        }
        #endregion

        #region Method Definitions
        /// <summary>
        /// <para>
        /// Attempts to retry the function used prior to raising an exception, unless the
        /// operation has been cancelled. Waits for <see cref="RetryDelayTimeSpan"/> before retrying.
        /// </para>
        /// </summary>
        public void RetryLastCall()
        {
            // Cancel the retry attempt if it has been set by the application.
            if (Cancel)
                return;

            // Set the states of the arguments when the retry function is called.
            Handled = true;
            // Both flags are set before the delay and the call. They are therefore true even if
            // the retried function throws, and readers on other threads see true while the sleep
            // or call is still running. The delay blocks the thread that called RetryLastCall.
            RetryFunctionCalled = true;

            // Delay prior to function call.
            if (RetryDelayTimeSpan > TimeSpan.Zero)
                System.Threading.Thread.Sleep(RetryDelayTimeSpan);

            // DynamicInvoke needs the argument count and types, in list order, to match the
            // delegate's parameters, or it throws. An exception thrown by the target arrives
            // wrapped in TargetInvocationException. For example, a list ["a", 3] invokes a
            // (string, int) delegate as f("a", 3). Nothing prevents RetryLastCall from being
            // called again, and each call invokes the function again.
            if (Arguments == null)
                RetryFunctionReturnValue = RetryFunction.DynamicInvoke((object[])null);
            else
                RetryFunctionReturnValue = RetryFunction.DynamicInvoke(Arguments.ToArray());
        }
        #endregion
    }
}
