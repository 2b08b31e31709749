/*
 * Checks that a queued Task runs only when its Dispatcher processes the queue. It also checks that
 * an EnumeratableActionThread steps its enumerator on a worker thread, while the Tasks it yields
 * run on the thread that processes Dispatcher.Current.
 */
using System.Collections;
using System.Threading;
using UnityThreading;
using Xunit;

public class ThreadingTests
{
	[Fact]
	public void TaskRunsItsActionWhenTheDispatcherProcessesItsQueue()
	{
		int runs = 0;
		Dispatcher dispatcher = new Dispatcher();
		Task task = new Task(() => runs++);
		dispatcher.AddTask(task);
		Assert.False(task.HasEnded);

		dispatcher.ProcessTasks();

		Assert.Equal(1, runs);
		Assert.True(task.HasEnded);
	}

	static IEnumerator Work(StringWriterLog log, int mainThread)
	{
		log.Add("worker " + (Thread.CurrentThread.ManagedThreadId != mainThread));
		yield return null;
		// The expected log puts "after" behind this Task's line, so the enumerator resumes only
		// once the test thread has run it.
		yield return new Task(() => log.Add("task " + (Thread.CurrentThread.ManagedThreadId == mainThread)));
		log.Add("after");
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ThreadStepsItsEnumeratorAndTheParentRunsAYieldedTask(bool autoStart)
	{
		StringWriterLog log = new StringWriterLog();
		int main = Thread.CurrentThread.ManagedThreadId;
		EnumeratableActionThread thread = new EnumeratableActionThread(t => Work(log, main), autoStart);
		if (!autoStart)
		{
			// Without auto start, nothing may be logged before Start is called.
			Thread.Sleep(50);
			Assert.Empty(log.Lines);
			thread.Start();
		}

		// Polls for up to about 2.5 seconds (500 rounds of 5 ms), running queued Tasks on the test
		// thread.
		for (int i = 0; i < 500 && !thread.HasEnded; i++)
		{
			Dispatcher.Current.ProcessTasks();
			Thread.Sleep(5);
		}

		Assert.True(thread.HasEnded);
		Assert.Equal(new[] { "worker True", "task True", "after" }, log.Lines.ToArray());
	}

	class StringWriterLog
	{
		public System.Collections.Generic.List<string> Lines = new System.Collections.Generic.List<string>();
		/// <summary>
		/// Both the worker and the test thread append here, so each write takes the lock.
		/// </summary>
		public void Add(string line) { lock (Lines) Lines.Add(line); }
	}
}
