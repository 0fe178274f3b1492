/*
 * Pairs a career type with a follower resource and a cash resource, each with its own bonus
 * amount.
 */
using FenbeVex.UserResourceEngine.Configs;
using System;

namespace FenbeVex.Game.CareerSystem
{
    [Serializable]
	public class CareerGearBonus
	{
        public CareerType careerType;

		public GameResourceConfig CareerFollowerConfig;
		public int CareerFollowerBonus;

		public GameResourceConfig CareerCashConfig;
		public int CareerCashBonus;
	}
}
