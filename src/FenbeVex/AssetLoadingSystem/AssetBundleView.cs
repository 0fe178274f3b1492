/*
 * Shows one bundle's name with its cached and server hashes, writing "NULL" for a missing hash,
 * and tints the background image red when the two hashes differ.
 */
using FenbeVex.IoC.MCVS;
using UnityEngine.UI;
using UnityEngine;
using FenbeVex.UI;

namespace FenbeVex.AssetLoadingSystem
{
	public class AssetBundleView : View
	{
		[SerializeField]
		private StandardText nameText;

		[SerializeField]
		private StandardText cahcedHashText;

		[SerializeField]
		private StandardText serverHashText;
		
		public void SetData(string bundleName, string cachedHash, string serverHash)
		{
			nameText.text = bundleName;
			cahcedHashText.text = cachedHash == null ? "NULL" : cachedHash;
			serverHashText.text = serverHash == null ? "NULL" : serverHash;

			cahcedHashText.text = "Cached: " + cahcedHashText.text;
			serverHashText.text = "Server: " + serverHashText.text;
			
			// Compares the raw arguments rather than the labelled text, so two null hashes count
			// as equal.
			if (cachedHash != serverHash)
			{
				gameObject.GetComponent<Image>().color = Color.red;
			}
		}
	}
}
