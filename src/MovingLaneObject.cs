/*
 * Moves an object up and down between symmetric heights taken from the lane gap, and can also spin
 * a pivot. SetupPositions picks the two ends and a random starting end, and Start sets the phase,
 * which is random when randomizeOffset is set.
 */
using UnityEngine;

public class MovingLaneObject : MonoBehaviour, ILanesObject
{
	public bool isRotating;
	public Vector3 rotationSpeed;
	public Transform pivot;
	public bool randomizeOffset;
	public float startOffset = 0f;

	public float moveOffset = 1f;
	public float moveTime = 0.5f;
	public bool isMoving = false;

	private Vector3 fromPosition = new Vector3(0f, 0f, 0f);
	private Vector3 toPosition = new Vector3(0f, 0f, 0f);
	private bool isMovingUp = false;
	private float elapsedTime = 0;

	void Start()
	{
		if(randomizeOffset) {
			elapsedTime = Random.Range(0f, moveTime);
		} else {
			elapsedTime = startOffset*moveTime;
		}
	}

	void Update()
	{
		if(isRotating) {
			pivot.transform.Rotate(rotationSpeed);
		}
		if(isMoving) {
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
		if (!this.isMoving) {
			return;
		}

		fromPosition.x = transform.localPosition.x;
		// The ends are ±half the lane gap times moveOffset around the parent's origin, e.g. gap 8
		// and moveOffset 0.5 give y -2 and 2.
		fromPosition.y = -lanesDistance / 2 * moveOffset;
		fromPosition.z = transform.localPosition.z;

		toPosition.x = transform.localPosition.x;
		toPosition.y = lanesDistance / 2 * moveOffset;
		toPosition.z = transform.localPosition.z;

		// After a random starting end is chosen, isMovingUp is set so that the first leg heads to
		// the other end.
		if(Random.value > 0.5f) {
			this.transform.localPosition = toPosition;
			isMovingUp = false;
		} else {
			this.transform.localPosition = fromPosition;
			isMovingUp = true;
		}

	}
}
