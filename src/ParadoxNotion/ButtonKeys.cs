/*
 * Left, Right and Middle take the implicit values 0, 1 and 2.
 */
namespace ParadoxNotion
{
	///<summary>Standard buttons</summary>
	public enum ButtonKeys
	{
		Left,
		Right,
		Middle								
	}
}
