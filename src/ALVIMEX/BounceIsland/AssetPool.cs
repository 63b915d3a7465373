/*
 * Reuses instances of one prefab: GetItem takes the most recently recycled one, or copies the
 * prefab and ties the copy to this pool, then calls OnUsed. Recycle calls OnRecycled and returns
 * the item for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ALVIMEX.BounceIsland
{
	/// <summary>
	/// Instances of one prefab: a free one is reused before the prefab is copied.
	/// </summary>
	public class AssetPool
	{
		private GameObject prefab;
		private List<IPoolableItem> freeItems = new List<IPoolableItem> ();

		public AssetPool(GameObject prefab)
		{
			this.prefab = prefab;
		}

		public IPoolableItem GetItem()
		{
			IPoolableItem item;
			if (freeItems.Count > 0) {
				item = freeItems [freeItems.Count - 1];
				freeItems.RemoveAt (freeItems.Count - 1);
			} else {
				GameObject copy = Object.Instantiate (prefab, Vector3.zero, Quaternion.identity) as GameObject;
				// The prefab must carry a component implementing IPoolableItem.
				item = copy.GetComponent<IPoolableItem> ();
				item.SetPool (this);
			}
			item.OnUsed ();
			return item;
		}

		public void Recycle(IPoolableItem item)
		{
			item.OnRecycled ();
			freeItems.Add (item);
		}
	}
}
