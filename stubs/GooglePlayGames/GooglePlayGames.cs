// Stand-in for the sign-in and achievements plugin: only the types that the game's plugin files
// name, with nothing behind them.
namespace GooglePlayGames.Native
{
	public class Status { }
}

namespace GooglePlayGames.Native.PInvoke
{
	internal class PlatformConfiguration { }
}

namespace GooglePlayGames.Native.Cwrapper
{
	internal static class Types { }
}

namespace GooglePlayGames.BasicApi
{
	public enum ResponseStatus { Success, Failure }
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }
}
