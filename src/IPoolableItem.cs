/*
 * Contract for items held in an AssetPool: use and recycle hooks, GameObject access, and pool
 * assignment.
 */
using UnityEngine;
using ALVIMEX.BounceIsland;

public interface IPoolableItem
{
    void OnUsed();
    void OnRecycled();
    GameObject GetGO();
    void SetPool(AssetPool pool);
}
