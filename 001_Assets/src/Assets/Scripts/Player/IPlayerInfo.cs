namespace BelvaNo.Player
{
	/// <summary>
	/// A component that is told which player it belongs to.
	/// </summary>
	public interface IPlayerInfo
	{
		void SetPlayerInfo(PlayerInfo info);
	}
}
