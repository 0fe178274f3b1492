/*
 * Declares an empty UIView subclass; all of its behaviour comes from UIView.
 */
using FenbeVex.UI;
using FenbeVex.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace FenbeVex.QuateVel.View
{
	public class CPUUsageButtonView : UIView
	{
	}
}
