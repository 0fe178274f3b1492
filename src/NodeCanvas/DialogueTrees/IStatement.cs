/*
 * A dialogue line: its text, an AudioClip and a meta string.
 */
using UnityEngine;

namespace NodeCanvas.DialogueTrees{
	
	public interface IStatement {
		string text { get; }
		AudioClip audio { get; }
		string meta { get; }
	}
}
