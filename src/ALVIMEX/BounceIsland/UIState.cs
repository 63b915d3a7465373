namespace ALVIMEX.BounceIsland
{
	public enum UIState
	{
		MAINMENU,
		GAME,
		CONTINUE,
		GAMEOVER
	}
}
