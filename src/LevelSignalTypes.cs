/*
 * Names the tutorial signal kinds used by levels.
 */
using UnityEngine;

public enum LevelSignalTypes
{
	TUTORIAL_JUMP,
	TUTORIAL_SWITCH,
    TUTORIAL_READY,
    TUTORIAL_START
}
