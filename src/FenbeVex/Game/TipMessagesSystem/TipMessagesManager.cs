/*
 * Cycles through a list of localization keys for tip messages and shows one key per SetMessage
 * call. The index of the next tip is saved in player prefs, so the rotation carries on across
 * sessions. Nothing is shown until Init has supplied the keys and SetMessage has supplied the
 * target text.
 */
using UnityEngine;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.Localization;
using FenbeVex.Patterns;
using FenbeVex.StorageSystem;

namespace FenbeVex.Game.TipMessagesSystem
{
	public class TipMessagesManager : ISingleton, Injectable, IManager
	{
		[Inject]
		private IMZPlayerPrefs mzPlayerPrefs;

		private LocalizationText messageText;
		private string[] messages;

		public void Init(string[] messages)
		{
			this.messages = messages;
		}

		public void SetMessage(LocalizationText messageText)
		{
			this.messageText = messageText;
			SetMessage();
		}

		void SetMessage()
		{
			// This is the saved index of the next tip. With a saved 1, key 1 is shown and 2 is
			// saved. Once the index reaches the array length, key 0 is shown and 0 is saved.
			int size = SavedTipIndex;
			if (messageText==null || messages == null)
			{
				return;
			}

			int messagesSize = messages.Length;
			if (messagesSize>0)
			{
				if (messagesSize>size)
				{					
					messageText.TextKey = messages[size];
					size++;
				}
				else
				{
					messageText.TextKey = messages[0];
					size = 0;
				}

				SavedTipIndex = size;
			}
			else
			{
				// With an empty key list, the text is cleared and its object hidden.
				messageText.text = string.Empty;
				messageText.gameObject.SetActive(false);
			}			
		}

		private int SavedTipIndex
		{
			get
			{
				return mzPlayerPrefs.GetInt("TipMessagesIndex");
			}
			set {
				mzPlayerPrefs.SetInt("TipMessagesIndex", value);
			}
		}
	}
}
