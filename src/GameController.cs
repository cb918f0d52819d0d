/*
 * Runs one shooting level. Start looks up the player, camera and UI children by name, hides every
 * control button and registers each enemy, so it must run before any button handler. Handlers
 * drive PlayerController and switch ETCButton visibility and activation, while the shared
 * _shooting, _reloading and _throwing flags decide which actions may start. After a move, a
 * delayed Invoke of FireReady brings the controls back. When the last registered enemy dies,
 * ClearSpot stops the play timer, saves progress and stars to EncryptedPlayerPrefs and reveals the
 * win panel in timed steps.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Index 0 plays one-shot effects and index 1 plays the looping background music, so the array
	/// needs at least two sources.
	/// </summary>
	public AudioSource[] audioSources;

	private AudioSource _audio;
	private AudioSource _music;
	
	[HideInInspector]
	public AudioClip backgroundSound;
	[HideInInspector]
    public AudioClip gameoverSound;
    [HideInInspector]
    public AudioClip winSound;
	[HideInInspector]
	public AudioClip objectiveSuccessSound;
	[HideInInspector]
	public AudioClip objectiveFailSound;
	[HideInInspector]
	public AudioClip clickSound;
	[HideInInspector]
	public AudioClip silentReloadSound;
	
	// Victory rules
	[HideInInspector]
	public int headShotObjective;
	[HideInInspector]
	public int timeObjective;
	
	// Timing
	private float _timePlay;
	/// <summary>
	/// Set by PlayerReady and cleared on win or game over; Update adds frame time to _timePlay only
	/// while it is true.
	/// </summary>
	private bool _timeCounter;

	/// <summary>
	/// Keys are "Enemy" plus the enemy's instance ID, and values are the spot number it belongs to;
	/// a spot is cleared once no key maps to it.
	/// </summary>
	private Hashtable mapEnemySpot; // Map save state of enemies current spot
	private Transform cam;
	private SimpleRpgCamera rpgCamera;
	/// <summary>
	/// Null entries are skipped when the map is built.
	/// </summary>
	public Transform[] enemies;
	private Transform player;
	private PlayerController playerScript;

	// Fire state
	private bool _shooting;
	private bool _reloading;
	private bool _throwing;
	/// <summary>
	/// Compared against Time.time; FireEnd resets it to 0 so a fresh press fires at once.
	/// </summary>
	private float _nextFireTime;  // Save next fired time from gun's ROF

	// Public view UI
	private GameObject targetPoint;
	private ETCButton btnFire;
	private ETCButton btnUp;
	private ETCButton btnDown;
	private ETCButton btnLeft;
	private ETCButton btnRight;
	private ETCButton btnZoomIn;
	private ETCButton btnZoomOut;
	private ETCButton btnSwitchGun;
	
	private GameObject viewSetting;
	private GameObject viewPause;
	private GameObject viewWin;
	private GameObject viewLose;
	private GameObject gunList;
	private GameObject starView;
	private GameObject ammoView;
	private GameObject eyeView;

	private Text _ammoText;
	private Text _grenadeText;

	private GameObject _ammoReloadButton;
	private GameObject _ammoImage;
	
	/// <summary>
	/// The eye view is hidden only when both are false, so either axis alone keeps it showing.
	/// </summary>
	private bool _clampX;
	private bool _clampY;
	
	// Use this for initialization
	void Start ()
	{
		// Reset variable
	    Constants.SCENE_CURRENT_HEADSHOTS = 0;
	    Constants.SCENE_CURRENT_TIME = 0;
		
		_audio = audioSources[0];
		_music = audioSources[1];
		
		// A stored 0 means sound is on; any other value pauses all audio through the listener.
		int sound = EncryptedPlayerPrefs.GetInt("DATAKEY_SOUND_OFF");
		if (sound == 0) {
			AudioListener.pause = false;	
		} else {
			AudioListener.pause = true;	
		}
		
		mapEnemySpot = new Hashtable();
	    // Listing the same enemy Transform twice would throw here, since Hashtable.Add rejects a
	    // duplicate key.
	    GenerateEnemyMap();

		// The player is the object named Hunter; Start stops with an exception if no such object
		// exists.
		player = GameObject.Find("Hunter").GetComponent<Transform>();
		playerScript = player.GetComponent<PlayerController>();

		cam = transform.FindChild("MainCamera");
		// Focus the main camera to center player
		cam.position = new Vector3(player.position.x, player.position.y, player.position.z);
		rpgCamera = cam.GetComponent<SimpleRpgCamera>();
		rpgCamera.target = player;

		Transform guiPanel = transform.FindChild("GUICanvas");
		targetPoint = guiPanel.FindChild("TargetPoint").gameObject;
		targetPoint.SetActive(false);

		// Every control button starts hidden; FireReady later shows the ones that fit the player's
		// posture.
		btnFire = guiPanel.FindChild("Fire").GetComponent<ETCButton>();
		btnFire.visible = false;
		btnUp = guiPanel.FindChild("AniUp").GetComponent<ETCButton>();
		btnUp.visible = false;
		btnDown = guiPanel.FindChild("AniDown").GetComponent<ETCButton>();
		btnDown.visible = false;
		btnLeft = guiPanel.FindChild("AniLeft").GetComponent<ETCButton>();
		btnLeft.visible = false;
		btnRight = guiPanel.FindChild("AniRight").GetComponent<ETCButton>();
		btnRight.visible = false;
		btnZoomIn = guiPanel.FindChild("ZoomIn").GetComponent<ETCButton>();
		btnZoomIn.visible = false;
		btnZoomOut = guiPanel.FindChild("ZoomOut").GetComponent<ETCButton>();
		btnZoomOut.visible = false;
		btnSwitchGun = guiPanel.FindChild("SwitchGun").GetComponent<ETCButton>();
		btnSwitchGun.visible = false;

		// Game over and win view
		viewLose = transform.FindChild("Lose").gameObject;
		viewLose.SetActive(false);

		viewWin = transform.FindChild("Win").gameObject;
		viewWin.SetActive(false);
		
		// Game pause view
		viewPause = transform.FindChild("Pause").gameObject;
		viewPause.SetActive(false);
		
		// Game setting view
		viewSetting = transform.FindChild("Setting").gameObject;
		viewSetting.SetActive(false);
		
		// Target Eye View
		eyeView = guiPanel.FindChild("EyeView").gameObject;
		eyeView.SetActive(false);
		gunList = guiPanel.FindChild("GunView").gameObject;
		gunList.SetActive(false);

		// Show star view
		starView = guiPanel.FindChild("StarView").gameObject;
		// The star total shown is the saved count, which the win steps refresh after ClearSpot
		// raises it.
		int starAmount = EncryptedPlayerPrefs.GetInt("DATAKEY_CURRENT_STAR");
		starView.transform.FindChild("Text").GetComponent<Text>().text = starAmount.ToString();
		starView.SetActive(true);
		
		ammoView = guiPanel.FindChild("AmmoView").gameObject;
		_ammoText = ammoView.transform.FindChild("Text").GetComponent<Text>(); 
		
		_ammoReloadButton = ammoView.transform.FindChild("ReloadButton").gameObject;
		_ammoReloadButton.SetActive(false);
		
		_ammoImage = ammoView.transform.FindChild("Image").gameObject;
		_ammoImage.SetActive(true);
		ammoView.SetActive(true);

		_grenadeText = guiPanel.FindChild("GrenadeBtn").FindChild("Text").GetComponent<Text>();
		UpdateGrenadeViewUI();

		// Init gun default
		ChangeGun(0);
		
		// Play background sound		
		float music = EncryptedPlayerPrefs.GetFloat("DATAKEY_BGSOUND_VOLUME", Constants.DEFAULT_MUSIC_VOLUME);
		_music.clip = backgroundSound;
		_music.Play();
        _music.volume = music;  //0 to 1, higher number is higher level
        _music.loop = true;
	}

	
	// Update is called once per frame
	void Update ()
	{
		if (_timeCounter) {
			_timePlay += Time.deltaTime;
		}
	    // Escape quits the application at any time, without counting a loss.
	    if (Input.GetKeyDown(KeyCode.Escape)) {
	        Application.Quit();
	    }
	}

	void LateUpdate()
	{
	}

	private void GenerateEnemyMap() 
	{
		// Every enemy goes into spot 1, so the level is won when the last non-null enemy in the
		// array dies.
		AddEnemyToMap(enemies, 1);
	}
	
	private void AddEnemyToMap(Transform[] enemies, int spot){
		foreach(Transform enemy in enemies) {
			if (enemy) {
				mapEnemySpot.Add("Enemy" + enemy.GetInstanceID(), spot);
			}
		}
	}
	
	// Action when enemy death
	private void OnEnemyDeath(int instanceID) {
	    // Example: enemies A and B are both in spot 1. A's death removes its key, but spot 1 is
	    // still mapped, so nothing happens. B's death leaves no key with value 1 and calls
	    // ClearSpot(1). An ID that is unknown or already removed is ignored, so the win cannot
	    // fire twice.
	    string key = "Enemy" + instanceID;
	    if (mapEnemySpot.ContainsKey(key)) {
	        int currentSpot = (int)mapEnemySpot[key];
	        mapEnemySpot.Remove(key);
	        if (!mapEnemySpot.ContainsValue(currentSpot)) {
				ClearSpot(currentSpot);
	        }
	    }
	}
	
	/// <summary>
	/// Records the win: stops the timer, shows the win panel, saves mission, area and star
	/// progress, then plays the win sound.
	/// </summary>
	private void ClearSpot(int spot) 
	{
		_timeCounter = false;
		// The recorded time is whole seconds rounded down, so 63.7 seconds counts as 63.
		Constants.SCENE_CURRENT_TIME = Mathf.FloorToInt(_timePlay);

		playerScript.ClearSpot();
		viewWin.SetActive(true);
		UpdateWinViewUI();
				
		ZoomOut();
		MoveReady();
		
		// Update last player's mission
		string levelKey = "DATAKEY_MISSION_" + Constants.CURRENT_AREA_ID.ToString() + Constants.CURRENT_SPOT_ID.ToString();
		EncryptedPlayerPrefs.SetInt(levelKey, 1);
		
		int lastArea = EncryptedPlayerPrefs.GetInt("DATAKEY_LAST_AREA_ID");
		if (Constants.CURRENT_AREA_ID > lastArea) {
			EncryptedPlayerPrefs.SetInt("DATAKEY_LAST_AREA_ID", Constants.CURRENT_AREA_ID);
			lastArea = Constants.CURRENT_AREA_ID;
		}

		int lastMission = EncryptedPlayerPrefs.GetInt("DATAKEY_LAST_MISSION");
		// The same concatenation is parsed as a number: area 2 spot 3 gives 23, which is compared
		// numerically with the stored best.
		int currentMission = int.Parse(Constants.CURRENT_AREA_ID.ToString() + Constants.CURRENT_SPOT_ID.ToString());
		if (currentMission > lastMission) {
			EncryptedPlayerPrefs.SetInt("DATAKEY_LAST_MISSION", currentMission);
		}

		string areaKey = "DATAKEY_LAST_AREA_MISSION_" + Constants.CURRENT_AREA_ID.ToString();
		int lastAreaMission = EncryptedPlayerPrefs.GetInt(areaKey);
		if (currentMission > lastAreaMission) {
			EncryptedPlayerPrefs.SetInt(areaKey, currentMission);	
		}

		// Update mission star and area start
		// Update last star victory accumulate
		string missionStarKey = "MissionStar" + Constants.CURRENT_AREA_ID.ToString() + Constants.CURRENT_SPOT_ID.ToString();
		string areaStarKey = "AreaStar" + Constants.CURRENT_AREA_ID.ToString();
		// One star for winning, one more if the headshot goal is met and one more if the time is
		// within the limit, giving 1 to 3. Example: 5 headshots against a goal of 4 and 95 seconds
		// against 90 gives 2.
		int totalStarMission = 1;
		if (Constants.SCENE_CURRENT_HEADSHOTS >= headShotObjective) {
			totalStarMission += 1;
		}
		if (Constants.SCENE_CURRENT_TIME <= timeObjective) {
			totalStarMission += 1;
		}
		int lastStar = EncryptedPlayerPrefs.GetInt("DATAKEY_CURRENT_STAR");
		int lastMissionStar = EncryptedPlayerPrefs.GetInt(missionStarKey);

		int lastAreaStar = EncryptedPlayerPrefs.GetInt(areaStarKey);
		// Only an improvement adds stars. With a stored best of 2 and 3 earned now, 1 star goes to
		// the mission, the area and the total; earning 2 or fewer adds nothing.
		if (lastMissionStar < totalStarMission) {
			int addedStar = (totalStarMission - lastMissionStar);
			EncryptedPlayerPrefs.SetInt(missionStarKey, (lastMissionStar + addedStar));
			EncryptedPlayerPrefs.SetInt(areaStarKey, lastAreaStar + addedStar);
			EncryptedPlayerPrefs.SetInt("DATAKEY_CURRENT_STAR", (lastStar + addedStar));
		}
		// Set to 1 here and back to 0 by IncreaseLoseTimes.
		EncryptedPlayerPrefs.SetInt("DATAKEY_GAME_WIN", 1);
		_audio.PlayOneShot(winSound, 1.0F);
	}
	
	private void UpdateWinViewUI()
	{
		// Stars appear one by one at 1, 1.5 and 2 seconds; Invoke counts scaled time, so a zero
		// timeScale would hold them back.
		Invoke("UpdateWinStarVictory", 1.0F);
		Invoke("UpdateWinStarHeadShot", 1.5F);
		Invoke("UpdateWinStarTargetTime", 2.0F);
		
	}
	
	/// <summary>
	/// The victory star is always lit, since this panel is reached only after the spot is cleared.
	/// </summary>
	private void UpdateWinStarVictory() 
	{
		_audio.PlayOneShot(objectiveSuccessSound, 1.0F);
		Image starIcon = viewWin.transform.FindChild("Panel").FindChild("starVictory").GetComponent<Image>();
	    Color color;
	    ColorUtility.TryParseHtmlString("#EDFB00FF", out color);
	    starIcon.color = color;
		// Refreshes the star counter, which ClearSpot has already raised in storage.
		int starAmount = EncryptedPlayerPrefs.GetInt("DATAKEY_CURRENT_STAR");
		starView.transform.FindChild("Text").GetComponent<Text>().text = starAmount.ToString();
	}
	
	private void UpdateWinStarHeadShot()
	{
		// The star is lit with the success colour and a success sound when the headshot goal is
		// met; otherwise it stays in the grey default colour with a fail sound.
		bool isWin = false;
		if (Constants.SCENE_CURRENT_HEADSHOTS >= headShotObjective) {
			isWin = true;
		}
		string winColor = "#BFBFBFFF";
		if (isWin) {
			winColor = "#EDFB00FF";
			_audio.PlayOneShot(objectiveSuccessSound, 1.0F);
		} else {
			_audio.PlayOneShot(objectiveFailSound, 1.0F);
		}
		
		Image starIcon = viewWin.transform.FindChild("Panel").FindChild("starHeadShot").GetComponent<Image>();
		Text text = viewWin.transform.FindChild("Panel").FindChild("textHeadshot").GetComponent<Text>();
	    Color color;
	    ColorUtility.TryParseHtmlString(winColor, out color);
	    starIcon.color = color;
		// Shows progress against the goal, for example "5/4".
		text.text = Constants.SCENE_CURRENT_HEADSHOTS.ToString() + "/" + headShotObjective.ToString();
		text.transform.gameObject.SetActive(true);
		int starAmount = EncryptedPlayerPrefs.GetInt("DATAKEY_CURRENT_STAR");
		starView.transform.FindChild("Text").GetComponent<Text>().text = starAmount.ToString();
	}
	
	private void UpdateWinStarTargetTime()
	{
		// Uses the same test as the star award in ClearSpot, so the colour matches the stars
		// actually saved.
		bool isWin = false;
		if (Constants.SCENE_CURRENT_TIME <= timeObjective) {
			isWin = true;
		}
		string winColor = "#BFBFBFFF";
		if (isWin) {
			winColor = "#EDFB00FF";
			_audio.PlayOneShot(objectiveSuccessSound, 1.0F);
		} else {
			_audio.PlayOneShot(objectiveFailSound, 1.0F);
		}
		
		Image starIcon = viewWin.transform.FindChild("Panel").FindChild("starTargetTime").GetComponent<Image>();
		Text text = viewWin.transform.FindChild("Panel").FindChild("textTime").GetComponent<Text>();
	    Color color;
	    ColorUtility.TryParseHtmlString(winColor, out color);
	    starIcon.color = color;
		string currentTime = Utils.ConvertIntToTimeString(Constants.SCENE_CURRENT_TIME);
		string objectiveTime = Utils.ConvertIntToTimeString(timeObjective);
		text.text = currentTime + "/" + objectiveTime;
		text.transform.gameObject.SetActive(true);
		int starAmount = EncryptedPlayerPrefs.GetInt("DATAKEY_CURRENT_STAR");
		starView.transform.FindChild("Text").GetComponent<Text>().text = starAmount.ToString();
	}
	
	public void GoToUISpot() 
	{
		// Move to UI spot
		Constants.CURRENT_SCENE = "Home";
		Application.LoadLevel("Loading");
	}

	private void OnPlayerMoveComplete() 
	{
		// Gives a one-second pause after a move before the controls come back.
		Invoke("FireReady", 1.0F);
	}

	/// <summary>
	/// Restores the controls for the player's current posture. When raised (isUp), it offers fire,
	/// lower and, for zoomable guns, zoom in. Otherwise it offers raise and gun switch, with fire
	/// and zoom hidden. Only the direction the player can still turn toward is shown, then
	/// PlayerController is told it may fire.
	/// </summary>
	private void FireReady()
	{	
		transform.FindChild("GUICanvas").gameObject.SetActive(true);
		targetPoint.SetActive(true);
		btnFire.visible = true;
		btnFire.activated = true;
		// Switch gun starts deactivated and is re-enabled only in the lowered branch.
		btnSwitchGun.activated = false;
		if (playerScript.isGunZoomable) {
			btnZoomIn.visible = true;
			btnZoomIn.activated = true;
			btnZoomOut.visible = false;
			btnZoomOut.activated = false;
		}
		if (playerScript.isUp) {
			btnSwitchGun.visible = false;
			btnUp.visible = false;
			btnDown.visible = true;
			btnDown.activated = true;
			btnFire.activated = true;
			btnFire.visible = true;
		} else {
			btnSwitchGun.visible = true;
			btnSwitchGun.activated = true;
			btnUp.visible = true;
			btnDown.visible = false;
			btnUp.activated = true;
			btnFire.activated = false;
			btnFire.visible = false;
			btnZoomIn.activated = false;
			btnZoomOut.activated = false;
			btnZoomIn.visible = false;
			btnZoomOut.visible = false;
		}
		
		btnLeft.visible = true;
		btnRight.visible = true;
	    if (playerScript.isLeft) {
			btnLeft.activated = false;
			btnLeft.visible = false;
			btnRight.activated = true;
			btnRight.visible = true;
	    } else {
			btnLeft.activated = true;
			btnLeft.visible = true;
			btnRight.activated = false;
			btnRight.visible = false;
		}
				
		playerScript.FireReady();
	}

	/// <summary>
	/// Deactivates every move and fire button so no input lands mid-transition, and hides the
	/// buttons for the current posture; a later FireReady restores them.
	/// </summary>
	private void Moving()
	{
		gunList.SetActive(false);
		btnFire.activated = false;
		btnUp.activated = false;
		btnDown.activated = false;
		btnLeft.activated = false;
		btnRight.activated = false;
		if (playerScript.isUp) {
			btnDown.visible = false;
			btnZoomIn.visible = false;
			btnZoomOut.visible = false;
			btnFire.visible = false;
		} else {
			btnUp.visible = false;
		}
		btnSwitchGun.visible = false;
	}

	/// <summary>
	/// Hides the aim point, the gun list and all control buttons, leaving nothing to press once the
	/// level has ended.
	/// </summary>
	private void MoveReady()
	{
		targetPoint.SetActive(false);
		gunList.SetActive(false);
		btnFire.visible = false;
		btnUp.visible = false;
		btnDown.visible = false;
		btnLeft.visible = false;
		btnRight.visible = false;
		btnZoomIn.visible = false;
		btnZoomOut.visible = false;
		btnSwitchGun.visible = false;
	}

	/*Shooting button action*/			
	// Down fire button -> press fire button start shoot
	public void Shoot_OnDown()
	{	
		// Returns without firing when the player is dead, throwing, out of ammo or still inside
		// the gun's fire interval. An empty gun that is not already reloading ends the firing
		// animation and starts a reload.
		int currentAmmo = playerScript.GetGunAmmo();
		// A downed player can't fire; firing also waits for the gun's rate of fire through
		// _nextFireTime.
		bool isDead = playerScript.status == (int)Constants.PlayerStatus.Death;
		bool isShooting = !isDead && !_throwing && currentAmmo > 0 && Time.time >= _nextFireTime;
		if (!isShooting) {
			if (currentAmmo <= 0 && !_reloading) {
				FireEnd();
				ReloadAmmoStart();
			}
			return;
		}
		
		if (!_shooting) {
			// The start animation plays only on the first shot of a burst, until FireEnd clears
			// _shooting.
			_shooting = true;
			playerScript.AniShootStart();
		}

		
		// Example: a rate of fire of 0.2 at Time.time 10.0 allows the next shot at 10.2.
		_nextFireTime = Time.time + playerScript.GetGunROF();
		Fire();
		
		int gunMaxAmmo = playerScript.GetGunMaxAmmo();
		// The reload prompt replaces the ammo icon only for guns holding more than 10 rounds, once
		// the count read before this shot is at or below Constants.RELOAD_NOTIFICATION_VALUE.
		if (gunMaxAmmo > 10 && currentAmmo <= Constants.RELOAD_NOTIFICATION_VALUE) {
			_ammoImage.SetActive(false);
			_ammoReloadButton.SetActive(true);
		}
	}
	
	// Up fire button -> action when fire up
	public void Shoot_OnUp()
	{
		FireEnd();
	}
	
	private void Fire()
	{
		playerScript.Shoot();
	}
	
	private void FireEnd() 
	{
		_shooting = false;
		// Clearing the wait means that releasing and pressing again can fire without waiting out
		// the rate of fire.
		_nextFireTime = 0;
		playerScript.ShootEnd();
	}
	
	private void ReloadAmmoStart()
	{
		// Stays set until PlayerReloadAmmoEnd, blocking sideways moves, lowering and another
		// reload in the meantime.
		_reloading = true;
		playerScript.ReloadAmmo();
	}
	
	private void ReloadAmmoEnd()
	{
		_reloading = false;
		// Puts the ammo icon back in place of the reload prompt and shows the refilled count.
		_ammoImage.SetActive(true);
		_ammoReloadButton.SetActive(false);
		UpdateAmmoViewUI();
	}
	
	public void ForceReloadAmmo() 
	{
		if (_reloading) {
			return;	
		}
		
		// When raised, the reload is animated and sets _reloading. When lowered, it is a silent
		// reload with only a sound, leaving _reloading unset so movement stays allowed.
		if (playerScript.isUp) {
			_reloading = true;
			playerScript.ForceReloadAmmo();
		} else {
			_audio.PlayOneShot(silentReloadSound, 1.0F);
			playerScript.ForceReloadAmmoWithoutAni();
		}
	}

	public void ZoomIn()
	{
		// Hides lower and locks up and down while zoomed, so the player must zoom out before
		// changing posture; the field of view comes from the gun's zoom-in value.
		_audio.PlayOneShot(clickSound, 1.0F);
		btnDown.visible = false;
		btnZoomIn.visible = false;
		btnZoomOut.visible = true;
		btnZoomIn.activated = false;
		btnZoomOut.activated = true;
		btnUp.activated = false;
		btnDown.activated = false;
		cam.GetComponent<Camera>().fieldOfView = playerScript.GetGunZoomIn();
	}

	public void ZoomOut()
	{
		// Also called at win and game over, so it plays the click sound there too.
		_audio.PlayOneShot(clickSound, 1.0F);
		btnDown.visible = true;
		btnZoomIn.visible = true;
		btnZoomOut.visible = false;
		btnZoomIn.activated = true;
		btnZoomOut.activated = false;
		btnUp.activated = true;
		btnDown.activated = true;
		cam.GetComponent<Camera>().fieldOfView = playerScript.GetGunZoomOut();
	}
	
	public void showGunView() {
		_audio.PlayOneShot(clickSound, 1.0F);
		// Toggles the gun list. On opening, each direct child gets OnUpdateUI, and SendMessage by
		// default logs an error for a child with no receiver.
		gunList.SetActive(!gunList.activeSelf);
		if (gunList.activeSelf) {
			foreach (Transform child in gunList.transform) {
			    child.SendMessage("OnUpdateUI");
			}
		}
	}
	
	private void ChangeGun(int gunID)
	{
		playerScript.LoadGun(gunID);
		cam.GetComponent<Camera>().fieldOfView = playerScript.GetGunZoomOut();
	}
	
	public void ThrowGrenerade()
	{
		// The grenade count lives in EncryptedPlayerPrefs, so spending one persists across levels.
		int amountItems = EncryptedPlayerPrefs.GetInt("DATAKEY_ITEMS_GRENADE");
		// _throwing stays set until ThrowGrenerade_End, refusing both a second throw and firing.
		bool isPossibleThrow = !_throwing && amountItems > 0;
		if (isPossibleThrow) {
			_throwing = true;
			_audio.PlayOneShot(clickSound, 1.0F);
			Moving();
			playerScript.ThrowGrenerade();
			amountItems -= 1;
			// The clamp keeps the stored count at zero or above.
			if (amountItems < 0) {
				amountItems = 0;
			}
			EncryptedPlayerPrefs.SetInt("DATAKEY_ITEMS_GRENADE", amountItems);
			UpdateGrenadeViewUI();
			// IsInvoking with no argument sees any pending Invoke on this component, including a
			// FireReady already queued by a move, so the controls are not restored twice.
			if (!IsInvoking()) {
				Invoke("FireReady", 0.5F);	
			}
		} 
	}
	
	private void ThrowGrenerade_End() 
	{
		_throwing = false;
	}
	
	public void UpdateAmmoViewUI() 
	{
		int gunCurrentAmmo = playerScript.GetGunAmmo();
		int gunMaxAmmo = playerScript.GetGunMaxAmmo();
		// Shows current ammo over maximum, for example "7/30".
		_ammoText.text = gunCurrentAmmo.ToString() + "/" + gunMaxAmmo.ToString();
	}
	
	private void UpdateGrenadeViewUI()
	{
		int amountItems = EncryptedPlayerPrefs.GetInt("DATAKEY_ITEMS_GRENADE");
		_grenadeText.text = amountItems.ToString();	
	}
	
	// Play sound when game over
	private void OnGameOver()
	{
		// Counts the loss, stops the timer, resets the zoom and hides the controls before showing
		// the lose panel; the game-over sound follows one second later.
		IncreaseLoseTimes();
		_timeCounter = false;
		ZoomOut();
		MoveReady();
		viewLose.SetActive(true);
		Invoke("PlayGameOverSound", 1.0F);
	}
	
	private void IncreaseLoseTimes()
	{
		int lostTimes = EncryptedPlayerPrefs.GetInt("DATAKEY_LOSE_TIMES");
		++lostTimes;
		EncryptedPlayerPrefs.SetInt("DATAKEY_LOSE_TIMES", lostTimes);
		// Clears the win flag that ClearSpot sets.
		EncryptedPlayerPrefs.SetInt("DATAKEY_GAME_WIN", 0);
	}
	
	private void PlayGameOverSound()
	{
     _audio.PlayOneShot(gameoverSound, 1.0F);		
	}
	
	/*Control buttons action*/
	public void MoveRight_OnDown()
	{
		// Sideways moves are refused while firing or reloading.
		if (_shooting || _reloading) {
			return;	
		}
		_audio.PlayOneShot(clickSound, 1.0F);
		Moving();
		playerScript.MoveRight();
	}

	public void MoveLeft_OnDown()
	{
		if (_shooting || _reloading) {
			return;	
		}
		_audio.PlayOneShot(clickSound, 1.0F);
		Moving();
		playerScript.MoveLeft();
	}

	public void PlayerUp_OnDown()
	{
		// Unlike the other moves, raising is not gated by firing or reloading.
		_audio.PlayOneShot(clickSound, 1.0F);
		Moving();
		playerScript.Up();
		if (!IsInvoking()) {
			Invoke("FireReady", 0.6F);
		}
	}

	public void PlayerDown_OnDown()
	{
		if (_shooting || _reloading) {
			return;	
		}
		// The click here plays at 0.8 volume, quieter than the other buttons.
		_audio.PlayOneShot(clickSound, 0.8F);
		Moving();
		playerScript.Down();
		if (!IsInvoking()) {
			Invoke("FireReady", 0.8F);	
		}
	}
	
	public void PauseGame()
	{
		_audio.PlayOneShot(clickSound, 1.0F);
		viewPause.SetActive(true);
		// A zero timeScale freezes the play timer and pending Invokes. Audio is paused only when
		// sound is on, since it is already paused otherwise.
		Time.timeScale = 0;
		int sound = EncryptedPlayerPrefs.GetInt("DATAKEY_SOUND_OFF");
		if (sound == 0) {
			AudioListener.pause = true;
		}
	}
	
	public void ResumeGame()
	{
		_audio.PlayOneShot(clickSound, 1.0F);
		viewPause.SetActive(false);
		Time.timeScale = 1;
		int sound = EncryptedPlayerPrefs.GetInt("DATAKEY_SOUND_OFF");
		if (sound == 0) {
			AudioListener.pause = false;
		}
	}
	
	public void QuitGame()
	{
		// Quitting mid-level counts as a loss. timeScale is restored first because it is global
		// and would otherwise stay at 0 after the pause.
		IncreaseLoseTimes();
		_audio.PlayOneShot(clickSound, 1.0F);
		Time.timeScale = 1;
		GoToUISpot();
	}
	
	public void ShowSettingView() 
	{
		_audio.PlayOneShot(clickSound, 1.0F);
		// Re-applies the saved sound flag to the listener, sets the button label and colour to
		// match, then loads the saved volume into the slider. The pause panel is swapped for this
		// one without changing timeScale.
		int sound = EncryptedPlayerPrefs.GetInt("DATAKEY_SOUND_OFF");
		float music = EncryptedPlayerPrefs.GetFloat("DATAKEY_BGSOUND_VOLUME", Constants.DEFAULT_MUSIC_VOLUME);
		Transform settingPanel = viewSetting.transform.FindChild("Panel");
		Transform soundObj = settingPanel.FindChild("btnSound");
		Image soundBtn = soundObj.GetComponent<Image>();
		Text soundText =  soundObj.FindChild("Text").GetComponent<Text>();
		Color color;
		
		if (sound == 0) {// Turn ON
			AudioListener.pause = false;
			soundText.text = "ON";
            ColorUtility.TryParseHtmlString("#3DA7DBB9", out color);
		} else {// Turn OFF
			AudioListener.pause = true;
			soundText.text = "OFF";
			ColorUtility.TryParseHtmlString("#DB3D3DB9", out color);
		}
		soundBtn.color = color;
		
		Slider bgMusicSlider = settingPanel.FindChild("slideBgMusic").GetComponent<Slider>();
		bgMusicSlider.value = music;
				
		viewPause.SetActive(false);
		viewSetting.SetActive(true);
	}
	
	public void CloseSettingView()
	{
		_audio.PlayOneShot(clickSound, 1.0F);
		viewSetting.SetActive(false);
		// Sets timeScale to 1, which also ends a pause started by PauseGame.
		Time.timeScale = 1;
	}
	
	public void SetBackgroundMusic() 
	{
		Transform settingPanel = viewSetting.transform.FindChild("Panel");
		Slider bgMusicSlider = settingPanel.FindChild("slideBgMusic").GetComponent<Slider>();
		// Saves the slider value and applies it at once to the music source.
		EncryptedPlayerPrefs.SetFloat("DATAKEY_BGSOUND_VOLUME", bgMusicSlider.value);
		
		// Update music volume
		_music.volume = bgMusicSlider.value;	
	}

	public void SetSound()
	{
		_audio.PlayOneShot(clickSound, 1.0F);
		int sound = EncryptedPlayerPrefs.GetInt("DATAKEY_SOUND_OFF");
		Transform settingPanel = viewSetting.transform.FindChild("Panel");
		Transform soundObj = settingPanel.FindChild("btnSound");
		Image soundBtn = soundObj.GetComponent<Image>();
		Text soundText =  soundObj.FindChild("Text").GetComponent<Text>();
		Color color;
		
		// Flips the stored flag between 0 (on) and 1 (off), updating the listener, label and
		// colour, then saves it.
		if (sound == 0) {// Turn OFF
			sound = 1;
			AudioListener.pause = true;
			soundText.text = "OFF";
			ColorUtility.TryParseHtmlString("#DB3D3DB9", out color);
		} else {// Turn ON
			sound = 0;
			AudioListener.pause = false;
			soundText.text = "ON";
            ColorUtility.TryParseHtmlString("#3DA7DBB9", out color);
		}
		soundBtn.color = color;	
        EncryptedPlayerPrefs.SetInt("DATAKEY_SOUND_OFF", sound);
	}

	// Action when player ready after step ani complete
	private void PlayerReady() 
	{
		// Marks the player ready: the play timer starts and the controls appear after one second.
		Invoke("FireReady", 1.0F);
		_timeCounter = true;
	}
	
	private void PlayerReloadAmmoEnd() 
	{
		// Ends the reload state started by ReloadAmmoStart.
		ReloadAmmoEnd();
	}

	private void ClampX(int clamp) 
	{
		Transform eye = eyeView.transform.FindChild("Eye");
		Transform eyeRight = eyeView.transform.FindChild("EyeRight");
		Transform eyeLeft = eyeView.transform.FindChild("EyeLeft");
		// 1 shows EyeRight and -1 shows EyeLeft, each with the centre Eye; any other value clears
		// this axis. Example: ClampX(0) while _clampY is true hides both side markers but keeps
		// Eye and the view showing.
		if (clamp == 1) {
			eyeRight.gameObject.SetActive(true);
			eyeLeft.gameObject.SetActive(false);
			eye.gameObject.SetActive(true);
			eyeView.SetActive(true);
			_clampX = true;
		} else if (clamp == -1) {
			eyeRight.gameObject.SetActive(false);
			eyeLeft.gameObject.SetActive(true);
			eye.gameObject.SetActive(true);
			eyeView.SetActive(true);
			_clampX = true;
		} else {
			eyeRight.gameObject.SetActive(false);
			eyeLeft.gameObject.SetActive(false);
			_clampX = false;
			if (!_clampX && !_clampY) {
				eye.gameObject.SetActive(false);
				eyeView.SetActive(false);
			}
		}
	}
	
	private void ClampY(int clamp)
	{
		Transform eye = eyeView.transform.FindChild("Eye");
		Transform eyeTop = eyeView.transform.FindChild("EyeTop");
		Transform eyeBottom = eyeView.transform.FindChild("EyeBottom");
		// 1 shows EyeBottom and -1 shows EyeTop; any other value clears this axis and hides the
		// whole view only if the X axis is clear too.
		if (clamp == 1) {
			eyeBottom.gameObject.SetActive(true);
			eyeTop.gameObject.SetActive(false);
			eye.gameObject.SetActive(true);
			eyeView.SetActive(true);
			_clampY = true;
		} else if (clamp == -1) {
			eyeBottom.gameObject.SetActive(false);
			eyeTop.gameObject.SetActive(true);
			eye.gameObject.SetActive(true);
			eyeView.SetActive(true);
			_clampY = true;
		} else {
			eyeBottom.gameObject.SetActive(false);
			eyeTop.gameObject.SetActive(false);
			_clampY = false;
			if (!_clampX && !_clampY) {
				eye.gameObject.SetActive(false);
				eyeView.SetActive(false);
			}
		}
	}
}
