using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Heroes, enemies, the boss, refugees, tombs, projectiles, missiles and abilities.
/// </summary>
public class BattleTests
{
	/// <summary>
	/// Builds a gunner-style hero with upper, lower, reload and shooting-spot children. The object
	/// stays inactive while Add attaches the component and its named values, so the stub's
	/// AddComponent does not wake it early; Initialize runs only after SetActive(true).
	/// </summary>
	private static Hero Hero(Hero.Id id)
	{
		GameObject gameObject = Play.Object("Hero");
		gameObject.SetActive(false);
		GameObject reload = Play.Object("Reload", gameObject);
		// The reload animation starts hidden; the first test expects Reload() to make it active
		// and completion to hide it again.
		reload.SetActive(false);
		Hero hero = gameObject.Add<Hero>("_id", id, "upperLwfObject", Play.Object("Upper", gameObject).Add<LWFLoader>(),
			"lowerLwfObject", Play.Object("Lower", gameObject).Add<LWFObject>(), "reloadLwfObject", reload.Add<LWFObject>(),
			"shootingSpot", Play.Object("Spot", gameObject).transform);
		gameObject.SetActive(true);
		hero.Initialize();
		return hero;
	}

	/// <summary>
	/// Places an enemy at x (5 by default) and gives onDead and onCast empty handlers, so both
	/// events have a subscriber even in tests that add none.
	/// </summary>
	private static Enemy Enemy(Enemy.Id id, float x = 5)
	{
		Enemy enemy = Play.Unit<Enemy>(x);
		enemy.Initialize(id);
		enemy.onDead += e => { };
		enemy.onCast += e => { };
		return enemy;
	}

	private static Boss Boss()
	{
		GameObject gameObject = Play.Object("Boss");
		gameObject.transform.position = new Vector3(6, 0);
		Boss boss = gameObject.Add<Boss>("lwf", Play.Object("LWF", gameObject).Add<LWFObject>());
		boss.onHpChanged += hp => { };
		boss.onCast += b => { };
		boss.onDead += b => { };
		Host.Step(0.02f);
		return boss;
	}

	[Fact]
	public void HeroShootsAimedAndVolleyRoundsThenReloadsWithTicks()
	{
		Play.Boot();
		Hero hero = Hero(global::Hero.Id.Gunner);
		var shots = new List<(ITarget target, float value, float spread)>();
		hero.onShoot += (h, target, point, value, spread) => shots.Add((target, value, spread));
		// A fresh gunner holds 6 rounds and a firing interval of 0.5 s, which the readiness checks
		// below step through.
		Assert.Equal(6, hero.ammo);
		Assert.Equal(0.5f, hero.firingSpeed);

		// A shot at a point with no target: the expected record is a null target, the value 1.2
		// passed in, and a spread of 0.8.
		hero.Shoot(1.2f);
		Assert.Equal((null, 1.2f, 0.8f), shots[0]);
		Assert.Equal("shoot", hero.Get<LWFObject>("upperLwfObject").GetLabel("mc"));
		// 0.4 s after the shot the hero is not ready; another 0.1 s reaches the 0.5 s interval and
		// it is.
		Host.Step(0.4f);
		Assert.False(hero.IsShootReady());
		Host.Step(0.1f);
		Assert.True(hero.IsShootReady());
		// Two targets add two shot records, 3 in all, with the volley's values expected between
		// 0.1 and 0.4, and 4 rounds left after both shots.
		hero.Shoot(new List<ITarget> { Enemy(global::Enemy.Id.ZombieBoy), Enemy(global::Enemy.Id.Wolf) });
		Assert.Equal(3, shots.Count);
		Assert.InRange(shots[2].value, 0.1f, 0.4f);
		Assert.Equal(4, hero.ammo);

		var ticks = new List<int>();
		hero.onReloadTick += ticks.Add;
		Hero completed = null;
		hero.onReloadComplete += h => completed = h;
		hero.Reload();
		Assert.True(hero.Get<LWFObject>("reloadLwfObject").gameObject.activeSelf);
		// After 2.02 s onReloadComplete has fired with this hero, the magazine is back to 6, and
		// the distinct tick values must be exactly 0 to 7 in order.
		Host.Step(2.02f);
		Assert.Equal(hero, completed);
		Assert.Equal(6, hero.ammo);
		Assert.Equal(Enumerable.Range(0, 8), ticks.Distinct());
		Assert.False(hero.Get<LWFObject>("reloadLwfObject").gameObject.activeSelf);
	}

	[Fact]
	public void HeroReloadsAnEmptyMagazineAfterTheShotAndGunnerArtFollowsItsLevel()
	{
		Play.Boot();
		// Five FiringSpeed levels are bought before the hero exists; at that level the expected
		// upper art is weapon 2.
		for (int i = 0; i < 5; i++) HeroStatus.LevelUp(global::Hero.Id.Gunner, HeroStatus.Status.FiringSpeed);
		Hero hero = Hero(global::Hero.Id.Gunner);
		Assert.Equal("LWFAssets/hero 1 upper weapon 2.swf/hero 1 upper weapon 2", hero.Get<LWFObject>("upperLwfObject").path);
		hero.onShoot += (h, target, point, value, spread) => { };
		// Fires until empty, finishing each shot's animation by hand: after shootComplete the hero
		// must be in Reload if the magazine is now empty and Idle otherwise, then one firing
		// interval passes before the next shot.
		while (!hero.IsEmptyAmmo())
		{
			hero.Shoot(0);
			hero.Get<LWFObject>("upperLwfObject").DispatchEvent("shootComplete");
			Assert.Equal(hero.IsEmptyAmmo() ? global::Hero.State.Reload : global::Hero.State.Idle, hero.state);
			Host.Step(hero.firingSpeed);
		}
	}

	[Fact]
	public void EnemyWalksToTheGoalTakesHitsAndDies()
	{
		Play.Boot(null, 4f / 3f);
		Enemy enemy = Enemy(global::Enemy.Id.ZombieBoy, 7.2f);
		Enemy flyer = Enemy(global::Enemy.Id.Flyer, 7.2f);
		Assert.Equal("LWFAssets/enemy 1.swf/enemy 1", enemy.Lwf().path);
		// With 4/3 as Boot's second argument the expected step is 0.012 × 0.75 with a ±20% spread,
		// between 0.0072 and 0.0108 per Move.
		Assert.InRange(enemy.Get<Vector3>("movement").x, 0.012f * 0.8f * 0.75f, 0.012f * 1.2f * 0.75f);
		while (!enemy.GoalReached()) enemy.Move();
		while (!flyer.GoalReached()) flyer.Move();
		// Moving stops at the goal: from x = 7.2 the walker is expected near −5.2 and the flyer
		// near −7.2.
		Assert.InRange(enemy.position.x, -5.22f, -5.2f);
		Assert.InRange(flyer.position.x, -7.25f, -7.2f);

		Enemy dead = null;
		enemy.onDead += e => dead = e;
		// 40 damage leaves 0.6 of the bar, so this enemy's maximum is 100 (60 / 100); healing 500
		// fills the bar to exactly 1, not past it, and 100 more kills it and raises onDead.
		enemy.ReduceHp(40);
		Assert.Equal(0.6f, enemy.Get<Bar>("hpBar").value, 3);
		enemy.IncreaseHp(500);
		Assert.Equal(1, enemy.Get<Bar>("hpBar").value);
		enemy.ReduceHp(100);
		Assert.True(enemy.IsDead());
		Assert.Equal(enemy, dead);
	}

	[Fact]
	public void DefenderShieldBreaksOnceAtHalfAndTheEnemyRuns()
	{
		Play.Boot();
		Enemy enemy = Enemy(global::Enemy.Id.Defender);
		Assert.True(enemy.IsEffectImmune());
		// 124 damage keeps the shield; the 125th point breaks it, switching to Transform and
		// ending effect immunity.
		enemy.ReduceHp(124);
		Assert.Equal(global::Enemy.State.Move, enemy.state);
		enemy.ReduceHp(1);
		Assert.Equal(global::Enemy.State.Transform, enemy.state);
		Assert.False(enemy.IsEffectImmune());
		float walk = enemy.Get<Vector3>("movement").x;
		// Finishing the transform turns to Run at 1.5 times the walking step; a later hit and a
		// second transformComplete leave state and speed unchanged, so the shield breaks only
		// once.
		enemy.Lwf().DispatchEvent("transformComplete");
		Assert.Equal(global::Enemy.State.Run, enemy.state);
		Assert.Equal(walk * 1.5f, enemy.Get<Vector3>("movement").x, 5);
		enemy.ReduceHp(10);
		enemy.Lwf().DispatchEvent("transformComplete");
		Assert.Equal(global::Enemy.State.Run, enemy.state);
		Assert.Equal(walk * 1.5f, enemy.Get<Vector3>("movement").x, 5);
	}

	[Fact]
	public void EnemyCastsOnGrowingTimersAndSkipsWhileStunned()
	{
		Play.Boot();
		Enemy enemy = Enemy(global::Enemy.Id.Summoner);
		int casts = 0;
		enemy.onCast += e => casts++;
		// After 16 s the first cast is under way; castComplete counts one cast and returns to
		// Move, and a second castComplete with no cast running adds nothing.
		Host.Step(16);
		Assert.Equal(global::Enemy.State.Cast, enemy.state);
		enemy.Lwf().DispatchEvent("castComplete");
		Assert.Equal((1, global::Enemy.State.Move), (casts, enemy.state));
		enemy.Lwf().DispatchEvent("castComplete");
		Assert.Equal(1, casts);

		// A 40 s stun halts the animation and keeps Move from moving the enemy.
		enemy.Stun(40);
		Assert.False(enemy.Lwf().IsPlaying("_root.mc"));
		Vector2 before = enemy.position;
		enemy.Move();
		Assert.Equal(before, enemy.position);
		// At 38 s the state reads Move again with escalatingTime at least 6, yet the stun ends and
		// the animation resumes only 2 s later, at 40 s.
		Host.Step(38);
		Assert.Equal(global::Enemy.State.Move, enemy.state);
		Assert.True(enemy.Get<float>("escalatingTime") >= 6);
		Host.Step(2);
		Assert.False(enemy.IsStunned());
		Assert.True(enemy.Lwf().IsPlaying("_root.mc"));
	}

	[Fact]
	public void EnemyHasteLastsItsTimeAndStopTintsUntilItEnds()
	{
		Play.Boot();
		Enemy enemy = Enemy(global::Enemy.Id.ZombieBoy);
		float walk = enemy.Get<Vector3>("movement").x;
		// Two identical hastes do not stack: at 3 s the step is exactly twice the walk, and at 6
		// s, past the 5 s duration, it is back in the normal band of 0.012 ± 20%.
		enemy.SpeedUp(2, 5);
		enemy.SpeedUp(2, 5);
		Host.Step(3);
		Assert.Equal(walk * 2, enemy.Get<Vector3>("movement").x, 5);
		Host.Step(3);
		Assert.InRange(enemy.Get<Vector3>("movement").x, 0.012f * 0.8f, 0.012f * 1.2f);

		// Stop tints the enemy by setting the green multiplier to 0.4; after 1.02 s the tint is
		// back to 1 and the animation plays again.
		enemy.Stop(1);
		Assert.Equal(0.4f, enemy.Lwf().colorTransform.multiGreen);
		Assert.True(enemy.IsStopped());
		Host.Step(1.02f);
		Assert.Equal(1, enemy.Lwf().colorTransform.multiGreen);
		Assert.True(enemy.Lwf().IsPlaying("_root.mc"));
	}

	[Fact]
	public void ArtistHidesGigaFlyerCurvesAndGhoulTransforms()
	{
		Play.Boot();
		Enemy artist = Enemy(global::Enemy.Id.Artist);
		// The artist starts untargetable at half alpha; after 5.02 s it is targetable at full
		// alpha.
		Assert.False(artist.targetable);
		Assert.Equal(0.5f, artist.Lwf().GetAlpha("_root.mc"));
		Host.Step(5.02f);
		Assert.True(artist.targetable);
		Assert.Equal(1, artist.Lwf().GetAlpha("_root.mc"));

		Enemy flyer = Enemy(global::Enemy.Id.GigaFlyer);
		flyer.transform.position = new Vector3(5, 3);
		// Twenty moves from y = 3 must change y, so the giga flyer does not keep a level path.
		for (int i = 0; i < 20; i++) flyer.Move();
		Assert.NotEqual(3, flyer.position.y);

		Enemy ghoul = Enemy(global::Enemy.Id.Ghoul);
		// A ghoul turns to Run on transformComplete without having been hit first.
		ghoul.Lwf().DispatchEvent("transformComplete");
		Assert.Equal(global::Enemy.State.Run, ghoul.state);
	}

	[Fact]
	public void EnemyStatusKeepsIntroducedFlagsAndNamesSpeedBands()
	{
		Play.Boot();
		Assert.False(EnemyStatus.IsIntroduced(global::Enemy.Id.Giant));
		EnemyStatus.Introduce(global::Enemy.Id.Giant);
		Assert.True(EnemyStatus.IsIntroduced(global::Enemy.Id.Giant));
		// The five ids are listed from the slowest band to the fastest.
		Assert.Equal(new[] { "Very Slow", "Slow", "Medium", "Fast", "Very Fast" },
			new[] { global::Enemy.Id.Giant, global::Enemy.Id.Summoner, global::Enemy.Id.MegaBoy, global::Enemy.Id.Flyer, global::Enemy.Id.Wolf }.Select(EnemyStatus.GetSpeedCategory));
		// Split('\n', 2)[1] drops the first line, so only the text after it is checked.
		Assert.Equal("- Runs when the shield breaks.\n", EnemyStatus.GetInfo(global::Enemy.Id.Defender).Split('\n', 2)[1]);
	}

	[Fact]
	public void BossSummonsFirstThenCastsEachChargedActionAndStopsWhenDead()
	{
		Play.Boot();
		Boss boss = Boss();
		var actions = new List<Boss.Action>();
		boss.onCast += b => actions.Add(b.action);
		// The first cast plays the cast2 label and is recorded as Summon.
		boss.Cast();
		Assert.Equal("cast2", boss.Lwf().GetLabel("_root.mc"));
		// Each pass finishes the running cast, expects Idle, then waits 4.8 s for the next one;
		// after the summon the next four recorded actions must all differ.
		for (int i = 0; i < 5; i++)
		{
			boss.Lwf().DispatchEvent("castComplete");
			Assert.Equal(global::Boss.State.Idle, boss.state);
			Host.Step(4.8f);
		}
		Assert.Equal(global::Boss.Action.Summon, actions[0]);
		Assert.Equal(4, actions.Skip(1).Take(4).Distinct().Count());

		boss.Lwf().DispatchEvent("castComplete");
		boss.ReduceHp(20000);
		Assert.Equal(global::Boss.State.Dead, boss.state);
		Assert.False(boss.targetable);
		Host.Step(6);
		Assert.Equal(global::Boss.State.Dead, boss.state);
		boss.Lwf().DispatchEvent("deadComplete");
		Assert.True(boss.Equals(null));
	}

	[Fact]
	public void BossBandsChangeAtTheirEdgesAndHealIsCapped()
	{
		Play.Boot();
		Boss boss = Boss();
		int reported = 0;
		boss.onHpChanged += hp => reported = hp;
		// From full hp, 10000 as the heal cap below shows, 2499 damage leaves 7501, still the
		// first band (3 summons, range 1, heal 500, haste 3 s); one more point reaches 7500 and
		// every figure moves up, so 7500 belongs to the second band, and 5000 and 2500 bring 5 and
		// 6 summons.
		boss.ReduceHp(2499);
		Assert.Equal((3, 1f, 500f, 3f), (boss.GetSummonCount(), boss.GetTombRange(), boss.GetHealAmount(), boss.GetSpeedUpDuration()));
		boss.ReduceHp(1);
		Assert.Equal((4, 2f, 750f, 4f), (boss.GetSummonCount(), boss.GetTombRange(), boss.GetHealAmount(), boss.GetSpeedUpDuration()));
		boss.ReduceHp(2500);
		Assert.Equal(5, boss.GetSummonCount());
		boss.ReduceHp(2500);
		Assert.Equal(6, boss.GetSummonCount());
		boss.IncreaseHp(99999);
		Assert.Equal(10000, reported);

		// While stopped the boss ignores Cast and stays Idle; 6 s later it casts again.
		boss.Stop(1);
		boss.Cast();
		Assert.Equal(global::Boss.State.Idle, boss.state);
		Host.Step(6);
		Assert.Equal("cast2", boss.Lwf().GetLabel("_root.mc"));
	}

	[Fact]
	public void RefugeeTakesUpgradesLosesOneHpAHitAndDies()
	{
		Play.Boot();
		UpgradeTree.LevelUp(UpgradeTree.Branch.Refugee);
		UpgradeTree.LevelUp(UpgradeTree.Branch.Refugee);
		Refugee refugee = Play.Unit<Refugee>(5);
		refugee.Initialize(global::Refugee.Id.Super);
		// Two Refugee upgrades give a maximum of 4 hp and a step of 0.012 ± 20%, between 0.0096
		// and 0.0144.
		Assert.Equal(4, refugee.maxHp);
		Assert.InRange(refugee.Get<Vector3>("movement").x, 0.010f * 1.2f * 0.8f, 0.010f * 1.2f * 1.2f);
		Assert.Equal(1, refugee.lifeReward);
		Assert.InRange(refugee.goldPercentageReward, 2.5f, 7.5f);
		Assert.Equal("LWFAssets/refugee 2.swf/refugee 2", refugee.Lwf().path);

		Refugee dead = null;
		refugee.onDead += r => dead = r;
		// Any hit removes exactly one hp, so even 500 damage leaves 3 / 4 = 0.75 of the bar, and
		// three hits of 1 kill it.
		refugee.ReduceHp(500);
		Assert.Equal(0.75f, refugee.Get<Bar>("hpBar").value);
		refugee.Stun(1);
		refugee.Stop(2);
		Vector2 before = refugee.position;
		// Stun 1 s and stop 2 s both freeze the refugee: moves at 0 s and at 1.02 s leave it in
		// place, and only after 2.02 s does a hasted move carry it left.
		refugee.Move();
		Host.Step(1.02f);
		refugee.Move();
		Assert.Equal(before, refugee.position);
		Host.Step(1);
		refugee.SpeedUp(2);
		refugee.Move();
		Assert.True(refugee.position.x < before.x);
		Assert.True(refugee.Lwf().IsPlaying("_root.mc"));
		refugee.ReduceHp(1);
		refugee.ReduceHp(1);
		refugee.ReduceHp(1);
		Assert.Equal(refugee, dead);

		RefugeeStatus.Introduce(global::Refugee.Id.Normal);
		Assert.True(RefugeeStatus.IsIntroduced(global::Refugee.Id.Normal));
	}

	[Fact]
	public void TombShowsHpThenItsDestroyAnimationThenGoes()
	{
		Play.Boot();
		Tomb tomb = Play.Unit<Tomb>(3);
		tomb.Initialize(300, new Vector2(1, 1));
		Tomb destroyed = null;
		tomb.onDestroy += t => destroyed = t;
		// 150 of 300 hp halves the bar; the second 150 raises onDestroy, plays destroy, makes the
		// tomb untargetable and hides the bar, and destroyComplete destroys the object.
		tomb.ReduceHp(150);
		Assert.Equal(0.5f, tomb.Get<Bar>("hpBar").value);
		tomb.ReduceHp(150);
		Assert.Equal((tomb, "destroy", false), (destroyed, tomb.Lwf().GetLabel("_root.mc"), tomb.targetable));
		Assert.False(tomb.Get<Bar>("hpBar").gameObject.activeSelf);
		tomb.Lwf().DispatchEvent("destroyComplete");
		Assert.True(tomb.Equals(null));
	}

	[Fact]
	public void BulletsHitByHitAreaAndRocketsHomeOnTheirTarget()
	{
		Play.Boot();
		Enemy enemy = Enemy(global::Enemy.Id.ZombieBoy, 2);
		Enemy hidden = Enemy(global::Enemy.Id.Artist, 2);
		Bullet bullet = Play.Object("Bullet").Add<Bullet>();
		// A bullet at angle π/2 and speed 0.5 is placed at (2, −0.3): it misses the enemy at x = 2
		// before moving and hits after one move, while the untargetable artist beside it is never
		// hit.
		bullet.Initialize(null, Mathf.PI / 2, 0.5f);
		bullet.transform.position = new Vector3(2, -0.3f);
		Assert.False(bullet.Hit(enemy));
		bullet.Move();
		Assert.True(bullet.Hit(enemy));
		Assert.False(bullet.Hit(hidden));
		bullet.ActivatePiercing();
		bullet.Pierce(enemy);
		Assert.True(bullet.IsPierced(enemy) && !bullet.IsPierced(hidden));
		// Sixteen more moves take the bullet out of bounds.
		for (int i = 0; i < 16; i++) bullet.Move();
		Assert.True(bullet.IsOut());

		GameObject smoke = Host.Prefab(new GameObject("Smoke"));
		Rocket rocket = Play.Object("Rocket").Add<Rocket>("smokePrefab", smoke);
		rocket.transform.position = new Vector3(-8, -2);
		rocket.Initialize(null, enemy, Mathf.PI / 2, 0.1f);
		int steps = 0;
		while (!rocket.HitTarget() && steps++ < 500) Host.Step(0.02f);
		Assert.InRange(rocket.transform.position.y, 0.6f, 1f);
		Assert.True(Play.Count("Smoke(Clone)") > 10);
	}

	[Fact]
	public void MissileRocketFallsWithSmokeThenTheStrikeTriggers()
	{
		Play.Boot();
		GameObject prefab = Host.Prefab(new GameObject("Missile"));
		prefab.Add<Missile>("rocketPrefab", Host.Prefab(new GameObject("Rocket")), "smokePrefab", Host.Prefab(new GameObject("Smoke")));
		Play.Object("LWF", prefab).Add<LWFLoader>();
		Missile missile = Object.Instantiate(prefab).GetComponent<Missile>();
		// Initializing at (1, −2) with 1.5 starts the rocket at y = 6.5; after 2 s the rocket is
		// gone and exactly 15 smoke clones exist.
		missile.Initialize(new Vector2(1, -2), 1.5f);
		Assert.Equal(6.5f, GameObject.Find("Rocket(Clone)").transform.position.y);
		Host.Step(2);
		Assert.Null(GameObject.Find("Rocket(Clone)"));
		Assert.Equal(15, Play.Count("Smoke(Clone)"));
		LWFObject lwf = missile.transform.FindChild("LWF").GetComponent<LWFObject>();
		Assert.Equal("Effect", lwf.sortingLayerName);
		Missile triggered = null;
		missile.onTrigger += m => triggered = m;
		// The trigger event on the effect-layer animation raises onTrigger with this missile.
		lwf.DispatchEvent("trigger");
		Assert.Equal(missile, triggered);
	}

	/// <summary>
	/// Builds an ability button with Text, Cooldown and Locked children, kept inactive while Add
	/// attaches its values, then steps once so its first fixed step has run.
	/// </summary>
	private static Ability Ability(Ability.Id id)
	{
		GameObject gameObject = Play.Object(id.ToString());
		gameObject.SetActive(false);
		Play.Object("Text", gameObject);
		Ability ability = gameObject.Add<Ability>("id", id, "cooldownDisplay", Play.Object("Cooldown", gameObject).Add<Image>(),
			"lockedDisplay", Play.Object("Locked", gameObject));
		gameObject.SetActive(true);
		Host.Step(0.02f);
		return ability;
	}

	[Fact]
	public void AbilityIsLockedUntilItsStageThenActivatesAndCoolsDown()
	{
		Play.Boot();
		Ability locked = Ability(global::Ability.Id.Bomb);
		Assert.False(locked.IsUnlocked() || locked.GetComponent<Button>().interactable);
		Assert.True(locked.transform.FindChild("Locked").gameObject.activeSelf);

		// Selecting stage 1, clearing stage 0 and two Ability1 levels unlock the bomb, which was
		// locked with a non-interactable button and its Locked child shown.
		Stage.Select(1);
		Stage.Clear(0);
		UpgradeTree.LevelUp(UpgradeTree.Branch.Ability1);
		UpgradeTree.LevelUp(UpgradeTree.Branch.Ability1);
		Ability bomb = Ability(global::Ability.Id.Bomb);
		var activated = new List<Ability.Id>();
		bomb.onActivate += activated.Add;
		// A click raises onActivate once with Bomb, disables the button and shows the Text child.
		bomb.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(new[] { global::Ability.Id.Bomb }, activated);
		Assert.False(bomb.GetComponent<Button>().interactable);
		Assert.True(bomb.transform.FindChild("Text").gameObject.activeSelf);
		bomb.StartCooldown();
		Image fill = bomb.Get<Image>("cooldownDisplay");
		// Half filled at 7.5 s means a 15 s cooldown; at 15 s the button is usable again and the
		// fill is hidden.
		Host.Step(7.5f);
		Assert.Equal(0.5f, fill.fillAmount, 2);
		Host.Step(7.5f);
		Assert.True(bomb.GetComponent<Button>().interactable);
		Assert.False(fill.gameObject.activeSelf);

		bomb.GetComponent<Button>().onClick.Invoke();
		bomb.StartCooldown();
		Host.Step(10f);
		// RefreshCooldown ends a cooldown 10 s in; the next cooldown then runs its full length,
		// still locked at 5.5 s and ready by 15.5 s.
		bomb.RefreshCooldown();
		Assert.True(bomb.GetComponent<Button>().interactable);
		bomb.GetComponent<Button>().onClick.Invoke();
		bomb.StartCooldown();
		Host.Step(5.5f);
		Assert.False(bomb.GetComponent<Button>().interactable);
		Host.Step(10f);
		Assert.True(bomb.GetComponent<Button>().interactable);
	}

	[Fact]
	public void AbilityFiguresGrowWithTheirUpgrades()
	{
		Play.Boot();
		// Base figures: radius (1.6, 0.8), no stun, 2 s stop, 0 death chance, 3 missiles, and bomb
		// damage 75 ± 20%.
		Assert.Equal((new Vector2(1.6f, 0.8f), 0f, 2f, 0, 3), (global::Ability.GetBombRadius(), global::Ability.GetBombStunDuration(),
			global::Ability.GetStopDuration(), global::Ability.GetStopDeathChance(), global::Ability.GetMissileCount()));
		Assert.InRange(global::Ability.GetBombDamage(), 60, 90);
		for (int i = 0; i < 4; i++)
		{
			UpgradeTree.LevelUp(UpgradeTree.Branch.Ability1);
			UpgradeTree.LevelUp(UpgradeTree.Branch.Ability2);
			UpgradeTree.LevelUp(UpgradeTree.Branch.Ability3);
		}
		// Four levels in each branch move the radius x to 2.4, stun to 2 s, stop to 4 s, death
		// chance to 10 and missiles to 5; bomb damage becomes 112.5 ± 20% (1.5 times the base),
		// missile damage 600 ± 20%, and missile radius x 1.9 × 1.3 = 2.47.
		Assert.Equal((2.4f, 2f, 4f, 10, 5), (global::Ability.GetBombRadius().x, global::Ability.GetBombStunDuration(),
			global::Ability.GetStopDuration(), global::Ability.GetStopDeathChance(), global::Ability.GetMissileCount()));
		Assert.InRange(global::Ability.GetBombDamage(), 90, 135);
		Assert.InRange(global::Ability.GetMissileDamage(), 480, 720);
		Assert.Equal(1.9f * 1.3f, global::Ability.GetMissileRadius().x, 4);
	}
}
