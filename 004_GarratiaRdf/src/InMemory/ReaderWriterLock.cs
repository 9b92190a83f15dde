/*
 * Implements a reader-writer lock on Monitor. _spinCounter is -1 while a writer holds the lock,
 * the number of readers while it is positive, and 0 when the lock is free. Readers wait on the _cs
 * monitor and writers wait on a SynchronizationEvent, so each group can be woken on its own.
 */
using System.Security.Permissions;
using System.Threading;

namespace Garratia.Rdf.InMemory
{
	public sealed class ReaderWriterLock
	{
		public class SynchronizationEvent
		{
			private readonly object _eventObject;
			private readonly object _cs = new object ();

			public SynchronizationEvent (object eventObject)
			{
				lock (_cs)
				{
					this._eventObject = eventObject;
				}
			}

			/// <summary>
			/// The inner lock is taken before the outer one is released, so a Pulse cannot land in
			/// the gap and be lost; the outer lock is entered again after waking.
			/// </summary>
			public void Wait ()
			{
				bool lockTaken = false;
				try
				{
					lock (_cs)
					{
						Monitor.Exit (_eventObject);
						lockTaken = true;
						Monitor.Wait (_cs);
					}
				}
				finally
				{
					if (lockTaken) Monitor.Enter (_eventObject);
				}
			}

			public void Pulse ()
			{
				lock (_cs)
				{
					Monitor.Pulse (_cs);
				}
			}

			public void PulseAll ()
			{
				lock (_cs)
				{
					Monitor.PulseAll (_cs);
				}
			}
		}

		private int _spinCounter = 0;
		private int _waitingReaders = 0;
		private int _waitingWriters = 0;
		private SynchronizationEvent _event;
		private readonly object _cs = new object ();

		public ReaderWriterLock ()
		{
			_event = new SynchronizationEvent (_cs);
		}

		public void EnterWriteLock ()
		{
			lock (_cs)
			{
				_waitingWriters++;
				while (_spinCounter != 0)
				{
					_event.Wait ();
				}
				_waitingWriters--;
				_spinCounter = -1;
			}
		}

		public void EnterReadLock ()
		{
			lock (_cs)
			{
				_waitingReaders++;
				// When writers are queued, a reader wakes one writer and waits once before
				// checking the counter.
				if (_waitingWriters > 0)
				{
					_event.Pulse ();
					Monitor.Wait (_cs);
				}
				while (_spinCounter < 0)
				{
					Monitor.Wait (_cs);
				}
				_waitingReaders--;
				_spinCounter++;
			}
		}

		public void ExitWriteLock ()
		{
			bool pulse = false;
			lock (_cs)
			{
				_spinCounter = 0;
				// Waiting readers are woken first. Otherwise one writer is pulsed after _cs is
				// released.
				if (_waitingReaders > 0)
				{
					Monitor.PulseAll (_cs);
				}
				else
				{
					pulse = true;
				}
			}
			if (pulse)
			{
				_event.Pulse ();
			}
		}

		public void ExisReadLock ()
		{
			bool pulse = false;
			lock (_cs)
			{
				_spinCounter--;
				if (_spinCounter == 0)
				{
					pulse = true;
				}
			}
			if (pulse)
			{
				_event.Pulse ();
			}
		}
	}
}
