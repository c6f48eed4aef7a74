/*
 * Unlocks named achievements by counting game events that arrive through EventManager. Awake
 * subscribes the handlers and resets the per-game counters. Each handler updates static counters
 * and calls SetAchievementRiched when a threshold is crossed. That method records the id and
 * forwards it to AchievementController.UnlockAchievement. Because every counter and list is
 * static, lifetime kill counts and unlocked ids outlive any single instance. OnDestroy
 * unsubscribes by building new delegates for the same static methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsController : MonoBehaviour
{
	/// <summary>
	/// Each list is indexed by the integer sent with EnemyKilled. killedEnemies keeps counts across
	/// games, while killedEnemiesInGame is reset by ResetGameCounters at every Awake.
	/// </summary>
	static readonly List<int> killedEnemies = new List<int>(), killedEnemiesInGame = new List<int>();
	static readonly List<string> richedAchievements = new List<string>();

	void Awake()
	{
		EventManager.AddListener("ScoreUpdate", new EventHandlerArg(OnUpdateScores));
		EventManager.AddListener("Shoot", new EventHandler(OnShoot));

		EventManager.AddListener("EarnedScore", new EventHandlerArg(OnAddScore));
		EventManager.AddListener("EnemyKilled", new EventHandlerArg(OnEnemyKilled));
		EventManager.AddListener("BulletHit", new EventHandler(OnHitBullet));
		EventManager.AddListener("GameStarted", new EventHandler(OnGameStart));
		EventManager.AddListener("PlayerAttacked", new EventHandler(OnDamage));
		EventManager.AddListener("BagReturned", new EventHandler(OnBagReturned));
		EventManager.AddListener("BagStolen", new EventHandler(OnBagStolen));
		ResetGameCounters();
	}

	private static void ResetGameCounters()
	{
		returnedBags = 0;
		skilfulScore = 0;
		// The lifetime list is only seeded when it is empty, so its counts survive a reset. The
		// per-game list is cleared and reseeded with one zero slot.
		if (killedEnemies.Count == 0) killedEnemies.Add(0);
		killedEnemiesInGame.Clear();
		killedEnemiesInGame.Add(0);
	}

	private static void SaveAchievements()
	{
	
	}

	private static float timeFromStartGame;

	private static int returnedBags;

	private static int curentScores;
	private static void OnUpdateScores(object scores)
	{
		// Each threshold is checked on its own, so a score of 3000 trips all four ids in one call.
		// SetAchievementRiched drops the ones already recorded.
		curentScores = (int)scores;
		if (curentScores >= 3000) SetAchievementRiched("MafiaRushGodfather", 100);
		if (curentScores >= 2000) SetAchievementRiched("MafiaRushKillingMachine", 100);
		if (curentScores >= 1500) SetAchievementRiched("MafiaRushToughGuy", 100);
		if (curentScores >= 1000) SetAchievementRiched("MafiaRushDesperate1", 100);
	}

	private static int totalKilledEnemies;
	private static int curentKilledEnemies;
	private static int totalShoots;
	private static int totalAimHits;
	/// <summary>
	/// This is the sum of EarnedScore values since the last PlayerAttacked or reset. For example,
	/// 150 + 160 with no damage in between reaches 310 and unlocks the achievement, while a hit at
	/// 150 starts the sum again from zero.
	/// </summary>
	private static int skilfulScore;
	private static void OnAddScore(object score)
	{
		skilfulScore += (int)score;
		if (skilfulScore >= 300) SetAchievementRiched("MafiaRushSkillful", 100);

	}

	private static void OnBagStolen()
	{
	}

	private static void OnGameStart()
	{
		timeFromStartGame = Time.realtimeSinceStartup;
	}

	private static void OnShoot()
	{
		totalShoots++;
	}

	private static void OnDamage()
	{
		skilfulScore = 0;
	}

	private static void OnBagReturned()
	{
		returnedBags++;
		if (returnedBags >= 15) SetAchievementRiched("MafiaRushMadPostman", 100);
	}

	private static void OnHitBullet()
	{
		totalAimHits++;
		// Accuracy is only judged after more than 300 shots. For example, 226 hits out of 301
		// shots gives about 0.7508, which qualifies.
		if (totalShoots > 300)
		{
			float accuracy = (float)totalAimHits / totalShoots;
			if (accuracy >= .75f) SetAchievementRiched("MafiaRushSniper", 100);
		}
	}

	private static void OnEnemyKilled(object type)
	{
		int index = (int)type;
		int curentlength = killedEnemies.Count;
		// The list grows with zeros until the index is valid. For example, Count 1 and index 3
		// gives 1 + 3 - 1 = 3 added slots, so Count becomes 4.
		if (killedEnemies.Count < index + 1)
		{
			for (int i=0; i<1 + index - curentlength; i++)
			killedEnemies.Add(0);	
		}
		killedEnemies[index]++;
		totalKilledEnemies ++;

		curentlength = killedEnemiesInGame.Count;
		if (killedEnemiesInGame.Count < index + 1)
		{
			for (int i=0; i<1 + index - curentlength; i++)
			killedEnemiesInGame.Add(0);
		}
		killedEnemiesInGame[index]++;
		// The Count checks guard indexes 2 and 3, because the per-game list may be shorter than
		// that.
		if (killedEnemiesInGame.Count > 2 && killedEnemiesInGame[2] >= 20) SetAchievementRiched("MafiaRushWildman", 100);
		if (killedEnemiesInGame.Count > 3 && killedEnemiesInGame[3] >= 10) SetAchievementRiched("MafiaRushAdrenaline", 100);
	}

	private static void SetAchievementRiched(string id, float percent)
	{
		// The id is checked against the recorded list first. This way a counter that keeps rising
		// past its threshold forwards the id only once while the list lives.
		if (richedAchievements.Contains(id)) return;
		richedAchievements.Add(id);
		AchievementController.UnlockAchievement(id);
	}

	private void OnDestroy()
	{
		EventManager.RemoveListener("ScoreUpdate", new EventHandlerArg(OnUpdateScores));
		EventManager.RemoveListener("Shoot", new EventHandler(OnShoot));
		EventManager.RemoveListener("EnemyKilled", new EventHandlerArg(OnEnemyKilled));
		EventManager.RemoveListener("BulletHit", new EventHandler(OnHitBullet));
		EventManager.RemoveListener("GameStarted", new EventHandler(OnGameStart));
		EventManager.RemoveListener("PlayerAttacked", new EventHandler(OnDamage));
		EventManager.RemoveListener("EarnedScore", new EventHandlerArg(OnAddScore));
		EventManager.RemoveListener("BagReturned", new EventHandler(OnBagReturned));
		EventManager.RemoveListener("BagStolen", new EventHandler(OnBagStolen));
	}
}
