/*
 * Plays the level through host commands and checks what a player would see or what gets saved:
 * texts under GUICanvas, the controls and views listed in the host's State string, the sounds
 * played, the camera and the saved game. Each test starts with Scene's Start, so it gets a fresh
 * saved game and host. Most tests wait three seconds first, because the controls stay empty until
 * the hunter has stepped in. Tests that change static engine state set it back: the ad theory does
 * so in finally, and the platform theory does so after its first check.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// One test a job of ../shared/DESIGN.md, through the level as the host plays it.
public class JobTests : Scene
{
	[Fact]
	public void LevelStartAppliesTheSavedGameAndReadiesTheHunterAfterHisStepIn()
	{
		// The callback writes the saved game after the host is built but before the level's first
		// run, so the level starts with sound off, five stars, music at 0.4 and the UMP45 in hand.
		Start(2, () => {
			EncryptedPlayerPrefs.SetInt(Constants.DATAKEY_SOUND_OFF, 1);
			EncryptedPlayerPrefs.SetInt(Constants.DATAKEY_CURRENT_STAR, 5);
			EncryptedPlayerPrefs.SetFloat(Constants.DATAKEY_BGSOUND_VOLUME, 0.4f);
			EncryptedPlayerPrefs.SetInt(Constants.DATAKEY_LAST_GUN_ID, (int)Constants.Gun.UMP45);
		});
		Assert.True(AudioListener.pause);
		Assert.Equal(Hunter.transform.position, Find("MainCamera").position);
		Assert.Equal("5", Text("GUICanvas/StarView/Text"));
		// "2" is Start's default grenade count, and "25/25" is the UMP45's full magazine, not the
		// 30 of the gun the other tests hold.
		Assert.Equal("2", Text("GUICanvas/GrenadeBtn/Text"));
		Assert.Equal("25/25", Text(Ammo));
		Assert.Equal(0.4f, host.game.audioSources[1].volume);
		// No controls show until the hunter has stepped in; three more seconds make him ready and
		// bring up the crouched set.
		Assert.Contains("controls:  |", host.State());
		Host.Run(3);
		Assert.True(Hunter.ready);
		Assert.Contains("controls: AniUp AniLeft SwitchGun |", host.State());
	}

	[Fact]
	public void ShootingHitsWhatTheAimMeetsAtTheGunsRateOfFire()
	{
		Start();
		// One second of fire takes ten rounds, leaving 20 of 30, and the straight aim's hit on
		// enemy 0 is a headshot that downs it.
		Do("wait 3", "up", "wait 1", "fire 1");
		Assert.Equal("20/30", Text(Ammo));
		Assert.Equal(1, Enemy(0).status);
		Assert.Equal(1, Constants.SCENE_CURRENT_HEADSHOTS);
	}

	[Fact]
	public void ReloadButtonReloadsStandingAfterTheAnimationAndCrouchedAtOnceSilently()
	{
		Start();
		// Two and a half seconds of fire leave 5 of 30; a standing reload is not done after one
		// second but is after 1.6.
		Do("wait 3", "aim 0 15", "up", "wait 1", "fire 2.5", "reload", "wait 1");
		Assert.Equal("5/30", Text(Ammo));
		Do("wait 0.6");
		Assert.Equal("30/30", Text(Ammo));
		Assert.False(Shown("GUICanvas/AmmoView/ReloadButton"));
		// Crouched, the reload fills the magazine at once and its last sound is silentReload.
		Do("fire 2.5", "down", "reload");
		Assert.Equal("30/30", Text(Ammo));
		Assert.EndsWith("silentReload", Played());
	}

	[Fact]
	public void ZoomTakesTheFieldOfViewFromTheGun()
	{
		Start();
		Do("wait 3", "up", "wait 1", "zoomin");
		Assert.Equal(40f, Find("MainCamera").GetComponent<Camera>().fieldOfView);
		Do("zoomout");
		Assert.Equal(60f, Find("MainCamera").GetComponent<Camera>().fieldOfView);
	}

	[Fact]
	public void GunListMarksTheGunInHandAndPickingOneLoadsIt()
	{
		Start();
		Do("wait 3", "guns");
		// The star marks the AK74U, the gun in hand; entry 4 loads a 25-round gun, matching the
		// UMP45 of the first test.
		Assert.Contains("GunView(AK47 AK74U* M4A1 UMP45)", host.State());
		Do("gun 4");
		Assert.Equal("25/25", Text(Ammo));
		Assert.Equal(4, Constants.CURRENT_GUN_ID);
		// Single also checks that the right-hand prop holds exactly one gun after the switch.
		Assert.Equal(25, GameObject.FindWithTag("RightHandProp").transform.Cast<Transform>().Single().GetComponent<GunController>().maxAmmo);
	}

	[Fact]
	public void GrenadeUsesOneSavedAndHurtsEachEnemyInReachOnce()
	{
		Start();
		// At 30 damage enemy 0 ends at 70, one hurt, while enemy 1 keeps 100; one of the two saved
		// grenades is used.
		Hunter.grenadeDamage = 30;
		Do("wait 3", "up", "wait 1", "grenade", "wait 1");
		Assert.Equal(1, Saved(Constants.DATAKEY_ITEMS_GRENADE));
		Assert.Equal("1", Text("GUICanvas/GrenadeBtn/Text"));
		Assert.Equal(70, Enemy(0).health);
		Assert.Equal(100, Enemy(1).health);
	}

	[Fact]
	public void MovesLockTheControlsUntilFireReadyShowsThoseOfTheNewPlaceAndStance()
	{
		Start();
		// No control shows during the move; after 2.1 seconds the hunter stands at P2_L and the
		// side arrow points back right.
		Do("wait 3", "left");
		Assert.Contains("controls:  |", host.State());
		Do("wait 2.1");
		Assert.Equal(GameObject.FindWithTag("P2_L").transform.position, Hunter.transform.position);
		Assert.Contains("controls: AniUp AniRight SwitchGun |", host.State());
		// Standing up swaps AniUp and SwitchGun for Fire, AniDown and ZoomIn, and crouching swaps
		// them back.
		Do("up", "wait 1");
		Assert.Contains("controls: Fire AniDown AniRight ZoomIn |", host.State());
		Do("down", "wait 1");
		Assert.Contains("controls: AniUp AniRight SwitchGun |", host.State());
	}

	[Fact]
	public void EnemiesWalkSeeTheHunterChaseAndDownHimThenBite()
	{
		Start();
		Vector3 start = Enemy(2).transform.position;
		Do("wait 4");
		Assert.True(Enemy(0).GetComponent<NavMeshAgent>().enabled);
		Assert.NotEqual(start, Enemy(2).transform.position);
		Do("wait 14");
		Assert.Equal(1, Hunter.status);
		Assert.Contains(host.game.enemies.SelectMany(e => e.GetComponent<AudioSource>().played), c => c.name == "eat");
	}

	[Fact]
	public void BodyShotsShrinkTheHealthBarUntilTheEnemyDiesAndGoes()
	{
		Start();
		// Aiming 3 lower moves the hit from head to body: 0.2 seconds of fire take 60 health, and
		// the Blood bar scales to 40/100 = 0.4.
		Do("wait 3", "up", "wait 1", "aim 0 -3", "fire 0.2");
		Assert.Equal(40, Enemy(0).health);
		Assert.Equal(0.4f, Enemy(0).transform.FindChild("Health").FindChild("Blood").localScale.x, 3);
		// The second burst kills: Death is triggered, the eye stops invoking, and five seconds
		// later the enemy object is gone.
		Do("fire 0.2");
		Assert.Equal(1, Enemy(0).status);
		Assert.Equal("Death", Enemy(0).GetComponent<Animator>().triggers.Last());
		Assert.False(Enemy(0).transform.FindChild("Look").GetComponent<EyeController>().IsInvoking());
		Do("wait 5");
		Assert.False(host.game.enemies[0]);
	}

	[Fact]
	public void WinningRunSavesThreeStarsAndRevealsThem()
	{
		Start();
		Play("win.txt");
		Assert.Equal(3, Saved(Constants.DATAKEY_CURRENT_STAR));
		Assert.Equal(1, Saved(Constants.DATAKEY_GAME_WIN));
		Assert.Contains("stars 3, losses 0 | views: Win(victory yellow, headshots yellow 2/2, time yellow 00:07/00:40)", host.State());
	}

	[Fact]
	public void LosingRunShowsTheLoseViewAndCountsTheLoss()
	{
		Start();
		// Setting the win flag first shows that a loss clears it back to 0.
		EncryptedPlayerPrefs.SetInt(Constants.DATAKEY_GAME_WIN, 1);
		Play("lose.txt");
		Assert.True(Shown("Lose"));
		Assert.Equal(1, Saved(Constants.DATAKEY_LOSE_TIMES));
		Assert.Equal(0, Saved(Constants.DATAKEY_GAME_WIN));
		Assert.Contains("gameover", Played());
	}

	[Fact]
	public void PauseStopsTimeResumeRunsItAndQuitCountsALossAndGoesHome()
	{
		Start();
		// While paused, the clock holds at 3.02 through the waited second; after the resume, one
		// more second reaches 4.02.
		Do("wait 3", "pause", "wait 1");
		Assert.Equal(3.02f, Time.time, 3);
		Assert.True(AudioListener.pause);
		Do("resume", "wait 1");
		Assert.Equal(4.02f, Time.time, 3);
		Assert.False(AudioListener.pause);
		Do("pause", "quit");
		Assert.Equal(1, Saved(Constants.DATAKEY_LOSE_TIMES));
		Assert.Equal("Loading", Application.loadedLevel);
		Assert.Equal("Home", Constants.CURRENT_SCENE);
	}

	[Fact]
	public void SettingsSaveAndApplySoundAndMusic()
	{
		Start();
		Do("wait 3", "pause", "settings", "sound", "music 0.5", "close");
		Assert.Equal(1, Saved(Constants.DATAKEY_SOUND_OFF));
		Assert.True(AudioListener.pause);
		Assert.Equal(0.5f, EncryptedPlayerPrefs.GetFloat(Constants.DATAKEY_BGSOUND_VOLUME));
		Assert.Equal(0.5f, host.game.audioSources[1].volume);
		Assert.False(Shown("Setting"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void EyeViewShowsTheRightAndBottomMarkersAtTheLimitsAndHidesInside()
	{
		Start();
		// The turns add up: 50 right passes the side limit, 30 down adds the bottom, and -10, 10
		// brings both back inside, hiding the view.
		Do("aim 50 0");
		Assert.Contains("EyeView(Eye EyeRight)", host.State());
		Do("aim 0 -30");
		Assert.Contains("EyeView(Eye EyeRight EyeBottom)", host.State());
		Do("aim -10 10");
		Assert.DoesNotContain("EyeView", host.State());
	}

	[Fact]
	public void BackKeyQuitsTheApp()
	{
		Start();
		Do("back");
		Assert.True(Application.hasQuit);
	}

	[Theory]
	[InlineData(true, ShowResult.Finished, "ad Completed")]
	[InlineData(true, ShowResult.Skipped, "ad Skipped")]
	[InlineData(true, ShowResult.Failed, "ad Failed")]
	[InlineData(false, ShowResult.Finished, "ad Failed")]
	public void RewardedVideoReportsItsResult(bool ready, ShowResult result, string said)
	{
		Start();
		// When the ad is not ready, the reply is Failed whatever the show would give; finally
		// restores the static defaults for later tests.
		Advertisement.ready = ready;
		Advertisement.result = result;
		try {
			Assert.Equal(said, Do("ad"));
		} finally {
			Advertisement.ready = true;
			Advertisement.result = ShowResult.Finished;
		}
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID")]
	[InlineData(RuntimePlatform.IPhonePlayer, "https://itunes.apple.com/us/app/zomworld-3d/idYOUR_APPLE_APP_ID?ls=1&mt=8")]
	[InlineData(RuntimePlatform.WindowsEditor, "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID")]
	public void ConstantsGiveTheStoreLinkPerPlatformAndTheFixedKeysAndMask(RuntimePlatform platform, string url)
	{
		// The Windows editor gets the Android link, and the grenade key carries today's date as
		// dd-MM-yyyy.
		Application.platform = platform;
		Assert.Equal(url, Constants.GetAppStoreURL());
		Application.platform = RuntimePlatform.Android;
		Assert.Equal("http://www.pellenex.example", Constants.GetAppPage());
		Assert.Equal("DATAKEY_ITEMS_GRENADE_BY_DAY_" + System.DateTime.Now.ToString("dd-MM-yyyy"), Constants.DATAKEY_ITEMS_GRENADE_BY_DAY);
		Assert.Equal(11777, Constants.BulletCollisionLayerMask);
	}
}
