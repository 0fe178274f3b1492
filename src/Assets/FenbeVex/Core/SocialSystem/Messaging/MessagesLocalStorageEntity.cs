/*
 * Holds stored message lists keyed by string, with a shallow copy and a null repair for the
 * dictionary.
 */
using FenbeVex.Core.Patterns.Clone;
using FenbeVex.Core.SocialSystem;
using FenbeVex.Patterns;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Assets.FenbeVex.Core.SocialSystem.Messaging
{
	public class MessagesLocalStorageEntity : ICloneable<MessagesLocalStorageEntity>, IValidatable
	{
		public Dictionary<string, IEnumerable<SocialSystemRemoteMessage>> messages = new Dictionary<string, IEnumerable<SocialSystemRemoteMessage>>();
		
		public MessagesLocalStorageEntity Clone()
		{
			var clone = new MessagesLocalStorageEntity();
			// The copy is shallow: the clone gets a new dictionary, but each key still points at
			// the same list object as the original.
			clone.messages = messages != null ? new Dictionary<string, IEnumerable<SocialSystemRemoteMessage>>(messages) : new Dictionary<string, IEnumerable<SocialSystemRemoteMessage>>();
			return clone;
		}

		/// <summary>
		/// Replaces a null dictionary with an empty one so callers can index it.
		/// </summary>
		public void Validate()
		{
			if (messages == null)
			{
				messages = new Dictionary<string, IEnumerable<SocialSystemRemoteMessage>>();
			}
		}
	}
}
