namespace ALVIMEX.BounceIsland
{
	/// <summary>
	/// The lane the player runs on or dashes to: TOP is the ceiling, BOTTOM the floor.
	/// </summary>
	public enum DashDirection
	{
		TOP,
		BOTTOM
	}
}
