using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.IO;

namespace SyteVia.API.Common.Communication
{
  /// <summary>
  /// Base class for re-try communication on all protocol layers
  /// </summary>
  public abstract class CommBase : IDisposable
  {
    /// <summary>
    /// Retry counts are guarded by the private _SyncLock, not by this object.
    /// </summary>
    protected object SyncLock = new object();

    /// <summary>
    /// Defaults are no delay floor, not silent, and MaxRetryCount 0, meaning no instance-wide
    /// limit.
    /// </summary>
    private TimeSpan _RetryDelayTimeSpan = TimeSpan.Zero;
    private bool _SilentRetry;
    private int _MaxRetryCount;

    /// <summary>
    /// Event to signal retry.
    /// </summary>
    public event RetryEventHandler Retry;

    /// <summary>
    /// Culture of current thread, given as string.
    /// </summary>
    protected string CurrentCulture
    {
      get
      {
        // Returns the UI culture of the calling thread, for example "en-US", not
        // CultureInfo.CurrentCulture.
        return CultureInfo.CurrentUICulture.Name;
      }
    }

    #region Public properties

    /// <summary>
    /// Determines whether or not to call the event on retry. By Default, "false"
    /// </summary>
    public bool SilentRetry
    {
      get
      {
        return _SilentRetry;
      }
      set
      {
        // ORed with the per-call flag in OnRetry, so true here makes every retry silent regardless
        // of what callers pass.
        _SilentRetry = value;
      }
    }

    /// <summary>
    /// Delay time for wait before retry operation. Application specific delays should
    /// be given here to avoid extermination of resources.
    /// </summary>
    public TimeSpan RetryDelayTimeSpan
    {
      get 
      {
        return _RetryDelayTimeSpan;
      }
      set
      {
        // Used as a minimum in OnRetry; a per-call delay can raise it but not lower it.
        _RetryDelayTimeSpan = value;
      }
    }

    /// <summary>
    /// Set this to maximum number allowed for retry. Be reasonable.
    /// </summary>
    public int MaxRetryCount
    {
      get
      {
        return _MaxRetryCount;
      }
      set
      {
        // Values of 0 or less mean no instance-wide limit; a positive value caps any per-call
        // limit.
        _MaxRetryCount = value;
      }
    }
    #endregion
    #region Protected utility methods

    /// <summary>
    /// Determines whether or no we should retry given the exception
    /// </summary>
    public virtual bool IsRetryException(Exception ex)
    {
      bool returnValue = false;

      try
      {
        // While a debugger is attached every exception is treated as retryable, including ones
        // that are not network related. Any exception from the check itself is swallowed and
        // classification goes on.
        if (Debugger.IsAttached)
        {
          return true;
        }
      }
      catch
      {
      }

      // The checks below apply to the exception returned by ExceptionUtility.GetRealException, not
      // necessarily to ex as passed.
      ex = ExceptionUtility.GetRealException(ex);
      if (ex is WebException)
      {
        WebException webEx = (WebException)ex;
        // Statuses not listed here, such as UnknownError, fall out of the switch and give false.
        // ProtocolError covers any error status in a received HTTP response, so client errors are
        // retried as well as server errors.
        switch (webEx.Status)
        {
          //Connection to service providers can be intermittent, hence retry for
          //connection related issues.
          case WebExceptionStatus.NameResolutionFailure:
          case WebExceptionStatus.ConnectFailure:
          case WebExceptionStatus.ReceiveFailure:
          case WebExceptionStatus.SendFailure:
          case WebExceptionStatus.ProtocolError:
          case WebExceptionStatus.ConnectionClosed:
          case WebExceptionStatus.ServerProtocolViolation:
          case WebExceptionStatus.KeepAliveFailure:
          case WebExceptionStatus.Timeout:
          case WebExceptionStatus.ProxyNameResolutionFailure:
            return true;

          //Do not retry on largely client side issues
          case WebExceptionStatus.PipelineFailure:
          case WebExceptionStatus.RequestCanceled:
          case WebExceptionStatus.TrustFailure:
          case WebExceptionStatus.SecureChannelFailure:
          case WebExceptionStatus.Pending:
            return false;
        }
      }
      else if (ex is IOException && ex.InnerException is SocketException)
      {
        returnValue = true;
      }
      else if (ex is InvalidOperationException)
      {
        returnValue = true;
      }

      return returnValue;
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return null otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <returns>Retried event argument if retried or null</returns>
    protected RetryEventArgs OnRetry(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex)
    {
      // All shorter overloads forward to the full one with no additional state, not silent, zero
      // delay and a limit of 0, which lets the instance settings decide.
      return OnRetry(retryFunction, isRetryFunctionAsync, arguments, ex, null, false, TimeSpan.Zero, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return null otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <returns>Retried event argument if retried or null</returns>
    /// <param name="silentRetry">Whether to show retry dialogs or not</param>
    protected RetryEventArgs OnRetry(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, bool silentRetry)
    {
      return OnRetry(retryFunction, isRetryFunctionAsync, arguments, ex, null, silentRetry, TimeSpan.Zero, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return null otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <returns>Retried event argument if retried or null</returns>
    /// <param name="retryDelayTimeSpan">The delay to give for the re-try caller</param>
    protected RetryEventArgs OnRetry(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, TimeSpan retryDelayTimeSpan)
    {
      return OnRetry(retryFunction, isRetryFunctionAsync, arguments, ex, null, false, retryDelayTimeSpan, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return null otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <param name="additionalState">Object indicating any additional state associated with this exception</param>
    /// <returns>Retried event argument if retried or null</returns>
    protected RetryEventArgs OnRetry(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState)
    {
      return OnRetry(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, false, TimeSpan.Zero, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return null otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <param name="additionalState">Object indicating any additional state associated with this exception</param>
    /// <returns>Retried event argument if retried or null</returns>
    /// <param name="silentRetry">Whether to show retry dialogs or not</param>
    protected RetryEventArgs OnRetry(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState, bool silentRetry)
    {
      return OnRetry(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, silentRetry, TimeSpan.Zero, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return null otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <param name="additionalState">Object indicating any additional state associated with this exception</param>
    /// <returns>Retried event argument if retried or null</returns>
    /// <param name="retryDelayTimeSpan">The delay to give for the re-try caller</param>
    protected RetryEventArgs OnRetry(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState, TimeSpan retryDelayTimeSpan)
    {
      return OnRetry(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, false, retryDelayTimeSpan, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return null otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <param name="additionalState">Object indicating any additional state associated with this exception</param>
    /// <returns>Retried event argument if retried or null</returns>
    /// <param name="silentRetry">Whether to show retry dialogs or not</param>
    /// <param name="retryDelayTimeSpan">The delay to give for the re-try caller</param>
    protected RetryEventArgs OnRetry(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState, bool silentRetry, TimeSpan retryDelayTimeSpan)
    {
      return OnRetry(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, silentRetry, retryDelayTimeSpan, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return null otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <param name="additionalState">Object indicating any additional state associated with this exception</param>
    /// <returns>Retried event argument if retried or null</returns>
    /// <param name="silentRetry">Whether to show retry dialogs or not</param>
    /// <param name="retryDelayTimeSpan">The delay to give for the re-try caller</param>
    /// <param name="maxRetryCount">Maximum number of retries or 0 if deafult should be used</param>
    protected RetryEventArgs OnRetry(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState, bool silentRetry, TimeSpan retryDelayTimeSpan, int maxRetryCount)
    {
      // Without a subscriber nothing is classified or counted, and the caller gets null.
      if (Retry == null)
      {
        return null;
      }

      // Classification and the event arguments both use the unwrapped exception, not the one
      // passed in.
      ex = ExceptionUtility.GetRealException(ex);
      if (!IsRetryException(ex))
      {
        return null;
      }

      // The instance delay acts as a floor and the larger of the two is used. With 5 s on the
      // instance, 2 s per call gives 5 s and 10 s per call gives 10 s.
      if (RetryDelayTimeSpan > retryDelayTimeSpan)
      {
        retryDelayTimeSpan = RetryDelayTimeSpan;
      }

      // The per-call and instance limits are merged. If both are positive the smaller wins (3 and
      // 5 give 3); if only the instance limit is positive it is used (0 and 5 give 5); otherwise
      // the per-call value stands (0 and 0 give 0).
      if (maxRetryCount > 0 && MaxRetryCount > 0)
      {
        maxRetryCount = Math.Min(maxRetryCount, MaxRetryCount);
      }
      else if (maxRetryCount <= 0 && MaxRetryCount > 0)
      {
        maxRetryCount = MaxRetryCount;
      }

      RetryEventArgs rargs = null;

      // Counts are keyed by the delegate's Type, not by the delegate instance, so every retry
      // function of the same delegate type shares one counter on this object. A null retryFunction
      // throws here.
      int retryCount = GetRetryCount(retryFunction.GetType());
      // Zero means no limit. With a limit of 3, counts 0, 1 and 2 raise the event with
      // CurrentRetryCount 1, 2 and 3; at count 3 null is returned without raising it.
      if (maxRetryCount != 0 && retryCount >= maxRetryCount)
      {
        return null;
      }

      // Incremented before the event is raised, so a failure inside a retried call made by the
      // handler sees the new count and the limit takes effect.
      IncrementRetryCount(retryFunction.GetType());

      try
      {
        rargs = new RetryEventArgs(retryFunction, isRetryFunctionAsync, arguments, ex,
                                    additionalState, silentRetry || this.SilentRetry,
                                    retryDelayTimeSpan, maxRetryCount, retryCount + 1);
        // Handlers run synchronously on this thread, and a retry happens only if a handler calls
        // RetryLastCall. An exception from a handler propagates to the caller after the finally
        // block runs.
        Retry(this, rargs);
      }
      finally
      {
        // For synchronous retry functions the counter is cleared when the outermost handler
        // returns or throws. Nested retries raised from inside the handler therefore accumulate
        // against the limit, while a later, separate failure starts again at 0. Asynchronous retry
        // functions keep their count until InitializeRetryCount is called.
        if (!isRetryFunctionAsync)
        {
          InitializeRetryCount(retryFunction.GetType());
        }
      }

      // Returned whether or not a handler retried; callers check RetryFunctionCalled, Handled or
      // Cancel.
      return rargs;
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return false otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <returns>Whether to retry or not</returns>
    protected bool OnRetrySimple(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex)
    {
      // All shorter overloads forward to the full one with the same defaults as OnRetry.
      return OnRetrySimple(retryFunction, isRetryFunctionAsync, arguments, ex, null, false, TimeSpan.Zero, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return false otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <returns>Whether to retry or not</returns>
    /// <param name="silentRetry">Whether to show retry dialogs or not</param>
    protected bool OnRetrySimple(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, bool silentRetry)
    {
      return OnRetrySimple(retryFunction, isRetryFunctionAsync, arguments, ex, null, silentRetry, TimeSpan.Zero, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return false otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <returns>Whether to retry or not</returns>
    /// <param name="retryDelayTimeSpan">The delay to give for the re-try caller</param>
    protected bool OnRetrySimple(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, TimeSpan retryDelayTimeSpan)
    {
      return OnRetrySimple(retryFunction, isRetryFunctionAsync, arguments, ex, null, false, retryDelayTimeSpan, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return false otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <param name="additionalState">Object indicating any additional state associated with this exception</param>
    /// <returns>Whether to retry or not</returns>
    protected bool OnRetrySimple(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState)
    {
      return OnRetrySimple(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, false, TimeSpan.Zero, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return false otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <param name="additionalState">Object indicating any additional state associated with this exception</param>
    /// <returns>Whether to retry or not</returns>
    /// <param name="silentRetry">Whether to show retry dialogs or not</param>
    protected bool OnRetrySimple(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState, bool silentRetry)
    {
      return OnRetrySimple(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, silentRetry, TimeSpan.Zero, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return false otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <param name="additionalState">Object indicating any additional state associated with this exception</param>
    /// <returns>Whether to retry or not</returns>
    /// <param name="retryDelayTimeSpan">The delay to give for the re-try caller</param>
    protected bool OnRetrySimple(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState, TimeSpan retryDelayTimeSpan)
    {
      return OnRetrySimple(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, false, retryDelayTimeSpan, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return false otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <param name="additionalState">Object indicating any additional state associated with this exception</param>
    /// <returns>Whether to retry or not</returns>
    /// <param name="silentRetry">Whether to show retry dialogs or not</param>
    /// <param name="retryDelayTimeSpan">The delay to give for the re-try caller</param>
    protected bool OnRetrySimple(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState, bool silentRetry, TimeSpan retryDelayTimeSpan)
    {
      return OnRetrySimple(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, silentRetry, retryDelayTimeSpan, 0);
    }

    /// <summary>
    /// Give arguments to the event if present, considering the configured time delays;
    /// return false otherwise
    /// </summary>
    /// <param name="retryFunction">Function to be called in delegate form only to be called on retry</param>
    /// <param name="isRetryFunctionAsync">Whether retry function is async delegate or not</param>
    /// <param name="ex">Exception e family originally thrown by the original function</param>
    /// <param name="arguments">Arguments to be sent back for retry function when delegate is called by event receiver</param>
    /// <param name="additionalState">Object indicating any additional state associated with this exception</param>
    /// <returns>Whether to retry or not</returns>
    /// <param name="silentRetry">Whether to show retry dialogs or not</param>
    /// <param name="retryDelayTimeSpan">The delay to give for the re-try caller</param>
    /// <param name="maxRetryCount">Maximum number of retries or 0 if deafult should be used</param>
    protected bool OnRetrySimple(Delegate retryFunction, bool isRetryFunctionAsync, ArrayList arguments, Exception ex, object additionalState, bool silentRetry, TimeSpan retryDelayTimeSpan, int maxRetryCount)
    {
      RetryEventArgs e = OnRetry(retryFunction, isRetryFunctionAsync, arguments, ex, additionalState, silentRetry, retryDelayTimeSpan, maxRetryCount);

      // True only when a handler went through RetryLastCall with Cancel unset. A null result (no
      // subscriber, a non-retryable exception or the limit reached) gives false.
      if (e != null && e.RetryFunctionCalled)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Initializes retryCount for the given delegate.
    /// </summary>
    /// <param name="rargs">Retry arguments.</param>
    public void InitializeRetryCount(RetryEventArgs rargs)
    {
      // rargs must not be null and must carry a retry function; the count is keyed by its delegate
      // type.
      InitializeRetryCount(rargs.RetryFunction.GetType());
    }

    /// <summary>
    /// Initializes retryCount for the given delegate.
    /// </summary>
    /// <param name="retryDelegateType">Delegate type eg. typeof(DownloadApplicationPackageMethod).</param>
    public void InitializeRetryCount(Type retryDelegateType)
    {
      // Removing the entry makes GetRetryCount return 0 again; an absent entry is not an error.
      lock (_SyncLock)
      {
        if (_RetryCounts.ContainsKey(retryDelegateType))
          _RetryCounts.Remove(retryDelegateType);
      }
    }

    /// <summary>
    /// Increments retryCount for the given delegate.
    /// </summary>
    /// <param name="rargs">Retry arguments.</param>
    public void IncrementRetryCount(RetryEventArgs rargs)
    {
      IncrementRetryCount(rargs.RetryFunction.GetType());
    }

    /// <summary>
    /// Increments retryCount for the given delegate.
    /// </summary>
    /// <param name="retryDelegateType">Delegate type eg. typeof(DownloadApplicationPackageMethod).</param>
    public void IncrementRetryCount(Type retryDelegateType)
    {
      lock (_SyncLock)
      {
        // A first increment creates the entry at 0 and then stores 1.
        if (!_RetryCounts.ContainsKey(retryDelegateType))
          _RetryCounts.Add(retryDelegateType, 0);

        _RetryCounts[retryDelegateType] = _RetryCounts[retryDelegateType] + 1;
      }
    }

    /// <summary>
    /// Gets retryCount for the given delegate.
    /// </summary>
    /// <param name="rargs">Retry arguments.</param>
    /// <returns>Retry value of the given delegate.</returns>
    public int GetRetryCount(RetryEventArgs rargs)
    {
      return GetRetryCount(rargs.RetryFunction.GetType());
    }

    /// <summary>
    /// Gets retryCount for the given delegate.
    /// </summary>
    /// <param name="retryDelegateType">Delegate type eg. typeof(DownloadApplicationPackageMethod).</param>
    /// <returns>Retry value of the given delegate.</returns>
    public int GetRetryCount(Type retryDelegateType)
    {
      int retryCount;
      lock (_SyncLock)
      {
        // A type that was never counted, or was reset, reports 0.
        if (!_RetryCounts.ContainsKey(retryDelegateType))
          retryCount = 0;
        else
          retryCount = _RetryCounts[retryDelegateType];
      }
      return retryCount;
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Public dispose no arguments
    /// </summary>
    public void Dispose()
    {
      // Repeat calls return here only if Dispose(bool) reached this base implementation and set
      // _Disposed. An override that does not call base runs again on every call.
      if (_Disposed)
      {
        return;
      }

      // Dispose all resources
      Dispose(true);

      //No need for finalization
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Protected dispose that can be overriden
    /// </summary>
    /// <param name="disposing">Dispose now</param>
    protected virtual void Dispose(bool disposing)
    {
      _Disposed = true;
    }
    #endregion

    #region Private utility methods
    private bool _Disposed;
    private object _SyncLock = new object();
    /// <summary>
    /// Dictionary is not thread-safe, so every read and write goes through _SyncLock.
    /// </summary>
    private Dictionary<System.Type, int> _RetryCounts = new Dictionary<System.Type, int>();
    #endregion
  }
}
