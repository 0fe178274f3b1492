/*
 * Declares an injectable controller with no members of its own.
 */
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using UnityEngine;

namespace FenbeVex.QuateVel.Controller
{
	public class DebugController : Injectable, IController
	{
	}
}
