using strange.extensions.context.impl;

namespace ALVIMEX.BounceIsland
{
	/// <summary>
	/// The scene's root: holds the scene's services and starts the game's context.
	/// </summary>
	public class GameRoot : ContextView
	{
		public GameCamera gameCamera;
		public Player player;
		public GameService gameService;
		public LevelService levelService;
		public ParallaxService parallaxService;
		public AudioService audioService;
		public UIStateService uiStateService;

		void Awake()
		{
			context = new GameContext (this);
		}
	}
}
