// The host's part, not the game's: builds the level as Unity loads its scene, with the names,
// tags, layers and inspector values that the scripts look for, the prefabs that Resources loads,
// the animation events of the clips, and blank placeholders for art and sound.
using System;
using UnityEngine;
using UnityEngine.UI;
using SimpleSteer;

/// <summary>
/// Rebuilds the whole scene on each call; no script runs until the host's first Engine.Step, when
/// the scene's scripts wake.
/// </summary>
public static class Level
{
	/// <summary>
	/// Seconds in each frame the host steps; Host.Run divides time by it.
	/// </summary>
	public const float Frame = 0.02f;
	/// <summary>
	/// The ETCButton controls under GUICanvas, in the order State lists the usable ones.
	/// </summary>
	public static readonly string[] Buttons = { "Fire", "AniUp", "AniDown", "AniLeft", "AniRight", "ZoomIn", "ZoomOut", "SwitchGun" };

	// The saved game it starts from holds the grenades in stock; the map scene has picked area 1,
	// spot 1.
	public static GameController Build(int grenades)
	{
		// Clears the previous scene, timers, prefabs and clock, so Build can run again.
		Engine.Reset();
		EncryptedPlayerPrefs.SetInt(Constants.DATAKEY_ITEMS_GRENADE, grenades);
		Constants.CURRENT_AREA_ID = 1;
		Constants.CURRENT_SPOT_ID = 1;

		// Resources.Add takes a prefab out of the scene roots, so neither it nor its Blood child
		// runs scripts or collides; it only waits for Load.
		GameObject health = Make("EnemyHealth", null);
		Make("Blood", health.transform);
		Resources.Add(Constants.PROPS_PATH["Health"].ToString(), health);
		// Arguments after the id: rounds per clip, seconds between shots, damage per hit and
		// zoomed-in field of view; the UMP45 alone cannot zoom.
		Gun(Constants.Gun.AK47, 30, 0.12f, 40, 35, true);
		Gun(Constants.Gun.AK74U, 30, 0.1f, 30, 40, true);
		Gun(Constants.Gun.M4A1, 30, 0.09f, 30, 30, true);
		Gun(Constants.Gun.UMP45, 25, 0.08f, 25, 60, false);

		// The hunter steps in on the right cover point, crouched.
		GameObject hunter = Make("Hunter", null, 2, 0);
		hunter.tag = Constants.ObjectTags.Player;
		Sphere(hunter, 1f, (int)Constants.ObjectLayers.Player, false);
		Animator ani = hunter.AddComponent<Animator>();
		Event(ani, "Sprint", 1.5f, "On_Ani_Sprint");
		Event(ani, "Reload", 1.5f, "On_Ani_Reload");
		// Throw releases the grenade at 0.7 s (argument 0) and ends at 1 s (argument 1); any new
		// trigger within that second drops the events still pending.
		Event(ani, "Throw", 0.7f, "On_Ani_Throw", 0);
		Event(ani, "Throw", 1f, "On_Ani_Throw", 1);
		Event(ani, "WalkLeft", 1f, "On_Ani_Walk");
		Event(ani, "WalkRight", 1f, "On_Ani_Walk");
		hunter.AddComponent<PlayerController>();
		// LoadGun parents each new gun to this tagged hand.
		Make("RightHandProp", hunter.transform).tag = Constants.ObjectTags.PlayerRightHand;
		Make("P2_L", null, -2, 0).tag = Constants.ObjectTags.Target_P2_L;
		Make("P2_R", null, 2, 0).tag = Constants.ObjectTags.Target_P2_R;
		// Enemies that come this near run at him.
		Sphere(Make("Zone", null), 10f, (int)Constants.ObjectLayers.Dead, true);
		Sphere(Make("Obstacle", null, 7, 20), 1.5f, (int)Constants.ObjectLayers.Obstacle, false);

		GameObject root = Make("GameController", null);
		GameController game = root.AddComponent<GameController>();
		// State reports the volume of the second source as the music.
		game.audioSources = new[] { root.AddComponent<AudioSource>(), root.AddComponent<AudioSource>() };
		game.backgroundSound = Sound("background");
		game.gameoverSound = Sound("gameover");
		game.winSound = Sound("win");
		game.objectiveSuccessSound = Sound("success");
		game.objectiveFailSound = Sound("fail");
		game.clickSound = Sound("click");
		game.silentReloadSound = Sound("silentReload");
		game.enemies = new[] { Enemy("Enemy1", 2, 24), Enemy("Enemy2", -6, 30), Enemy("Enemy3", 9, 28) };
		game.headShotObjective = 2;
		game.timeObjective = 40;

		// The tag lets Camera.main find it, which PlayerController.Awake reads.
		GameObject cam = Make("MainCamera", root.transform);
		cam.tag = Constants.ObjectTags.MainCamera;
		cam.AddComponent<Camera>();
		cam.AddComponent<SimpleRpgCamera>();

		Transform gui = Make("GUICanvas", root.transform).transform;
		Make("TargetPoint", gui);
		foreach (string button in Buttons) Add<ETCButton>(button, gui);
		Transform eye = Make("EyeView", gui).transform;
		// Created inactive, so EyeView names nothing until a script activates a marker.
		foreach (string marker in new[] { "Eye", "EyeRight", "EyeLeft", "EyeTop", "EyeBottom" }) Make(marker, eye).SetActive(false);
		Transform gunView = Make("GunView", gui).transform;
		// One item per Constants.Gun value, named by its ToString as Host's gun command expects;
		// each Selected child is what GunItemController toggles.
		foreach (Constants.Gun id in Enum.GetValues(typeof(Constants.Gun))) {
			GunItemController item = Add<GunItemController>(id.ToString(), gunView);
			item.gunID = (int)id;
			Make("Selected", item.transform);
		}
		Add<Text>("Text", Make("StarView", gui).transform);
		Transform ammo = Make("AmmoView", gui).transform;
		Add<Text>("Text", ammo);
		Make("ReloadButton", ammo);
		Make("Image", ammo);
		Add<Text>("Text", Make("GrenadeBtn", gui).transform);

		Make("Lose", root.transform);
		Transform win = Make("Panel", Make("Win", root.transform).transform).transform;
		Add<Image>("starVictory", win);
		Add<Image>("starHeadShot", win);
		Add<Text>("textHeadshot", win).gameObject.SetActive(false);
		Add<Image>("starTargetTime", win);
		Add<Text>("textTime", win).gameObject.SetActive(false);
		Make("Pause", root.transform);
		Transform setting = Make("Panel", Make("Setting", root.transform).transform).transform;
		Add<Text>("Text", Add<Image>("btnSound", setting).transform);
		Add<Slider>("slideBgMusic", setting);
		return game;
	}

	// Faces the hunter's side (-z) and walks on; its eye, head and body are children.
	static Transform Enemy(string name, float x, float z)
	{
		GameObject enemy = Make(name, null, x, z);
		enemy.transform.localRotation = Quaternion.Euler(0, 180, 0);
		EnemyController script = enemy.AddComponent<EnemyController>();
		script.burpSound = Sound("burp");
		script.eatSound = Sound("eat");
		script.hurtSound = Sound("hurt");
		script.dieSound = Sound("die");
		script.headShotSound = Sound("headshot");
		Animator ani = enemy.AddComponent<Animator>();
		Event(ani, "Attack", 0.5f, "On_Ani_Attack", 0);
		Event(ani, "Attack", 1.2f, "On_Ani_Attack", 1);
		Event(ani, "Biting", 0.3f, "On_Ani_BitStart");
		// At 2 units a second an enemy covers 0.04 per frame, so walking 24 units takes 12
		// seconds.
		enemy.AddComponent<NavMeshAgent>().speed = 2f;
		enemy.AddComponent<Biped>();
		enemy.AddComponent<AudioSource>();
		Make("Look", enemy.transform).AddComponent<EyeController>();
		// Named Head because Shoot sends the hit collider's name as bodyPart, with the enemy root
		// as the receiver.
		Sphere(Make("Head", enemy.transform), 0.3f, (int)Constants.ObjectLayers.Enemy, false);
		GameObject body = Make("Body", enemy.transform);
		body.transform.localPosition = new Vector3(0, -1, 0);
		// The body sits 1 below the enemy's origin and, as a trigger, raises OnTriggerEnter
		// against the Zone.
		Sphere(body, 0.7f, (int)Constants.ObjectLayers.Enemy, true);
		body.AddComponent<ChildColliderController>();
		return enemy.transform;
	}

	static void Gun(Constants.Gun id, int maxAmmo, float rof, int damage, float zoomIn, bool zoomable)
	{
		GunController gun = Add<GunController>(id.ToString(), null);
		gun.maxAmmo = maxAmmo;
		gun.rof = rof;
		gun.damage = damage;
		gun.zoomIn = zoomIn;
		gun.zoomOut = 60;
		gun.zoomable = zoomable;
		// LoadGun loads guns by this path, so it finds the prefab of each id.
		Resources.Add(Constants.GUN_PATH[(int)id].ToString(), gun.gameObject);
	}

	static GameObject Make(string name, Transform parent, float x = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// y is always 0; the parent is set first, so x and z are local to it.
		go.transform.localPosition = new Vector3(x, 0, z);
		return go;
	}

	static T Add<T>(string name, Transform parent) where T : Component, new() => Make(name, parent).AddComponent<T>();
	/// <summary>
	/// A named blank clip; the played lists, and so State's sounds, show these names.
	/// </summary>
	static AudioClip Sound(string name) => new AudioClip { name = name };

	static void Sphere(GameObject go, float radius, int layer, bool trigger)
	{
		go.layer = layer;
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.radius = radius;
		sphere.isTrigger = trigger;
	}

	static void Event(Animator ani, string trigger, float time, string method, object value = null)
	{
		// Several events can share a trigger; their times count from SetTrigger.
		if (!ani.events.ContainsKey(trigger)) ani.events[trigger] = new();
		ani.events[trigger].Add((time, method, value));
	}
}
