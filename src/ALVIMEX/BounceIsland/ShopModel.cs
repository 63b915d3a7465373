using UnityEngine;

namespace ALVIMEX.BounceIsland
{
	public class ShopModel
	{
		/// <summary>
		/// Stars that a continue costs.
		/// </summary>
		public int ContinuePrice = 10;

		private int[] giftPrizes = { 5, 10, 20 };

		public int GetRandomGiftPrize()
		{
			return giftPrizes [Random.Range (0, giftPrizes.Length)];
		}
	}
}
