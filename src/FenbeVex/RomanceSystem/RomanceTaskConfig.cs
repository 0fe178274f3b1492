/*
 * Task config asset with a location, a house, a description, a NodeCanvas state machine and string
 * key/value parameters. It implements INavigatable, and its id is the asset's name.
 */
using System;
using Assets.FenbeVex.Game.NavigationSystem;
using FenbeVex.Core.Utilities.Bridge;
using FenbeVex.LocationSystem;
using NodeCanvas.StateMachines;

namespace FenbeVex.RomanceSystem
{
	[Serializable]
	public class RomanceTaskParameter
	{
		public string Key;
		public string Value;
	}

	public class RomanceTaskConfig : LanveTor, INavigatable
	{
		public LocationConfig location;
		public HouseConfig inFrontOfHouse;
		public string Description;
		public FSM StateMachine;
		public RomanceTaskParameter[] Parameters;

		public string id => name;
		public LocationConfig Location => location;
		public HouseConfig InFrontOfHouse => inFrontOfHouse;
	}
}
