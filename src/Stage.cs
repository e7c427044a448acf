/*
 * Stage catalogue and the state of the current run. LoadData reads captions, spawn intervals and
 * per-enemy counts from an XML resource into arrays indexed 1..TotalStage with slot 0 unused; the
 * last stage is an endless survival mode whose element supplies base and increment values instead.
 * New or Load sets the unlocked, cleared and gem progress. A run goes Select, Start, then repeated
 * SpawnEnemy until IsEnd, with Clear recording the result, while survival runs advance through
 * NextSurvivalWave and report their best wave to the platform leaderboard through
 * SubmitSurvivalWave.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using System.Globalization;
using UnityEngine.SocialPlatforms.GameCenter;

public class Stage
{
	public const int TotalStage = 31;
	public const int TotalGemPerStage = 3;

	private const float MaxInterval = 0.3f;
	
	private const string androidLeaderboardId = "YOUR_ANDROID_LEADERBOARD_ID";
	private const string iosLeaderboardId = "YOUR_IOS_LEADERBOARD_ID";

	private static int unlockedCount;
	private static int clearedCount;
	private static int[] gemAcquired;
	private static int longestWave;
	private static string[] captionList;
	private static string[] descriptionList;
	private static float[] intervalList;
	private static int[,] enemyList;
	private static int[] activeEnemyList;

	private static float survivalBaseInterval;
	private static float survivalIntervalIncrement;
	private static int survivalBaseValue;
	private static int survivalValueIncrement;

	/// <summary>
	/// The fields from here down describe only the run set up by Select and Start.
	/// </summary>
	private static int stage;
	private static int reward;
	private static float interval;
	private static int totalEnemy;
	private static int enemySpawned;
	private static int value;
	private static int wave;

	public static void LoadData()
	{
		captionList = new string[TotalStage + 1];
		descriptionList = new string[TotalStage + 1];
		intervalList = new float[TotalStage + 1];
		enemyList = new int[TotalStage + 1, Enemy.TotalEnemies];

		TextAsset text = (TextAsset)Resources.Load("XML/Stage");
		XDocument document = XDocument.Parse(text.text);

		var stageTree = document.Root.Elements("stage");
		for (int i = 1; i <= TotalStage; i++)
		{
			XElement child = stageTree.ElementAt(i - 1);

			captionList[i] = child.Element("caption").Value.Trim();
			descriptionList[i] = child.Element("description").Value.Trim();

			// The survival stage has no interval or enemylist; its settings are read after the
			// loop.
			if (i < TotalStage)
			{
				intervalList[i] = float.Parse(child.Element("interval").Value, CultureInfo.InvariantCulture);

				XElement enemyListElement = child.Element("enemylist");
				{
					for (int j = 0; j < Enemy.TotalEnemies; j++)
					{
						// Enemy counts are matched by their id attribute, so their order in the
						// XML does not matter and an id with no entry keeps 0.
						XElement childEnemy = enemyListElement.Descendants().Where(x => int.Parse(x.Attribute("id").Value) == j).FirstOrDefault();
						if (childEnemy != null)
						{
							int enemyAmount = int.Parse(childEnemy.Value);
							enemyList[i, j] = enemyAmount;
						}
					}
				}
			}
		}

		XElement survivalStage = stageTree.ElementAt(TotalStage - 1);
		survivalBaseInterval = float.Parse(survivalStage.Element("baseinterval").Value, CultureInfo.InvariantCulture);
		survivalIntervalIncrement = float.Parse(survivalStage.Element("intervalincrement").Value, CultureInfo.InvariantCulture);
		survivalBaseValue = int.Parse(survivalStage.Element("basevalue").Value);
		survivalValueIncrement = int.Parse(survivalStage.Element("valueincrement").Value);
	}

	public static void New()
	{
		unlockedCount = 1;
		// A fresh game has stage 1 unlocked and no stage cleared.
		clearedCount = unlockedCount - 1;
		gemAcquired = new int[TotalStage + 1];
		for (int i = 1; i <= TotalStage; i++)
		{
			gemAcquired[i] = 0;
		}
		longestWave = 0;
	}
	
	public static void Load()
	{
		unlockedCount = PlayerPrefsX.GetInt("stage_unlocked_count");
		clearedCount = PlayerPrefsX.GetInt("stage_cleared_count");
		gemAcquired = PlayerPrefsX.GetIntArray("stage_gem_acquired");
		longestWave = PlayerPrefsX.GetInt("stage_longest_wave");
	}

	public static void Save()
	{
		PlayerPrefsX.SetInt("stage_unlocked_count", unlockedCount);
		PlayerPrefsX.SetInt("stage_cleared_count", clearedCount);
		PlayerPrefsX.SetIntArray("stage_gem_acquired", gemAcquired);
		PlayerPrefsX.SetInt("stage_longest_wave", longestWave);
	}

	public static int GetUnlockedCount()
	{
		return unlockedCount;
	}

	public static int GetClearedCount()
	{
		return clearedCount;
	}

	public static bool IsUnlocked (int stage)
	{
		return stage <= unlockedCount;
	}

	public static bool IsCleared (int stage)
	{
		return stage <= clearedCount;
	}

	public static int GetGemAcquired (int stage)
	{
		return gemAcquired[stage];
	}

    public static bool IsPerfect(int stage)
    {
        return gemAcquired[stage] >= TotalGemPerStage;
    }

	public static int GetSelectedStage()
	{
		return stage;
	}

	public static string GetCaption(int stage)
	{
		return captionList[stage];
	}

	public static string GetDescription(int stage)
	{
		return descriptionList[stage];
	}

	public static int GetReward(int stage)
	{
		return (int)TelnotixDataLoader.config.GetNumber("stage_reward_" + stage);
	}

	public static void Select(int selectedStage)
	{
		stage = selectedStage;
	}

	public static void Start()
	{
		reward = GetReward(stage);
		if (IsCleared(stage))
		{
			// Replaying a cleared stage pays half, using integer division, so 75 becomes 37.
			reward /= 2;
		}

		if (!IsSurvival())
		{
			interval = intervalList[stage];
			totalEnemy = 0;
			enemySpawned = 0;
			// activeEnemyList is a working copy of this stage's counts that SpawnEnemy decrements.
			activeEnemyList = new int[Enemy.TotalEnemies];
			for (int i = 0; i < Enemy.TotalEnemies; i++)
			{
				int enemyAmount = enemyList[stage, i];
				activeEnemyList[i] = enemyAmount;
				totalEnemy += enemyAmount;
			}
		}
		else
		{
			value = survivalBaseValue;
			interval = survivalBaseInterval;
			wave = 1;
		}
	}

	public static void Clear(int gem)
	{
		if (stage > clearedCount)
		{
			// Only the first clear of a stage beyond clearedCount advances progress and unlocks
			// the next stage; replays of earlier stages skip this.
			unlockedCount = stage + 1;
			clearedCount = stage;
			Achievement.Submit(21, Achievement.Type.Max, clearedCount);
		}
		if (gemAcquired[stage] < gem)
		{
			// Gems pay out only the improvement: a stage earlier cleared with 1 gem and now with 3
			// adds 2. Reaching the maximum counts once toward achievement 20, because later runs
			// of that stage cannot improve on it.
			int additional = gem - gemAcquired[stage];
			gemAcquired[stage] = gem;
			Data.AddGem(additional);
			if (gem == TotalGemPerStage)
			{
				Achievement.Submit(20, Achievement.Type.Sum, 1);
			}
		}
	}
	
	public static void NextSurvivalWave()
	{
		wave++;
		// The budget grows linearly with the wave: a base of 5000 and an increment of 1000 give
		// 7000 at wave 3.
		value = survivalBaseValue + (wave - 1) * survivalValueIncrement;
		// The interval keeps shrinking only while it is above MaxInterval plus 0.1.
		if (interval > MaxInterval + 0.1f)
		{
			interval -= survivalIntervalIncrement;
		}
	}

	public static void SubmitSurvivalWave()
	{
		if (wave > longestWave)
		{
			longestWave = wave;
		}

		// Scores need an authenticated local user, so authentication runs first and SubmitScore
		// continues in its callback.
		if (!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate(SubmitScore);
		}
		else
		{
			SubmitScore(true);
		}
	}

	private static void SubmitScore(bool success)
	{
		if (success)
		{
			// Only Android and iOS report a score; on other platforms nothing is sent.
			if (Application.platform == RuntimePlatform.Android)
			{
				Social.ReportScore(longestWave, androidLeaderboardId, ScoreSubmitted);
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Social.ReportScore(longestWave, iosLeaderboardId, ScoreSubmitted);
			}
		}
	}

	private static void ScoreSubmitted(bool success)
	{
		if (success)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				Social.ShowLeaderboardUI();
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				GameCenterPlatform.ShowLeaderboardUI(iosLeaderboardId, UnityEngine.SocialPlatforms.TimeScope.AllTime);
			}
		}
	}

	public static float GetCurrentInterval()
	{
		return interval;
	}

	public static int GetCurrentReward()
	{
		return reward;
	}

	public static float GetCurrentProgress()
	{
		return (float)enemySpawned / totalEnemy;
	}

	public static int GetCurrentWave()
	{
		return wave;
	}

	public static Enemy.Id SpawnEnemy()
	{
		if (!IsSurvival())
		{
			// Weighted draw over the remaining enemies: with counts 2, 0, 3 and a draw of 3, the
			// cumulative sums 2, 2, 5 first reach 3 at index 2, so that type spawns and its count
			// drops to 2.
			int enemyLeft = totalEnemy - enemySpawned;
			int draw = Random.GetInteger(1, enemyLeft);
			int cumulative = 0;
			for (int i = 0; i < Enemy.TotalEnemies; i++)
			{
				cumulative += activeEnemyList[i];
				if (draw <= cumulative)
				{
					activeEnemyList[i]--;
					enemySpawned++;
					return (Enemy.Id) i;
				}
			}
		}
		else
		{
			Enemy.Id enemy;
			int enemyCost;
			do
			{
				// Survival keeps picking random ids until one is not Child and its Hp cost fits
				// the remaining budget, then spends that cost; IsEnd reports the end once less
				// than 1000 remains.
				enemy = (Enemy.Id) Random.GetInteger(0, 19);
				enemyCost = (int)EnemyStatus.GetStatusValue(enemy, EnemyStatus.Status.Hp);
			}
			while (enemy == Enemy.Id.Child || enemyCost > value);

			value -= enemyCost;

			return enemy;
		}
		// Reached only when no cumulative count covers the draw.
		return Enemy.Id.ZombieBoy;
	}

	public static bool IsEnd()
	{
		if (!IsSurvival())
		{
			return enemySpawned >= totalEnemy;
		}
		return value < 1000; // min cost
	}

	public static bool IsFinal()
	{
		// The stage just before survival is the last regular stage.
		return stage == TotalStage - 1;
	}

	public static bool IsSurvival()
	{
		return stage == TotalStage;
	}

	public static int GetSurvivalLongestWave()
	{
		return longestWave;
	}
}
