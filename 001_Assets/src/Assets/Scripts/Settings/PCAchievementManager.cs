using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Achievements on PC: there is no online service, so the manager keeps which achievements
/// each controller earned during the run.
/// </summary>
public class PCAchievementManager : AchievementManager
{
	Dictionary<int, HashSet<Achievement>> earned = new Dictionary<int, HashSet<Achievement>>();

	public override void AwardAchievementToUser(int controllerNum, Achievement achievement)
	{
		HashSet<Achievement> achievements;
		if (!earned.TryGetValue(controllerNum, out achievements))
		{
			achievements = new HashSet<Achievement>();
			earned.Add(controllerNum, achievements);
		}
		if (achievements.Add(achievement))
		{
			Debug.Log("Achievement " + achievement + " awarded to controller " + controllerNum);
		}
	}
}
