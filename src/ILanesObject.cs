/*
 * Contract for objects positioned from a lane spacing, and the lane slots an object can use.
 */
using UnityEngine;

public interface ILanesObject
{
    void SetupPositions(float lanesDistance);
}

public enum LevelLanePosition
{
    TOP,
    BOTTOM,
    FREE
}
