/*
 * On Start it injects its dependencies, then collects every active GesturePinView under this
 * transform and hands the array to the mediator to set them up.
 */
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using UnityEngine;

namespace FenbeVex.GestureSystem
{
	public class GesturePinsGroupView : View
	{
		#region Private properties
		[Inject]
		private IGestureMediator 	mediator;
		#endregion

		#region MonoBehaviour
		private void Start () 
		{	
			this.InjectMono ();

			GesturePinView[] gesturePins = transform.GetComponentsInChildren <GesturePinView> ();
			mediator.Init (gesturePins);
		}
		#endregion
	}
}
