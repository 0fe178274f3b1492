/*
 * An IoC.MCVS.View subclass that adds no behavior or state.
 */
using UnityEngine;

using FenbeVex.Characters;

namespace FenbeVex.UI
{
	public class WorldUICanvasView : IoC.MCVS.View
	{
		public WorldUICanvasView()
		{
		}
	}
}
