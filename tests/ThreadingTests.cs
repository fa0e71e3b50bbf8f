using System;
using System.Collections;
using System.Threading;
using UnityThreading;
using Xunit;

public class ThreadingTests
{
	static IEnumerator Steps(Channel steps)
	{
		steps.Add(1);
		yield return ((Action)(() => { Thread.Sleep(50); steps.Add(2); })).RunAsync();
		steps.Add(3);
	}

	[Fact]
	public void ThreadsRunTheirWorkElsewhereAndPassValuesThroughAChannel()
	{
		if (Dispatcher.CurrentNoThrow == null)
			new Dispatcher();
		var channel = new Channel();
		new ActionThread(t => { channel.Add(Environment.CurrentManagedThreadId); channel.Add("done"); });
		Assert.NotEqual(Environment.CurrentManagedThreadId, channel.Get());
		Assert.Equal("done", channel.Get());

		var steps = new Channel();
		new EnumeratableActionThread(t => Steps(steps));
		Assert.Equal(new object[] { 1, 2, 3 }, new[] { steps.Get(), steps.Get(), steps.Get() });

		int ticks = 0;
		var tick = new TickThread(() => Interlocked.Increment(ref ticks), 1);
		Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref ticks) >= 3, 5000));
		tick.Exit();
		Thread.Sleep(100);
		int stopped = Volatile.Read(ref ticks);
		Thread.Sleep(100);
		Assert.Equal(stopped, Volatile.Read(ref ticks));
	}

	[Fact]
	public void NullDispatcherRunsAtOnceAndAFailedTaskStillEnds()
	{
		int ran = 0;
		NullDispatcher.Null.Dispatch(() => ran++);
		Assert.Equal(1, ran);
		Assert.Equal(7, NullDispatcher.Null.Dispatch(() => 7).Result);

		Func<int> answer = () => 6 * 7;
		Assert.Equal(42, answer.RunAsync().Result);
		var log = new System.IO.StringWriter();
		Console.SetOut(log);
		var failed = ((Action)(() => throw new InvalidOperationException("task failed"))).RunAsync();
		var waiter = new Thread(failed.Wait);
		waiter.Start();
		Assert.True(waiter.Join(5000));
		Assert.Contains("task failed", log.ToString());

		var signal = new ManualResetEvent(false);
		Assert.False(signal.InterWaitOne(10));
		signal.Set();
		Assert.True(signal.InterWaitOne(TimeSpan.Zero));
	}
}
