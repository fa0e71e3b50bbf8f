/*
 * Checks the threading helpers. Work given to a thread runs off the test thread, and a coroutine
 * thread waits for a task it yields. The null dispatcher runs work at once, a failing task still
 * ends, and InterWaitOne keeps to its timeout.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Threading;
using UnityThreading;
using Xunit;

public class ThreadingTests
{
	/// <summary>
	/// Adds 1, then 2 from the task after its 50 ms sleep, then 3, so a 3 before a 2 would mean the
	/// thread did not wait.
	/// </summary>
	static IEnumerator Steps(BlockingCollection<int> steps)
	{
		steps.Add(1);
		yield return ((Action)(() => { Thread.Sleep(50); steps.Add(2); })).RunAsync();
		steps.Add(3);
	}

	[Fact]
	public void ThreadsRunTheirWorkElsewhereAndWaitForTheTasksTheyYield()
	{
		if (Dispatcher.CurrentNoThrow == null)
			new Dispatcher();
		var worker = new BlockingCollection<int>();
		new ActionThread(t => worker.Add(Environment.CurrentManagedThreadId));
		// Waits up to five seconds for the thread to report its id.
		Assert.True(worker.TryTake(out int thread, 5000));
		Assert.NotEqual(Environment.CurrentManagedThreadId, thread);

		var steps = new BlockingCollection<int>();
		new EnumeratableActionThread(t => Steps(steps));
		for (int step = 1; step <= 3; step++)
			Assert.True(steps.TryTake(out int taken, 5000) && taken == step);
	}

	[Fact]
	public void NullDispatcherRunsAtOnceAndAFailedTaskStillEnds()
	{
		int ran = 0;
		NullDispatcher.Null.Dispatch(() => ran++);
		Assert.Equal(1, ran);

		var log = new System.IO.StringWriter();
		Console.SetOut(log);
		var failed = ((Action)(() => throw new InvalidOperationException("task failed"))).RunAsync();
		var waiter = new Thread(failed.Wait);
		waiter.Start();
		// The waiting thread must return within five seconds even though the task threw.
		Assert.True(waiter.Join(5000));
		Assert.Contains("task failed", log.ToString());

		var signal = new ManualResetEvent(false);
		Assert.False(signal.InterWaitOne(10));
		signal.Set();
		Assert.True(signal.InterWaitOne(TimeSpan.Zero));
	}
}
