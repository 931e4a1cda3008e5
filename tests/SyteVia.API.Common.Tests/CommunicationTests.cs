/*
 * Exercises the retry support of the communication base class through the FlakyClient fixture, and
 * the End protocol of async results through SumResult. The retry tests drive a Send that fails a
 * set number of times, then check when the Retry event is raised, what it receives, and how the
 * retry limit and Cancel stop repeats. The End tests finish a result on another thread or
 * beforehand, and check that End waits, returns the result or rethrows the failure, and refuses a
 * wrong caller or a second call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using SyteVia.API.Common.Communication;
using Xunit;

namespace SyteVia.API.Common.Tests
{
    public class CommunicationTests
    {
        [Fact]
        public void RetryLastCall_RepeatsTheFailedCallWithItsArguments()
        {
            // One failure left means the first Send throws and the retried call succeeds; the 1 ms
            // delay keeps any wait between attempts short.
            FlakyClient client = new FlakyClient { FailuresLeft = 1, MaxRetryCount = 3, RetryDelayTimeSpan = TimeSpan.FromMilliseconds(1), SilentRetry = true };
            RetryEventArgs seen = null;
            client.Retry += (sender, e) => { seen = e; e.RetryLastCall(); };

            // Trace: call 1 drops FailuresLeft from 1 to 0 and throws, the handler's RetryLastCall
            // reruns Send with the same message, call 2 returns "hello sent", and the catch block
            // returns that value.
            Assert.Equal("hello sent", client.Send("hello"));

            Assert.Equal(2, client.Calls);
            Assert.IsType<WebException>(seen.Exception);
            Assert.Equal("state", seen.AdditionalState);
            Assert.Equal(3, seen.MaxRetryCount);
            Assert.Equal(1, seen.CurrentRetryCount);
            Assert.Equal(TimeSpan.FromMilliseconds(1), seen.RetryDelayTimeSpan);
            Assert.True(seen.SilentRetry);
            Assert.True(seen.Handled);
            Assert.True(seen.RetryFunctionCalled);
        }

        [Fact]
        public void IsRetryException_RetriesConnectionFailuresOnly()
        {
            FlakyClient client = new FlakyClient();

            // A connection failure counts even wrapped in a TargetInvocationException, and an
            // IOException counts only with a SocketException inside; a trust failure or an
            // argument error does not count.
            Assert.True(client.IsRetryException(new TargetInvocationException(new WebException("x", WebExceptionStatus.ConnectFailure))));
            Assert.True(client.IsRetryException(new IOException("x", new SocketException())));
            Assert.True(client.IsRetryException(new InvalidOperationException()));
            Assert.False(client.IsRetryException(new WebException("x", WebExceptionStatus.TrustFailure)));
            Assert.False(client.IsRetryException(new IOException("x")));
            Assert.False(client.IsRetryException(new ArgumentException()));
        }

        [Fact]
        public void Send_FailsWithoutRetryWhenNoHandlerOrTheExceptionIsRefused()
        {
            FlakyClient unhandled = new FlakyClient { FailuresLeft = 1 };
            Assert.Throws<WebException>(() => unhandled.Send("x"));
            Assert.Equal(1, unhandled.Calls);

            FlakyClient refused = new FlakyClient { FailuresLeft = 1, Failure = new ArgumentException() };
            int events = 0;
            refused.Retry += (sender, e) => { events++; e.RetryLastCall(); };
            // An ArgumentException is not a retry exception, so the event is never raised and the
            // handler's count stays 0.
            Assert.Throws<ArgumentException>(() => refused.Send("x"));
            Assert.Equal(0, events);
        }

        [Fact]
        public void MaxRetryCount_LimitsTheRetriesAndZeroMeansNoLimit()
        {
            FlakyClient limited = new FlakyClient { FailuresLeft = int.MaxValue, MaxRetryCount = 2 };
            List<string> counts = new List<string>();
            // With a limit of 2 the handler sees retries 1 and 2, and the third failure is not
            // retried, giving three calls.
            limited.Retry += (sender, e) => { counts.Add(e.CurrentRetryCount + "/" + e.MaxRetryCount); e.RetryLastCall(); };

            Exception thrown = Record.Exception(() => limited.Send("x"));

            // The failure surfaces through nested Send calls, so it is unwrapped before its type
            // is checked.
            Assert.IsType<WebException>(ExceptionUtility.GetRealException(thrown));
            Assert.Equal(new[] { "1/2", "2/2" }, counts);
            Assert.Equal(3, limited.Calls);

            FlakyClient unlimited = new FlakyClient { FailuresLeft = 5 };
            unlimited.Retry += (sender, e) => e.RetryLastCall();
            Assert.Equal("x sent", unlimited.Send("x"));
            Assert.Equal(6, unlimited.Calls);
        }

        [Fact]
        public void Cancel_StopsRetryLastCall()
        {
            FlakyClient client = new FlakyClient { FailuresLeft = 1 };
            // Setting Cancel before RetryLastCall makes that call do nothing, so Send rethrows
            // after one call.
            client.Retry += (sender, e) => { e.Cancel = true; e.RetryLastCall(); Assert.False(e.RetryFunctionCalled); };

            Assert.Throws<WebException>(() => client.Send("x"));
            Assert.Equal(1, client.Calls);
        }

        [Fact]
        public void End_WaitsForTheResultAndCallsTheCallbackWithItsState()
        {
            object owner = new object();
            List<object> callbackStates = new List<object>();
            ManualResetEventSlim callbackRan = new ManualResetEventSlim();
            SumResult sum = new SumResult(result => { callbackStates.Add(result.AsyncState); callbackRan.Set(); }, "my state", owner);

            // Finishing on a pool thread after 50 ms means End finds the result not yet completed
            // and must block on the wait handle.
            ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(50); sum.Finish(42, null); });

            Assert.Equal(42, AsyncResult<int>.End(sum, owner, "Sum"));
            Assert.True(sum.IsCompleted);
            Assert.False(sum.CompletedSynchronously);
            // Complete signals the handle before it runs the callback, so End can return first;
            // the test therefore waits for the callback instead of checking at once.
            Assert.True(callbackRan.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal(new object[] { "my state" }, callbackStates);
        }

        [Fact]
        public void End_RethrowsTheFailureAndRefusesAnotherCallerOrASecondEnd()
        {
            object owner = new object();
            SumResult sum = new SumResult(null, null, owner);
            TimeoutException failure = new TimeoutException();
            sum.Finish(0, failure);

            // These mismatched calls fail the owner, operation or type check before End is marked
            // as called, so the one real End remains for the line after them.
            Assert.Throws<ArgumentException>(() => AsyncResult<int>.End(sum, new object(), "Sum"));
            Assert.Throws<ArgumentException>(() => AsyncResult<int>.End(sum, owner, "Product"));
            Assert.Throws<ArgumentException>(() => AsyncResult<int>.End(new AsyncResult<string>(null, null, owner, "Sum"), owner, "Sum"));
            // The result was finished before End, so End returns without waiting and rethrows the
            // very exception instance passed to Finish.
            Assert.Same(failure, Assert.Throws<TimeoutException>(() => AsyncResult<int>.End(sum, owner, "Sum")));
            Assert.Throws<InvalidOperationException>(() => AsyncResult<int>.End(sum, owner, "Sum"));
        }
    }
}
