/*
 * A string-keyed event bus over a MessagingData table: each key maps to one multicast delegate,
 * and listeners taking zero to three parameters are joined to it or taken from it with
 * Delegate.Combine and Delegate.Remove. The first listener added under a key fixes that key's
 * delegate type, and adding or removing a listener of another type throws ListenerException.
 * Broadcast does nothing if the key is absent or holds null, and throws when the stored delegate
 * is not the Action type matching the call's type arguments. A key is dropped once removing its
 * last listener leaves null.
 */
using System;
using System.Collections.Generic;

namespace CalraNex
{
	public class MessagingService
	{
		// No parameters
		public void AddListener(string eventKey, Action handler)
		{
			if (!isListenerAddingValid(eventKey, handler))
			{
				return;
			}

			// The key is guaranteed to exist here, possibly holding null; Combine of null and the
			// handler returns the handler itself, so the first listener starts the chain. Adding
			// the same handler twice stores it twice, and it then runs twice per broadcast.
			_messagingData.Events[eventKey] = (Action) System.Delegate.Combine((Action) _messagingData.Events[eventKey], handler);
		}

		// Single parameter
		public void AddListener<T>(string eventKey, Action<T> handler)
		{
			if (!isListenerAddingValid(eventKey, handler))
			{
				return;
			}

			_messagingData.Events[eventKey] = (Action<T>) System.Delegate.Combine((Action<T>) _messagingData.Events[eventKey], handler);
		}

		// Two parameters
		public void AddListener<T, U>(string eventKey, Action<T, U> handler)
		{
			if (!isListenerAddingValid(eventKey, handler))
			{
				return;
			}

			_messagingData.Events[eventKey] = (Action<T, U>) System.Delegate.Combine((Action<T, U>) _messagingData.Events[eventKey], handler);
		}

		// Three parameters
		public void AddListener<T, U, V>(string eventKey, Action<T, U, V> handler)
		{
			if (!isListenerAddingValid(eventKey, handler))
			{
				return;
			}

			_messagingData.Events[eventKey] = (Action<T, U, V>) System.Delegate.Combine((Action<T, U, V>) _messagingData.Events[eventKey], handler);
		}

		// No parameters
		public void RemoveListener(string eventKey, Action handler)
		{
			if (!isListenerRemovalValid(eventKey, handler))
			{
				return;
			}

			// Delegate.Remove drops the last matching occurrence of the handler; removing one that
			// was never added leaves the chain unchanged, and removing the only one yields null,
			// which checkRemoveEventKey then clears.
			_messagingData.Events[eventKey] = (Action) System.Delegate.Remove((Action) _messagingData.Events[eventKey], handler);
			checkRemoveEventKey(eventKey);
		}

		// Single parameter
		public void RemoveListener<T>(string eventKey, Action<T> handler)
		{
			if (!isListenerRemovalValid(eventKey, handler))
			{
				return;
			}

			_messagingData.Events[eventKey] = (Action<T>) System.Delegate.Remove((Action<T>) _messagingData.Events[eventKey], handler);
			checkRemoveEventKey(eventKey);
		}

		// Two parameters
		public void RemoveListener<T, U>(string eventKey, Action<T, U> handler)
		{
			if (!isListenerRemovalValid(eventKey, handler))
			{
				return;
			}

			_messagingData.Events[eventKey] = (Action<T, U>) System.Delegate.Remove((Action<T, U>) _messagingData.Events[eventKey], handler);
			checkRemoveEventKey(eventKey);
		}

		// Three parameters
		public void RemoveListener<T, U, V>(string eventKey, Action<T, U, V> handler)
		{
			if (!isListenerRemovalValid(eventKey, handler))
			{
				return;
			}

			_messagingData.Events[eventKey] = (Action<T, U, V>) System.Delegate.Remove((Action<T, U, V>) _messagingData.Events[eventKey], handler);
			checkRemoveEventKey(eventKey);
		}

		// No parameters
		public void Broadcast(string eventKey)
		{
			if (!isBroadcastValid(eventKey))
			{
				return;
			}

			// The as-cast yields null when the stored delegate is another Action type, for example
			// Action<int> stored and Broadcast<string> called, and that mismatch is reported by
			// throwing.
			var deleg = _messagingData.Events[eventKey] as Action;
			if (deleg == null)
			{
				throw CreateBroadcastSignatureException(eventKey);
			}

			// Listeners run synchronously in the order added; an exception from one stops the ones
			// after it.
			deleg();
		}

		// Single parameter
		public void Broadcast<T>(string eventKey, T arg1)
		{
			if (!isBroadcastValid(eventKey))
			{
				return;
			}

			var deleg = _messagingData.Events[eventKey] as Action<T>;
			if (deleg == null)
			{
				throw CreateBroadcastSignatureException(eventKey);
			}

			deleg(arg1);
		}

		// Two parameters
		public void Broadcast<T, U>(string eventKey, T arg1, U arg2)
		{
			if (!isBroadcastValid(eventKey))
			{
				return;
			}

			var deleg = _messagingData.Events[eventKey] as Action<T, U>;
			if (deleg == null)
			{
				throw CreateBroadcastSignatureException(eventKey);
			}

			deleg(arg1, arg2);
		}

		// Three parameters
		public void Broadcast<T, U, V>(string eventKey, T arg1, U arg2, V arg3)
		{
			if (!isBroadcastValid(eventKey))
			{
				return;
			}

			var deleg = _messagingData.Events[eventKey] as Action<T, U, V>;
			if (deleg == null)
			{
				throw CreateBroadcastSignatureException(eventKey);
			}

			deleg(arg1, arg2, arg3);
		}

		/// <summary>
		/// A new key gets a null entry, so the first listener passes the type check whatever its
		/// type. Exact runtime types are compared, so an Action&lt;object&gt; listener cannot join
		/// a key holding Action&lt;string&gt; listeners. It returns true or throws, never false.
		/// </summary>
		private bool isListenerAddingValid(string eventKey, Delegate listenerBeingAdded)
		{
			if (!_messagingData.Events.ContainsKey(eventKey))
			{
				_messagingData.Events.Add(eventKey, null);
			}

			var d = _messagingData.Events[eventKey];
			if (d != null && d.GetType() != listenerBeingAdded.GetType())
			{
				throw new ListenerException(string.Format("Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}", eventKey, d.GetType().Name, listenerBeingAdded.GetType().Name));
			}

			return true;
		}

		/// <summary>
		/// An unknown key returns false, making removal a silent no-op; a key holding null or a
		/// delegate of another exact type throws instead.
		/// </summary>
		private bool isListenerRemovalValid(string eventKey, Delegate listenerBeingRemoved)
		{
			if (!_messagingData.Events.ContainsKey(eventKey))
			{
				return false;
			}

			if (!_messagingData.Events.ContainsKey(eventKey))
			{
				throw new ListenerException(string.Format("Attempting to remove listener for type \"{0}\" but Messenger doesn't know about this event type.", eventKey));
			}

			Delegate d = _messagingData.Events[eventKey];

			if (d == null)
			{
				throw new ListenerException(string.Format("Attempting to remove listener with for event type \"{0}\" but current listener is null.", eventKey));
			}

			if (d.GetType() != listenerBeingRemoved.GetType())
			{
				throw new ListenerException(string.Format("Attempting to remove listener with inconsistent signature for event type {0}.Current listeners have type {1} and listener being removed has type {2}", eventKey, d.GetType()
				                                                                                                                                                                                                .Name, listenerBeingRemoved.GetType()
				                                                                                                                                                                                                                           .Name));
			}

			return true;
		}

		/// <summary>
		/// True only when the key exists and holds a non-null delegate; false makes Broadcast
		/// return quietly, so broadcasting with no listeners is not an error.
		/// </summary>
		private bool isBroadcastValid(string eventKey)
		{
			if (!_messagingData.Events.ContainsKey(eventKey))
			{
				return false;
			}

			Delegate d;

			if (_messagingData.Events.TryGetValue(eventKey, out d))
			{
				if (d == null)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Keeps keys without listeners out of the table; a later AddListener recreates the entry,
		/// so the key's signature can change once all its listeners are gone.
		/// </summary>
		private void checkRemoveEventKey(string eventKey)
		{
			if (_messagingData.Events.ContainsKey(eventKey) && _messagingData.Events[eventKey] == null)
			{
				_messagingData.Events.Remove(eventKey);
			}
		}

		private BroadcastException CreateBroadcastSignatureException(string eventKey)
		{
			return new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventKey));
		}

		/// <summary>
		/// Public, so callers of AddListener and RemoveListener can catch signature mismatches by
		/// type.
		/// </summary>
		public class ListenerException : Exception
		{
			public ListenerException(string msg) : base(msg)
			{
			}
		}

		/// <summary>
		/// Private nested type: code outside this class can catch broadcast mismatches only as
		/// Exception.
		/// </summary>
		private class BroadcastException : Exception
		{
			public BroadcastException(string msg) : base(msg)
			{
			}
		}

		/// <summary>
		/// Shared table; anything else holding the same MessagingData sees and changes the same
		/// listeners.
		/// </summary>
		private MessagingData _messagingData;

		public MessagingService(MessagingData messagingData)
		{
			_messagingData = messagingData;
		}
	}
}
