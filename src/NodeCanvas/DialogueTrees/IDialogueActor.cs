using UnityEngine;

namespace NodeCanvas.DialogueTrees{

	///An interface describing a dialogue actor
	public interface IDialogueActor {
		/// <summary>
		/// What a speaker in a dialogue exposes: name, portrait, color and position.
		/// </summary>
		string name { get; }
		Texture2D portrait { get; }
		Sprite portraitSprite { get; }
		Color dialogueColor { get; }
		Vector3 dialoguePosition { get; }
		Transform transform { get; }
	}
}
