/*
 * Defines a lane by its position and length, and snaps it vertically to the camera's top or bottom
 * screen edge while keeping its x and setting z to 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class LevelLane : MonoBehaviour 
{
	public LevelLanePosition screenPosition;
	public float length;

	public Vector3 startPosition {
		get{
			return this.transform.position;
		}
	}

	public Vector3 endPosition {
		get{
			// E.g. a lane at x 10 with length 30 ends at x 40.
			return this.transform.position + new Vector3(length, 0, 0);
		}
	}

	public void PositionLane(Camera gameCamera)
	{
		Vector3 p = Vector3.zero;

		if (this.screenPosition == LevelLanePosition.TOP) {
			p.y = Screen.height;
		} else if (this.screenPosition == LevelLanePosition.BOTTOM){
			p.y =0;
		}

		Vector3 worldPosition = gameCamera.ScreenToWorldPoint (p);
		worldPosition.x = this.transform.position.x;
		worldPosition.z = 0;

		this.transform.position = worldPosition;
	}

	public void OnDrawGizmos()
	{
		Gizmos.DrawLine(startPosition, endPosition);
		Gizmos.DrawWireSphere (startPosition, 0.5f);
		Gizmos.DrawWireSphere (endPosition, 0.5f);
	} 
}
