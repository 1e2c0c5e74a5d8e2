/// <summary>
/// The platform's achievement service.
/// </summary>
public abstract class AchievementManager
{
	/// <summary>
	/// Awards the achievement to the user playing with controller controllerNum.
	/// </summary>
	public abstract void AwardAchievementToUser(int controllerNum, Achievement achievement);
}
