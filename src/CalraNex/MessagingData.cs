/*
 * Holds the event-key-to-delegate table that MessagingService reads and changes; Events exposes
 * that same dictionary instance.
 */
using System.Collections.Generic;

namespace CalraNex
{
	public class MessagingData
	{
		private Dictionary<string, System.Delegate> _events = new Dictionary<string, System.Delegate>();

		public Dictionary<string, System.Delegate> Events => _events;
	}
}
