using UnityEngine.UI;

namespace FenbeVex.QuateVel.View
{
	/// <summary>
	/// A dropdown option that carries the value it stands for.
	/// </summary>
	public class DataOption<T> : Dropdown.OptionData
	{
		public T data;

		public DataOption(string text, T data) : base(text)
		{
			this.data = data;
		}
	}
}
