/*
 * Checks the rules behind the jobs by driving the level directly. It sends hits and enemy-death
 * messages, calls the shoot handlers in a loop, edits a gun prefab or saved values before the
 * first frame, and moves an enemy or its parts by hand. Each case pins down a threshold or an
 * ignored input with the numbers that show it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : Scene
{
	[Fact]
	public void StarsAddOnlyTheImprovementAndMissionKeysRecordTheClear()
	{
		// The saved best for mission 11 is one star and this clear earns three, so only the two
		// gained are added: the area goes from 4 to 6 and the total from 9 to 11.
		Start(2, () => {
			EncryptedPlayerPrefs.SetInt("MissionStar11", 1);
			EncryptedPlayerPrefs.SetInt("AreaStar1", 4);
			EncryptedPlayerPrefs.SetInt(Constants.DATAKEY_CURRENT_STAR, 9);
		});
		Host.Run(3);
		Hit(0, "Head");
		Hit(1, "Head");
		Hit(2, "Body");
		Assert.Equal(3, Saved("MissionStar11"));
		Assert.Equal(6, Saved("AreaStar1"));
		Assert.Equal(11, Saved(Constants.DATAKEY_CURRENT_STAR));
		Assert.Equal(1, Saved("DATAKEY_MISSION_11"));
		Assert.Equal(1, Saved(Constants.DATAKEY_LAST_AREA_ID));
		Assert.Equal(11, Saved(Constants.DATAKEY_LAST_MISSION));
		Assert.Equal(11, Saved("DATAKEY_LAST_AREA_MISSION_1"));
	}

	[Fact]
	public void MissedObjectivesLeaveOneGreyStarTwiceAndAddNothingBelowTheBest()
	{
		Start(2, () => {
			EncryptedPlayerPrefs.SetInt("MissionStar11", 1);
			EncryptedPlayerPrefs.SetInt(Constants.DATAKEY_CURRENT_STAR, 1);
		});
		// A time objective of 0 and one headshot of two earn only the victory star, no more than
		// the saved 1, so the total stays at 1.
		host.game.timeObjective = 0;
		Host.Run(3);
		Hit(0, "Head");
		Hit(1, "Body");
		Hit(2, "Body");
		Host.Run(3);
		Assert.Equal(1, Saved(Constants.DATAKEY_CURRENT_STAR));
		Assert.Contains("Win(victory yellow, headshots grey 1/2, time grey 00:01/00:00)", host.State());
	}

	[Fact]
	public void UnknownOrRepeatedEnemyDeathsAreIgnoredAndTheLastClearsTheSpot()
	{
		Start();
		Host.Run(3);
		// An id that matches no enemy and a second death of enemy 0 both leave the win hidden;
		// only the third enemy's death shows it.
		host.game.SendMessage("OnEnemyDeath", 12345);
		Hit(0, "Head");
		Hit(1, "Head");
		host.game.SendMessage("OnEnemyDeath", host.game.enemies[0].GetInstanceID());
		Assert.False(Shown("Win"));
		Hit(2, "Head");
		Assert.True(Shown("Win"));
	}

	/// <summary>
	/// Traced through the rows, 30 − 24 leaves 6 rounds and shows the prompt, 30 − 23 leaves 7 and
	/// does not, and a 10-round gun with 1 left does not.
	/// </summary>
	[Theory]
	[InlineData(30, 23, false)]
	[InlineData(30, 24, true)]
	[InlineData(10, 9, false)]
	public void ReloadPromptShowsOnlyForGunsOverTenRoundsFiredAtSevenOrFewer(int maxAmmo, int shots, bool prompt)
	{
		// The prefab is changed in the saved callback, so the gun loaded on the first frame
		// carries the new size.
		Start(2, () => Prefab(Constants.Gun.AK74U).maxAmmo = maxAmmo);
		Do("wait 3", "aim 0 15", "up", "wait 1");
		for (int i = 0; i < shots; i++) {
			host.game.Shoot_OnDown();
			host.game.Shoot_OnUp();
		}
		Assert.Equal(maxAmmo - shots, Hunter.GetGunAmmo());
		Assert.Equal(prompt, Shown("GUICanvas/AmmoView/ReloadButton"));
	}

	[Fact]
	public void AnEmptyGunHeldOnReloadsOnceAndADownedHunterCannotFire()
	{
		Start(2, () => Prefab(Constants.Gun.AK74U).maxAmmo = 3);
		// One second of held fire empties the three rounds, and Reload is triggered only once.
		Do("wait 3", "aim 0 15", "up", "wait 1", "fire 1");
		Assert.Single(Hunter.GetComponent<Animator>().triggers, "Reload");
		Do("wait 1");
		Assert.Equal("3/3", Text(Ammo));
		// A downed hunter's shot leaves all three rounds.
		Hunter.Hit();
		host.game.Shoot_OnDown();
		Assert.Equal(3, Hunter.GetGunAmmo());
	}

	[Theory]
	[InlineData(121f, "Death")]
	[InlineData(120f, "Dying")]
	public void AHeadShotKillsAndCountsOnceWithTheFallByAngle(float angle, string fall)
	{
		Start();
		// The second hit on a dead enemy adds no headshot and no sound; an angle of 121 gives
		// Death and 120 gives Dying.
		Hit(0, "Head", 10, angle);
		Hit(0, "Head", 10, angle);
		Assert.Equal(1, Constants.SCENE_CURRENT_HEADSHOTS);
		Assert.Equal(fall, Enemy(0).GetComponent<Animator>().triggers.Last());
		Assert.Equal("headshot die", string.Join(" ", Enemy(0).GetComponent<AudioSource>().played.Select(c => c.name)));
	}

	[Fact]
	public void AnObstacleHidesTheHunterButTheZoneStartsTheRun()
	{
		Start();
		Do("wait 4");
		Assert.False(Enemy(2).GetComponent<NavMeshAgent>().enabled);
		Hunter.ready = false;
		// Enemy 2 is not chasing at four seconds, but it starts once moved to (8, 0, 5), even with
		// the hunter not ready.
		Enemy(2).transform.position = new Vector3(8, 0, 5);
		Do("wait 0.1");
		Assert.True(Enemy(2).GetComponent<NavMeshAgent>().enabled);
	}

	[Fact]
	public void NoSavedGrenadeThrowsNothing()
	{
		Start(0);
		Do("wait 3", "grenade");
		Assert.DoesNotContain("Throw", Hunter.GetComponent<Animator>().triggers);
		Assert.Contains("controls: AniUp AniLeft SwitchGun |", host.State());
	}

	[Fact]
	public void TheBlastHurtsOnlyWhatIsOnTheEnemyLayer()
	{
		Start();
		Do("wait 3", "up", "wait 1");
		// Moving every child of enemy 0 to the Default layer keeps the blast from hurting it.
		foreach (Transform part in host.game.enemies[0]) part.gameObject.layer = (int)Constants.ObjectLayers.Default;
		Do("grenade", "wait 1");
		Assert.Equal(100, Enemy(0).health);
	}

	[Fact]
	public void WithSoundOffTheListenerStaysPausedOnResume()
	{
		Start(2, () => EncryptedPlayerPrefs.SetInt(Constants.DATAKEY_SOUND_OFF, 1));
		Do("wait 3", "pause", "resume");
		Assert.True(AudioListener.pause);
	}

	[Fact]
	public void EyeViewShowsTheLeftAndTopMarkers()
	{
		Start();
		Do("aim -50 50");
		Assert.Contains("EyeView(Eye EyeLeft EyeTop)", host.State());
	}
}
