using UnityEngine;
using UnityEngine.SceneManagement;
using ALVIMEX.BounceIsland;

/// <summary>
/// A chunk of level made of lanes; blocks chain by their attach points.
/// </summary>
public class LevelBlock : MonoBehaviour, IPoolableItem
{
	private LevelLane[] lanes;
	private AssetPool pool;

	public Vector3 TopLanePosition = Vector3.zero;
	public Vector3 BottomLanePosition = Vector3.zero;

	void Awake()
	{
		this.lanes = this.GetComponentsInChildren<LevelLane> ();
	}

	/// <summary>
	/// Lanes must be placed first, because children are laid out from the distance between them.
	/// </summary>
	public void SetupLevelBlock(Camera gameCamera)
	{
		for (int i = 0; i < this.lanes.Length; i++) {
			this.lanes [i].PositionLane (gameCamera);
			if (this.lanes [i].screenPosition == LevelLanePosition.BOTTOM) {
				this.BottomLanePosition = this.lanes[i].transform.position;
			}else if (this.lanes [i].screenPosition == LevelLanePosition.TOP) {
				this.TopLanePosition = this.lanes[i].transform.position;
			}
		}

		//then we go ahead and position the level children that reacts to the lanes size and position
		float lanesDistance = Mathf.Abs (TopLanePosition.y - BottomLanePosition.y);
		ILanesObject[] children = this.gameObject.GetComponentsInChildren<ILanesObject>();
		for (int c = 0; c < children.Length; c++) {
			children [c].SetupPositions (lanesDistance);
		}
	}

	//returns the max length of a lane in the level block
	public float MaxLength()
	{
		// With no lanes this returns float.MinValue, and AttachPoint lands far to the left.
		float max = float.MinValue;
		for (int i = 0; i < this.lanes.Length; i++) {
			if (this.lanes [i].length > max) {
				max = this.lanes [i].length;
			}
		}

		return max;
	}

	//returns the attachment point for the next level block
	public Vector3 AttachPoint()
	{
		// Attach y and z are always 0, whatever this block's own y is.
		return new Vector3 (this.transform.position.x + this.MaxLength (), 0, 0);
	}

	public void SetLaneObjectsVisibility(bool isVisible)
	{
		// Hidden objects are included, or showing them again could never find them.
		var objects = this.transform.GetComponentsInChildren<ILanesObject> (true);
		for (var l = 0; l < objects.Length; l++) {
			// Assumes every ILanesObject is a MonoBehaviour.
			var o = objects[l] as MonoBehaviour;
			o.gameObject.SetActive (isVisible);
		}
	}

	public void OnUsed()
	{
		this.gameObject.SetActive (true);
		SetLaneObjectsVisibility (true);
	}

	public void OnRecycled()
	{
		this.gameObject.SetActive (false);
	}

	public GameObject GetGO()
	{
		return this.gameObject;
	}

	public void SetPool(AssetPool pool)
	{
		this.pool = pool;
	}

	/// <summary>
	/// Gives this block back to the pool it came from.
	/// </summary>
	public void Recycle()
	{
		this.pool.Recycle (this);
	}

	/// <summary>
	/// Halfway along the longest lane, e.g. block at x 10 with max length 40 gives x 30.
	/// </summary>
	public Vector3 GetMiddlePoint()
	{
		return AttachPoint () - new Vector3 (MaxLength () / 2f, 0, 0);
	}
}
