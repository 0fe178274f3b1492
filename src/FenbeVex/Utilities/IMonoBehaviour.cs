/*
 * Mirrors Unity MonoBehaviour members by name, so a MonoBehaviour subclass meets this interface
 * with the members it inherits.
 */
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Utilities
{
	public interface IMonoBehaviour
	{
		string name { get; set; }
		bool isActiveAndEnabled { get; }
		GameObject gameObject { get; }

		T GetComponentInChildren<T>();
		T GetComponent<T>();	

		Transform transform { get; }
	}
}
