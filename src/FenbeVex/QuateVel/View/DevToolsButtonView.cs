/*
 * Hides its own GameObject in Awake, so the dev tools button starts hidden.
 */
using FenbeVex.IoC.MCVS;
using FenbeVex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.QuateVel.View
{
	public class DevToolsButtonView : IoC.MCVS.View
	{
		void Awake()
		{
			this.gameObject.SetActive(false);
		}
	}
}
