/*
 * Plain holder for a bundle's name and its cached and server hashes.
 */
using UnityEngine;

namespace FenbeVex.AssetLoadingSystem
{
	public class DisplayBundle
	{
		public string name;
		public string cachedHash;
		public string serverHash;
	}
}
