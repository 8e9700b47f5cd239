using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Phidget22.ExampleUtils
{
	/// <summary>
	/// Hands a library event to the thread that created this object (the form's). Events raised on
	/// other threads are queued, and one posted callback raises all of them in order, so a fast
	/// event cannot flood the form's message queue. Raised on the form's own thread, it is passed
	/// on at once.
	/// </summary>
	public class FastEventHandler<T>
	{
		private readonly ConcurrentQueue<KeyValuePair<object, T>> pending = new ConcurrentQueue<KeyValuePair<object, T>>();
		private readonly SynchronizationContext context = SynchronizationContext.Current;
		private readonly int threadId = Thread.CurrentThread.ManagedThreadId;
		private int posted;

		public event System.EventHandler<T> Event;

		public void Handler(object sender, T e)
		{
			pending.Enqueue(new KeyValuePair<object, T>(sender, e));
			if (context == null || Thread.CurrentThread.ManagedThreadId == threadId)
				Raise(null);
			else if (Interlocked.Exchange(ref posted, 1) == 0)
				context.Post(Raise, null);
		}

		private void Raise(object state)
		{
			// Cleared before draining, so an event queued meanwhile posts again.
			Interlocked.Exchange(ref posted, 0);
			KeyValuePair<object, T> item;
			while (pending.TryDequeue(out item))
				Event?.Invoke(item.Key, item.Value);
		}
	}
}
