/*
 * Moves the camera along x to keep a target at OffsetX from it. Move follows only while
 * IsFollowing is set and the offset target position has reached FollowXThreshold, while
 * ForceFollow jumps there without those checks. Neither changes y or z.
 */
using UnityEngine;
using DG.Tweening;

public class GameCamera : MonoBehaviour
{
	public Camera cam;

	public Transform followTarget;
	public float OffsetX;
	public bool IsFollowing;

	Vector3 smoothVel = Vector3.zero;

	Vector3 pastCamPosition;
	Vector3 pastTargetPosition;

	public float FollowXThreshold; //the player x threshold against the OffsetX that will trigger the follow

	public Camera GetCamera()
	{
		return cam;
	}

	public void SetFollow(Transform target)
	{
		this.followTarget = target;	
	}
		
	public void Move()
	{
		// Example: OffsetX 5, FollowXThreshold 0 and target x -7 give -2, so the camera stays put.
		if (this.followTarget == null || !IsFollowing || this.followTarget.position.x + OffsetX < FollowXThreshold) {
			return;
		}

		Vector3 d = this.transform.position;
		d.x = this.followTarget.position.x + OffsetX;
		pastCamPosition = this.transform.position;
		this.transform.position = d;
		pastTargetPosition = d;
	}

	Vector3 SmoothFollow(Vector3 pastPosition, Vector3 pastTargetPosition, Vector3 targetPosition, float speed)
	{
		float t = Time.unscaledDeltaTime * speed;
		Vector3 v = (targetPosition - pastTargetPosition) / t;
		Vector3 f = pastPosition - pastTargetPosition + v;
		return targetPosition - v + f * Mathf.Exp(-t);
	}

	public void ForceFollow()
	{
		Vector3 d = this.transform.position;
		d.x = this.followTarget.position.x + OffsetX;
		this.transform.position = d;	
	}

	public static float SmoothApproach(float pastPosition, float pastTargetPosition, float targetPosition, float speed, float deltaTime)
	{
		// Exponential approach: with a still target the result is target + (past - target)·e^-t,
		// e.g. past 0, target 10 and t 1 give about 6.32. t must be nonzero because v divides by
		// it.
		float t = deltaTime * speed;
		float v = (targetPosition - pastTargetPosition) / t;
		float f = pastPosition - pastTargetPosition + v;
		return targetPosition - v + f * Mathf.Exp(-t);
	}
}
