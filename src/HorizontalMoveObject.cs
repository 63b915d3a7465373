/*
 * Moves an object back and forth along local x, between its placed position and moveDistance
 * further on, and can also spin a pivot. Motion starts only after SetupPositions records the two
 * ends.
 */
using UnityEngine;

public class HorizontalMoveObject : MonoBehaviour, ILanesObject
{
	public bool isRotating;
	public Vector3 rotationSpeed;
	public Transform pivot;

	public float moveDistance = 10f;
	public float moveTime = 0.5f;
	[Range(0f, 1f)]
	public float startOffset = 0f;

	private Vector3 fromPosition = new Vector3(0f, 0f, 0f);
	private Vector3 toPosition = new Vector3(0f, 0f, 0f);
	private bool isMovingUp = false;
	private float elapsedTime = 0;

	private bool isMoving = false;

	void Start()
	{
		// startOffset is a phase fraction of one leg, e.g. 0.5 with moveTime 0.5 starts 0.25 s in.
		elapsedTime = startOffset*moveTime;
	}

	void Update()
	{
		if(isRotating) {
			// rotationSpeed is applied once per frame in degrees, not scaled by frame time.
			pivot.transform.Rotate(rotationSpeed);
		}
		if(isMoving) {		
			// isMovingUp starts false, so the first leg runs from toPosition back to fromPosition.
			// Any overshoot past moveTime is dropped when the leg restarts.
			Vector3 toPos = isMovingUp ? toPosition : fromPosition;
			Vector3 fromPos = isMovingUp ? fromPosition : toPosition;

			transform.localPosition = Vector3.Lerp(fromPos, toPos, elapsedTime/moveTime);

			elapsedTime += Time.deltaTime;
			if(elapsedTime >= moveTime) {
				elapsedTime = 0;
				isMovingUp = !isMovingUp;
			}
		}

	}

	public void SetupPositions(float lanesDistance)
	{
		// The local position at the first setup becomes one end, so this must run once the block is
		// placed; a reused block keeps that end.
		fromPosition.x = isMoving ? fromPosition.x : transform.localPosition.x;
		fromPosition.y = transform.localPosition.y;
		fromPosition.z = transform.localPosition.z;

		toPosition.x = fromPosition.x + moveDistance;
		toPosition.y = transform.localPosition.y;
		toPosition.z = transform.localPosition.z;

		isMoving = true;
	}

	public void OnDrawGizmos()
	{
		Vector3 end = transform.position + new Vector3(moveDistance, 0, 0);
		Gizmos.DrawLine(transform.position, end);
		Gizmos.DrawWireCube(transform.position, new Vector3(2,2,2));
		Gizmos.DrawWireCube(end, new Vector3(1,1,1));
	}
}
