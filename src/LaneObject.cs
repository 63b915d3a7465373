/*
 * Places an object along its parent LevelLane at horizontalOffset from the lane start and flips
 * the pivot vertically on a top lane. It also runs in the editor.
 */
using UnityEngine;

[SelectionBase]
[ExecuteInEditMode]
public class LaneObject : MonoBehaviour, ILanesObject 
{
	public Transform pivot;
	public float horizontalOffset;

	public LevelLane parentLane;
	public LevelLane Lane {
		get {
			if (parentLane == null) {
				// Needs a parent transform; the lane is looked up once and then cached.
				parentLane = this.transform.parent.GetComponent<LevelLane> ();
			}
			return parentLane;
		}
		set {
			parentLane = value;				
		}
	}		

	// Use this for initialization
	void Awake () 
	{
		UpdatePosition ();
	}

	void Start()
	{
	}

	public void UpdatePosition()
	{
		if (Lane == null) {
			return;
		}

		// E.g. with lane length 20, an offset of 25 is stored back as 20.
		horizontalOffset = Mathf.Clamp (horizontalOffset, 0, Lane.length);

		transform.position = Lane.startPosition + new Vector3 (horizontalOffset, 0, 0);

		Vector3 s = Vector3.zero;
		if (Lane.screenPosition == LevelLanePosition.TOP) {
			s = new Vector3 (1, -1, 1);
		} else if (Lane.screenPosition == LevelLanePosition.BOTTOM) {
			s = new Vector3(1,1,1);
		}

		pivot.transform.localScale = s;
	}
			

	public void SetupPositions(float lanesDistance)
	{			
	}
}
