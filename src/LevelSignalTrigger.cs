/*
 * Tags a game object with a signalType and has no behaviour of its own.
 */
using UnityEngine;

public class LevelSignalTrigger : MonoBehaviour
{
	public LevelSignalTypes signalType;
}
