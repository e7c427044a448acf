/*
 * Drives the game's static progress systems directly and checks the numbers they report: hero
 * levels, costs and cooldowns, the gem upgrade tree, achievements, items, gold packs and
 * purchases, stage spawns and rewards, survival waves, dialog lines, and the gold and gem
 * balances. Every test starts with Play.Boot, which resets the host and the loader's initialized
 * flag, so no test sees another's progress. Each check reads a getter right after the calls that
 * change it, so the order of calls inside a test is part of what is tested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Hero progression, upgrades, achievements, items, gold packs, stages, dialog, gold and gems.
/// </summary>
public class ProgressTests
{
	[Fact]
	public void HeroLevelsCapAtTenWithNextLevelCostsCooldownsAndACappedSkipCost()
	{
		Play.Boot();
		// Before any level-up the damage cost is 100; after nine level-ups it is 1000.
		Assert.Equal(100, HeroStatus.GetStatusCost(Hero.Id.Sniper, HeroStatus.Status.Damage));
		for (int i = 0; i < 9; i++) HeroStatus.LevelUp(Hero.Id.Sniper, HeroStatus.Status.Damage);
		Assert.Equal(1000, HeroStatus.GetStatusCost(Hero.Id.Sniper, HeroStatus.Status.Damage));
		// These are the tenth and an eleventh level-up. The level stays at 10, so a level-up past
		// the cap has no effect.
		HeroStatus.LevelUp(Hero.Id.Sniper, HeroStatus.Status.Damage);
		HeroStatus.LevelUp(Hero.Id.Sniper, HeroStatus.Status.Damage);
		Assert.Equal(10, HeroStatus.GetLevel(Hero.Id.Sniper, HeroStatus.Status.Damage));
		// At the cap there is no next level, and the cost reads 0.
		Assert.Equal(0, HeroStatus.GetStatusCost(Hero.Id.Sniper, HeroStatus.Status.Damage));
		Assert.Equal(120, HeroStatus.GetStatusValue(Hero.Id.Sniper, HeroStatus.Status.Damage));
		HeroStatus.LevelUp(Hero.Id.Gunner, HeroStatus.Status.Skill);
		// One skill level-up is expected to give 2.1 for Skill and 7 for SkillChance.
		Assert.Equal((2.1f, 7f), (HeroStatus.GetStatusValue(Hero.Id.Gunner, HeroStatus.Status.Skill), HeroStatus.GetStatusValue(Hero.Id.Gunner, HeroStatus.Status.SkillChance)));

		// On a new save the Gunner is unlocked and assigned, and the Sniper is locked until stage
		// 5.
		Assert.Equal((true, true, false, 5), (HeroStatus.IsUnlocked(Hero.Id.Gunner), HeroStatus.IsAssigned(Hero.Id.Gunner), HeroStatus.IsUnlocked(Hero.Id.Sniper), HeroStatus.GetUnlockingStage(Hero.Id.Sniper)));
		HeroStatus.Unlock(Hero.Id.Sniper);
		HeroStatus.Assign(Hero.Id.Sniper);
		Assert.True(HeroStatus.IsUnlocked(Hero.Id.Sniper) && HeroStatus.IsAssigned(Hero.Id.Sniper));
		HeroStatus.Remove(Hero.Id.Sniper);
		Assert.False(HeroStatus.IsAssigned(Hero.Id.Sniper));

		HeroStatus.ActivateCooldown(Hero.Id.Sniper);
		Assert.False(HeroStatus.IsCooldownReady(Hero.Id.Sniper));
		// A new cooldown lasts 30 minutes. The range allows for the time taken between the call
		// and the read.
		Assert.InRange(HeroStatus.GetCooldownLeft(Hero.Id.Sniper).TotalMinutes, 29.9, 30);
		HeroStatus.SkipCooldown(Hero.Id.Sniper);
		Assert.True(HeroStatus.IsCooldownReady(Hero.Id.Sniper));
		var costs = new List<int>();
		// The skip cost is sampled before each IncreaseSkipCount call, so the first entry is the
		// cost with no skips yet.
		for (int i = 0; i < 8; i++)
		{
			costs.Add(HeroStatus.GetSkipCost(Hero.Id.Sniper));
			HeroStatus.IncreaseSkipCount();
		}
		// The cost rises by 50 per skip, from 100, and stops at 400. The seventh and eighth
		// samples are both 400.
		Assert.Equal(new[] { 100, 150, 200, 250, 300, 350, 400, 400 }, costs);
	}

	[Fact]
	public void UpgradesLevelUpToFourAndAResetRefundsTheGems()
	{
		Play.Boot();
		Data.AddGem(20);
		for (int i = 0; i < 5; i++)
		{
			// Math.Min keeps the requested level at 4. The fifth pass therefore asks again for the
			// level-4 price, while LevelUp on a maxed branch changes nothing.
			Data.UseGem(UpgradeTree.GetCost(UpgradeTree.Branch.Gold, Math.Min(UpgradeTree.GetLevel(UpgradeTree.Branch.Gold) + 1, 4)));
			UpgradeTree.LevelUp(UpgradeTree.Branch.Gold);
		}
		Assert.True(UpgradeTree.IsMaxLevel(UpgradeTree.Branch.Gold) && UpgradeTree.IsUpgraded(UpgradeTree.Branch.Gold, 4));
		Assert.Equal(4, UpgradeTree.GetLevel(UpgradeTree.Branch.Gold));
		// The 20 gems added above end at 0, so the four paid levels cost 20 gems in total.
		Assert.Equal(0, Data.GetGem());
		Assert.Equal("Enemies drop 35% more gold.", UpgradeTree.GetDescription(UpgradeTree.Branch.Gold, 3));
		Assert.Equal(("Loot IV", 50f), (UpgradeTree.GetTitle(UpgradeTree.Branch.Gold, 4), UpgradeTree.GetValue(UpgradeTree.Branch.Gold, 4)));
		// Data.Reset takes the branch back to level 0 and returns the gems spent on it, so the
		// balance is 20 again.
		Data.Reset();
		Assert.Equal(0, UpgradeTree.GetLevel(UpgradeTree.Branch.Gold));
		Assert.Equal(20, Data.GetGem());
	}

	[Fact]
	public void AchievementsUnlockBySumOrMaxOnceAndClaimAllPaysTheUnclaimed()
	{
		Play.Boot();
		var unlocked = new List<int>();
		Action<int> onUnlock = unlocked.Add;
		Achievement.onUnlock += onUnlock;
		Achievement.Submit(0, Achievement.Type.Unlock);
		// A Sum achievement adds every submission. 30 + 10 = 40 against a progress of 0.8 puts the
		// goal at 50.
		Achievement.Submit(3, Achievement.Type.Sum, 30);
		Achievement.Submit(3, Achievement.Type.Sum, 10);
		Assert.Equal(0.8f, Achievement.GetProgress(3));
		Achievement.Submit(15, Achievement.Type.Max, 20);
		// A Max achievement keeps the highest value seen. The 5 does not lower the 20, and 20 / 25
		// = 0.8.
		Achievement.Submit(15, Achievement.Type.Max, 5);
		Assert.Equal(0.8f, Achievement.GetProgress(15));
		Achievement.Submit(3, Achievement.Type.Sum, 10);
		Achievement.Submit(15, Achievement.Type.Max, 25);
		// A repeated submission at the goal does not raise onUnlock a second time; the list shows
		// each id only once.
		Achievement.Submit(15, Achievement.Type.Max, 25);
		Achievement.onUnlock -= onUnlock;
		Assert.Equal(new[] { 0, 3, 15 }, unlocked);
		Assert.Equal(3, Achievement.GetUnlockedCount());
		Assert.Equal(1, Achievement.GetProgress(15));
		Assert.Equal("Reach wave 25 in survival.", Achievement.GetDescription(15));

		Achievement.Claim(3);
		// Claiming achievement 3 pays 2 gems, and the other two unlocked achievements stay
		// unclaimed.
		Assert.Equal(2, Data.GetGem());
		Assert.True(Achievement.HasUnclaimed());
		Achievement.ClaimAll();
		// ClaimAll pays only the two still unclaimed, 1 and 8 gems between them, on top of the 2
		// already claimed.
		Assert.Equal(2 + 1 + 8, Data.GetGem());
		Assert.False(Achievement.HasUnclaimed());
	}

	[Fact]
	public void ItemsKeepStockWithAFreeClaimCooldownAndPricesFromSettings()
	{
		Play.Boot();
		Item.AddStock(Item.Id.Heal, 2);
		Item.AddStock(Item.Id.Random);
		Item.Use(Item.Id.Heal);
		// Heal had 2 and one was used. Random is expected to read 0 after AddStock is called with
		// no count.
		Assert.Equal((1, 0), (Item.GetStock(Item.Id.Heal), Item.GetStock(Item.Id.Random)));
		Assert.Equal((200, 1, "Gives back 3 lives."), (Item.GetCost(Item.Id.Refresh), Item.GetValue(Item.Id.Random), Item.GetDescription(Item.Id.Heal)));
		Assert.Equal("Robot", Item.GetName(Item.Id.Robot));
		// The free item's cooldown already shows about 24 hours before any claim is made.
		Assert.InRange(Item.GetFreeCooldownLeft().TotalHours, 23.9, 24);
		Item.ClaimFree();
		Assert.False(Item.IsFreeCooldownReady());
		// Prices are read from config keys named item_price_N, and asking for a key that does not
		// exist throws.
		Assert.Throws<KeyNotFoundException>(() => TelnotixDataLoader.config.GetNumber("item_price_4"));
	}

	[Fact]
	public void FreeGoldFollowsProgressPacksPayGoldAndAPurchaseAnswersUnpaid()
	{
		Play.Boot();
		Assert.Equal(25, GoldPack.GetValue(GoldPack.Id.Free));
		Stage.Select(1);
		Stage.Clear(0);
		// Clearing stage 1 with no gems raises the free gold from 25 to 37, and the description
		// shows the same number.
		Assert.Equal(37, GoldPack.GetValue(GoldPack.Id.Free));
		Assert.Equal("37 free gold.", GoldPack.GetDescription(GoldPack.Id.Free));
		Assert.Equal("A chest of 15,000 gold.", GoldPack.GetDescription(GoldPack.Id.Pack3));
		Assert.Equal(4.99f, GoldPack.GetCost(GoldPack.Id.Pack2));
		Assert.False(GoldPack.IsFreeCooldownReady());
		GoldPack.ClaimFree();
		Assert.InRange(GoldPack.GetFreeCooldownLeft().TotalHours, 23.9, 24);
		GoldPack.OpenPack(GoldPack.Id.Pack1);
		Assert.Equal(1050, Data.GetGold());

		var paid = new List<string>();
		IAPManager.Instance.Purchase(IAPManager.GoldPack1, paid.Add);
		// While UnityPurchasing.paying is false, the purchase callback is not called.
		Assert.Empty(paid);
		UnityEngine.Purchasing.UnityPurchasing.paying = true;
		IAPManager.Instance.Purchase(IAPManager.GoldPack2, paid.Add);
		// With paying on, the known product answers with its id. The unknown id does not call
		// back.
		IAPManager.Instance.Purchase("unknown", paid.Add);
		Assert.Equal(new[] { IAPManager.GoldPack2 }, paid);
	}

	[Fact]
	public void AStageSpawnsEveryCountExactlyAndAReplayPaysHalf()
	{
		Play.Boot();
		Stage.Select(3);
		Stage.Start();
		// A first run of stage 3 pays 250 gold and spawns one enemy every 1.88 seconds.
		Assert.Equal((250, 1.88f), (Stage.GetCurrentReward(), Stage.GetCurrentInterval()));
		var spawned = new List<Enemy.Id>();
		while (!Stage.IsEnd()) spawned.Add(Stage.SpawnEnemy());
		// The counts are exact rather than a range: 6 + 5 + 4 = 15 spawns before IsEnd turns true.
		// The groups are sorted by enum value before they are compared.
		Assert.Equal(new[] { (Enemy.Id.ZombieBoy, 6), (Enemy.Id.ZombieGirl, 5), (Enemy.Id.Defender, 4) },
			spawned.GroupBy(e => e).OrderBy(g => g.Key).Select(g => (g.Key, g.Count())));
		Assert.Equal(1, Stage.GetCurrentProgress());
		Stage.Clear(1);
		Stage.Start();
		// Once the stage is cleared, a replay pays half the first reward: 250 / 2 = 125.
		Assert.Equal(125, Stage.GetCurrentReward());
		Assert.Equal("Stage 3", Stage.GetCaption(3));
		Assert.Equal("Hold the line, wave 3.", Stage.GetDescription(3));
	}

	[Fact]
	public void ClearingUnlocksTheNextStageAndPaysGemsByTheDifference()
	{
		Play.Boot();
		Stage.Select(1);
		// Clearing with 1 gem unlocks stage 2 and pays that 1 gem.
		Stage.Clear(1);
		Assert.True(Stage.IsUnlocked(2) && Stage.IsCleared(1) && !Stage.IsCleared(2));
		Assert.Equal((2, 1, 1), (Stage.GetUnlockedCount(), Stage.GetClearedCount(), Data.GetGem()));
		Stage.Clear(3);
		Stage.Clear(2);
		// A better result pays only the difference, 3 − 1 = 2 gems. The later Clear(2) pays
		// nothing and does not lower the stored best of 3.
		Assert.Equal((3, 3), (Data.GetGem(), Stage.GetGemAcquired(1)));
		Assert.True(Stage.IsPerfect(1));
		// With one stage cleared, achievement 21 reads 1/30, so it unlocks at 30 cleared stages.
		Assert.Equal((0.1f, 1 / 30f), (Achievement.GetProgress(20), Achievement.GetProgress(21)));
		Stage.Select(30);
		Assert.True(Stage.IsFinal());
		Stage.Clear(0);
		Stage.Select(2);
		Stage.Clear(0);
		// Clearing stages 30 and 2 brings the cleared count to 30, which unlocks achievement 21.
		Assert.Equal((31, 30), (Stage.GetUnlockedCount(), Stage.GetClearedCount()));
		Assert.True(Achievement.IsUnlocked(21));
	}

	[Fact]
	public void SurvivalSpendsItsBudgetWaveByWaveAndKeepsTheLongestWave()
	{
		Play.Boot();
		// The last stage index is the survival mode.
		Stage.Select(Stage.TotalStage);
		Assert.True(Stage.IsSurvival());
		int cost;
		do
		{
			Stage.Start();
			cost = 0;
			while (!Stage.IsEnd())
			{
				Enemy.Id enemy = Stage.SpawnEnemy();
				// Survival never spawns the Child enemy.
				Assert.NotEqual(Enemy.Id.Child, enemy);
				cost += (int)EnemyStatus.GetStatusValue(enemy, EnemyStatus.Status.Hp);
			}
			// A wave's spawns sum to between 1001 and 2000 hp. The loop starts the wave again
			// until the random draw goes over 1500.
			Assert.InRange(cost, 1001, 2000);
		}
		while (cost <= 1500);
		Stage.NextSurvivalWave();
		cost = 0;
		while (!Stage.IsEnd()) cost += (int)EnemyStatus.GetStatusValue(Stage.SpawnEnemy(), EnemyStatus.Status.Hp);
		// The next wave's band moves up by 1000, to 2001–3000 hp.
		Assert.InRange(cost, 2001, 3000);
		for (int i = 0; i < 14; i++) Stage.NextSurvivalWave();
		// The count goes 1 + 1 + 14 = 16.
		Assert.Equal(16, Stage.GetCurrentWave());
		// By wave 16 the spawn interval has shrunk to 0.4 seconds, compared to three decimals.
		Assert.Equal(0.4f, Stage.GetCurrentInterval(), 3);
		Stage.SubmitSurvivalWave();
		Stage.Start();
		// The second submission comes after Start, yet the longest wave stays 16, so a lower
		// submission does not replace the record.
		Stage.SubmitSurvivalWave();
		Assert.Equal(16, Stage.GetSurvivalLongestWave());
	}

	[Fact]
	public void DialogGivesOpeningLinesByStageAndCharacterAndBossEvents()
	{
		Play.Boot();
		Stage.Select(7);
		Dialog.Start(Dialog.Type.Opening);
		var lines = new List<(string, Dialog.CharId)>();
		while (!Dialog.IsComplete())
		{
			lines.Add((Dialog.GetText(), Dialog.GetCharId()));
			Dialog.ProceedLine();
		}
		// Stage 7's opening begins with a Gunner line that names the stage.
		Assert.Equal(("Stage 7. Keep them off the line.", Dialog.CharId.Gunner), lines[0]);
		Assert.Equal(new[] { Dialog.CharId.Sniper, Dialog.CharId.Rocketeer }, lines.Skip(1).Select(l => l.Item2));
		// The Rocketeer's line is picked at random from two texts, so the test accepts either one.
		Assert.Contains(lines[2].Item1, new[] { "Rockets loaded.", "Let them come." });

		Dialog.Start(Dialog.Type.OpeningBoss, 1);
		// The second argument of Start is read back as the event index.
		Assert.Equal(("Something big is coming.", Dialog.CharId.Squad1, 1), (Dialog.GetText(), Dialog.GetCharId(), Dialog.GetEventIndex()));
		Dialog.Start(Dialog.Type.ClosingBoss, 0);
		// The closing boss dialog has two lines. The second is the Sniper's, and after it the
		// dialog is complete.
		Dialog.ProceedLine();
		Assert.Equal(("It is for you.", Dialog.CharId.Sniper, Dialog.Type.ClosingBoss), (Dialog.GetText(), Dialog.GetCharId(), Dialog.GetDialogType()));
		Dialog.ProceedLine();
		Assert.True(Dialog.IsComplete());
	}

	[Fact]
	public void GoldRaisesItsEventAndTheMostHeldAchievementAndGemsOverTheBalanceAreNotSpent()
	{
		Play.Boot();
		var changes = new List<(int, int)>();
		Action<int, int> onGoldChange = (prev, now) => changes.Add((prev, now));
		Data.onGoldChange += onGoldChange;
		Data.AddGold(4950);
		Data.SpendGold(1000);
		Data.AddGold(1000);
		Data.onGoldChange -= onGoldChange;
		// Each event carries the balance before and after the change, starting from the new save's
		// 50 gold.
		Assert.Equal(new[] { (50, 5000), (5000, 4000), (4000, 5000) }, changes);
		// Progress stays at 0.5 after spending: the most gold held, 5000, counts rather than the
		// current 4000. The goal is therefore 10000, which the next AddGold reaches.
		Assert.Equal(0.5f, Achievement.GetProgress(22));
		Data.AddGold(5000);
		Assert.True(Achievement.IsUnlocked(22));

		Data.AddGem(5);
		// Spending more gems than the balance spends none of them.
		Data.UseGem(6);
		Assert.Equal(5, Data.GetGem());
		Data.UseGem(5);
		// After the 5 gems are spent, GetUnlockedGem still reports 5.
		Assert.Equal((0, 5), (Data.GetGem(), Data.GetUnlockedGem()));
	}
}
