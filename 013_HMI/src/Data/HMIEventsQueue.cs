/*
 * Queues HMI events in a circular array and folds away redundant ones as they arrive. It also uses
 * reflection to find the event-argument type from a delegate signature. A queued item at logical
 * position i sits in slot (head + i) % items.Length, and count slots are occupied. Push first
 * calls FoldItem, which may drop older events or reject the new one depending on the source's
 * FoldingKind. Push then appends at the tail and grows the array only when it is full, while Pop
 * and Peek read from head in FIFO order.
 */
using System;
using System.Reflection;

namespace HMI.Data
{
	public class HMIEventItem
	{
		public IHMIEventSource Source
		{
			get;
			private set;
		}
		public EventArgs Args
		{
			get;
			private set;
		}

		public HMIEventItem(IHMIEventSource source, EventArgs args)
		{
			this.Source = source;
			this.Args = args;
		}

		public int HandlerId
		{
			// HandlerId is read through Source on every get, so it tracks the source rather than a
			// stored copy.
			get { return this.Source.HandlerId; }
		}
	}

	public class HMIEventsQueue
	{
		private const int InitialSize = 64;
		private const int MaxActionEvents = 5;

		private HMIEventItem[] items;
		private int head;
		private int count;

		public HMIEventsQueue()
		{
			this.items = new HMIEventItem[InitialSize];
			this.head = 0;
			this.count = 0;
		}

		public int Count
		{
			get { return this.count; }
		}

		public int Capacity
		{
			get { return this.items.Length; }
		}

		public void Clear()
		{
			for (int i = 0; i < this.count; i++)
			{
				// Clears only occupied slots, wrapping from head, so the queued items are no
				// longer referenced.
				items[(this.head + i) % this.items.Length] = null;
			}
			this.count = 0;
			this.head = 0;
		}

		private void Enlarge()
		{
			// Starting from 64 slots, the first enlargement gives max(65, 128, 96) = 128 and the
			// next gives max(129, 128, 192) = 192. Items are copied in logical order, so head
			// becomes 0.
			var newSize = Math.Max(Math.Max(this.count + 1, InitialSize * 2), this.items.Length + this.items.Length / 2);
			var newItems = new HMIEventItem[newSize];
			for (int i = 0; i < this.count; i++)
			{
				newItems[i] = this.items[(this.head + i) % this.items.Length];
			}
			this.items = newItems;
			this.head = 0;
		}

		public HMIEventItem Pop()
		{
			if (this.count <= 0)
				return null;
			var item = items[this.head];
			items[this.head] = null;
			this.count--;
			if (this.count <= 0)
				this.head = 0;
			else
				this.head = (this.head + 1) % this.items.Length;
			return item;
		}

		public HMIEventItem Peek()
		{
			if (this.count <= 0)
				return null;
			return this.items[this.head];
		}

		public HMIEventItem this[int index]
		{
			get
			{
				if (index < 0 || index >= this.count)
					throw new IndexOutOfRangeException();
				return this.items[(this.head + index) % this.items.Length];
			}
		}

		public int RemoveAll(Predicate<HMIEventItem> p)
		{
			// Finds the first match; if there is none, the array is left untouched and 0 is
			// returned.
			int searchWptr;
			for (searchWptr = 0; searchWptr < this.count; searchWptr++)
			{
				var item = this.items[(this.head + searchWptr) % this.items.Length];
				if (p(item))
				{
					// found element
					break;
				}
			}
			if (searchWptr >= this.count)
				return 0;
			// continue searching
			int wptr = searchWptr;
			// Compacts in place and keeps order. For [A, B, A, C] removing A, B and C slide to
			// slots 0 and 1, slots 2 and 3 are nulled, and 2 is returned.
			for (searchWptr++; searchWptr < this.count; searchWptr++)
			{
				var item = this.items[(this.head + searchWptr) % this.items.Length];
				if (!p(item))
				{
					this.items[(this.head + wptr) % this.items.Length] = item;
					wptr++;
				}
			}
			for (int i = wptr; i < this.count; i++)
			{
				// remove moved items
				this.items[(this.head + i) % this.items.Length] = null;
			}
			var removedItems = this.count - wptr;
			this.count = wptr;
			if (this.count <= 0)
			{
				this.count = 0;
				this.head = 0;
			}
			return removedItems;
		}

		/// <summary>
		/// Interface operands make == compare references, so only items from the very same source
		/// object count; reaching five makes Push discard the new event.
		/// </summary>
		private bool IsActionLimitExceeded(HMIEventItem item)
		{
			int foundActions = 0;
			IHMIEventSource source = item.Source;
			for (int i = 0; i < this.count; i++)
			{
				if (source == this.items[(this.head + i) % items.Length].Source)
				{
					foundActions++;
					if (foundActions >= 5)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Remove un-needed items from event queue. Returns whether the event should be added to queue or not
		/// </summary>
		/// <param name="item">Event item to be added to tail of queue</param>
		/// <returns>true to stop adding new event, false to add.</returns>
		private bool FoldItem(HMIEventItem item)
		{
			switch (item.Source.FoldingKind)
			{
				// Older queued events are removed before the new one is appended, so only the
				// latest event per handler id (Global) or per source (Individual) stays queued.
				case HMIEventFolding.Global:
					// remove all events with the same handler id
					this.RemoveAll(i => i.HandlerId == item.HandlerId);
					return false;
				case HMIEventFolding.Individual:
					// remove all events with the same source
					this.RemoveAll(i => i.Source == item.Source);
					return false;
				case HMIEventFolding.Action:
					// remove all action events from same source if
					// there are more than x of them
					return IsActionLimitExceeded(item);
				case HMIEventFolding.Serializable:
				default:
					// do not remove event items, although this will
					// cause the queue to grow indefinitely
					return false;
			}
		}

		public void Push(HMIEventItem item)
		{
			if (item == null)
				return;
			// A true from FoldItem comes only from the Action limit and means the event is
			// dropped.
			if (this.FoldItem(item))
				return;
			// enlarge if needed
			if (this.count >= this.items.Length)
			{
				this.Enlarge();
			}
			// add item
			this.items[(this.head + this.count) % this.items.Length] = item;
			this.count++;
		}
	}

	public static class EventTypeInfo
	{
		/// <summary>
		/// Accepts only handler-shaped delegates: Invoke returns void and takes exactly two non-out
		/// parameters, the first exactly object and the second assignable to EventArgs. For
		/// EventHandler&lt;T&gt;, the result is T. Any other shape gives null instead of throwing.
		/// </summary>
		public static Type GetEventArgsType(Type delegateType)
		{
			if (delegateType == null)
				throw new ArgumentNullException("delegateType");
			if (!typeof(Delegate).IsAssignableFrom(delegateType))
				return null;
			MethodInfo invokeMethod = delegateType.GetMethod("Invoke");
			if (invokeMethod == null)
				return null;
			if (invokeMethod.ReturnType != typeof(void))
				return null;
			ParameterInfo[] paramInfos = invokeMethod.GetParameters();
			if (paramInfos == null || paramInfos.Length != 2 || paramInfos[0].IsOut || paramInfos[1].IsOut || paramInfos[0].ParameterType != typeof(object))
				return null;
			Type argsType = paramInfos[1].ParameterType;
			if (!typeof(EventArgs).IsAssignableFrom(argsType))
				return null;
			return argsType;
		}

		public static Type GetEventArgsType(System.ComponentModel.EventDescriptor ev)
		{
			if (ev == null)
				throw new ArgumentNullException("ev");
			return EventTypeInfo.GetEventArgsType(ev.EventType);
		}

		public static IGarmetraEventConverter GetEventArgsConverter(System.ComponentModel.EventDescriptor ev)
		{
			// Unlike GetEventArgsType, a null descriptor yields null here rather than an
			// exception.
			if (ev == null)
				return null;
			Type eventType = EventTypeInfo.GetEventArgsType(ev);
			if (eventType == null)
				return null;
			return GarmetraConverterFactory.GetEventConverter(eventType);
		}

		public static bool IsProperEvent(System.ComponentModel.EventDescriptor ev)
		{
			// Passes ev straight through, so a null descriptor throws ArgumentNullException.
			return EventTypeInfo.GetEventArgsType(ev) != null;
		}
	}
}
