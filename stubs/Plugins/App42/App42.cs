// Stand-in for the App42 SDK types named by MonsterInfo.cs's `using` aliases; nothing uses them, so they are empty.
namespace App42.Service.Game
{
	public class Score { }

	public class Game { }

	public enum LeaderboardType { }
}

namespace App42.Service.Game.Exception
{
	public class Error { }
}
