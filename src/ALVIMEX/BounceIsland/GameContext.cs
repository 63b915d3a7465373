/*
 * Sets up the dependency bindings for the scene's context and starts the game. Signals, models and
 * plain services are bound as singletons created by the binder. The scene's MonoBehaviour services
 * are bound to the existing instances that GameRoot holds, and each of the three panel views is
 * paired with its mediator. Launch then hands control to GameService.
 */
using strange.extensions.context.impl;

namespace ALVIMEX.BounceIsland
{
	public class GameContext : Context
	{
		public GameContext(GameRoot root) : base (root)
		{
		}

		protected override void MapBindings()
		{
			injectionBinder.Bind<GameStartedSignal> ().ToSingleton ();
			injectionBinder.Bind<GameOverSignal> ().ToSingleton ();
			injectionBinder.Bind<ContinueGameSignal> ().ToSingleton ();
			injectionBinder.Bind<GamePausedSignal> ().ToSingleton ();
			injectionBinder.Bind<QuitHomeSignal> ().ToSingleton ();
			injectionBinder.Bind<ReplayGameSignal> ().ToSingleton ();
			injectionBinder.Bind<RecordUpdatedSignal> ().ToSingleton ();
			injectionBinder.Bind<MainMenuSignal> ().ToSingleton ();
			injectionBinder.Bind<UIStateChangeSignal> ().ToSingleton ();
			injectionBinder.Bind<PlayerReachedEndOfBlocksSignal> ().ToSingleton ();
			injectionBinder.Bind<PlayerDiedSignal> ().ToSingleton ();
			injectionBinder.Bind<PlayerCollectedStarSignal> ().ToSingleton ();
			injectionBinder.Bind<LevelTriggerSignal> ().ToSingleton ();

			injectionBinder.Bind<PlayerModel> ().ToSingleton ();
			injectionBinder.Bind<ShopModel> ().ToSingleton ();
			injectionBinder.Bind<EconomyService> ().ToSingleton ();
			injectionBinder.Bind<AchievementService> ().ToSingleton ();
			injectionBinder.Bind<InputService> ().ToSingleton ();

			// contextView is the GameRoot passed to the constructor; its fields are read here, so
			// GameScene fills them before activating the root.
			GameRoot root = (GameRoot)contextView;
			injectionBinder.Bind<GameCamera> ().ToValue (root.gameCamera);
			injectionBinder.Bind<Player> ().ToValue (root.player);
			injectionBinder.Bind<GameService> ().ToValue (root.gameService);
			injectionBinder.Bind<LevelService> ().ToValue (root.levelService);
			injectionBinder.Bind<ParallaxService> ().ToValue (root.parallaxService);
			injectionBinder.Bind<AudioService> ().ToValue (root.audioService);
			injectionBinder.Bind<UIStateService> ().ToValue (root.uiStateService);

			mediationBinder.Bind<GameView> ().To<GameMediator> ();
			mediationBinder.Bind<GameOverView> ().To<GameOverMediator> ();
			mediationBinder.Bind<ContinueView> ().To<ContinueMediator> ();
		}

		public override void Launch()
		{
			// GameService.Launch subscribes its handlers and then dispatches MainMenuSignal, so
			// the scene opens on the main menu.
			injectionBinder.GetInstance<GameService> ().Launch ();
		}
	}
}
