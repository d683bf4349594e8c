using UnityEngine;

public class TrophiesAchievementsManager : MonoBehaviour
{
	public static TrophiesAchievementsManager instance;

	public string[] trophiesAchievementsName;
	public string[] trophiesAchievementsDescription;
	public Sprite[] trophiesAchievementsSprites;

	void Awake()
	{
		instance = this;
	}

	public void unlockTrophiesAchievements(int id)
	{
		//Index 0 sends no achievement to the platform
		if (id == 0) {

		} else 
		{
			//Can't send a trophy/achievement in demo mode
			#if !UNITY_PS4 && !UNITY_XBOXONE && !UNITY_SWITCH
				if (!SaveManager.instance.demo) {
					ConsoleAchievements.SetAchievement (id.ToString());
				}
			#endif
		}

		//Only show the trophy/achievement once
		if (!SaveManager.instance.saveState.trophies [id])
		{
			SaveManager.instance.saveState.trophies [id] = true;

			UIGameManager.instance.displayTrophy (trophiesAchievementsName [id], trophiesAchievementsDescription [id], trophiesAchievementsSprites [id]);

			SaveManager.instance.checkPlatine ();
		}
	}

}
