using UnityEngine;

namespace ALVIMEX.BounceIsland
{
	public class EconomyService
	{
		[Inject]
		public PlayerModel playerModel { get; set; }

		[Inject]
		public ShopModel shopModel { get; set; }

		public float GiftChance = 0.5f;

		/// <summary>
		/// Rolled anew at each call.
		/// </summary>
		public bool ShouldGiveGift()
		{
			return Random.value < GiftChance;
		}

		public void GivePrize(int stars)
		{
			playerModel.Stars += stars;
		}

		public bool CanPayContinue()
		{
			return playerModel.Stars >= shopModel.ContinuePrice;
		}

		/// <summary>
		/// Spends the continue's price only when there are enough stars.
		/// </summary>
		public bool PayContinue()
		{
			if (!CanPayContinue ()) {
				return false;
			}
			playerModel.Stars -= shopModel.ContinuePrice;
			return true;
		}
	}
}
