/*
 * Holds game-wide values shared through static members: save-data key strings, tag names, enum
 * codes for animation, layers and guns, mutable per-session values and resource paths. A static
 * constructor runs once, before any static member is first used, and fills the date-based grenade
 * key and the two path tables. The CURRENT_* and SCENE_* fields are plain mutable statics, so any
 * write is seen by every reader.
 */
using UnityEngine;
using System.Collections;
using System;

public class Constants
{	

	//SAVING DATA
	public const string STAR_YELLOW_HEX_COLOR = "#EDFB00FF";
	public const string STAR_WHITE_HEX_COLOR = "#FFFFFFFF";
	public const string STAR_GRAY_HEX_COLOR = "#BFBFBFFF";
	public const string MISSION_NAME_PREFIX = "Mission";
	public const string MISSION_STAR_PREFIX = "MissionStar";
	public const string AREA_STAR_PREFIX ="AreaStar";
	//Prefix for mission tracking
	public const string DATAKEY_MISSION_PREFIX = "DATAKEY_MISSION_";
	public const string DATAKEY_CURRENT_STAR = "DATAKEY_CURRENT_STAR";
	public const string DATAKEY_LAST_AREA_ID = "DATAKEY_LAST_AREA_ID";
	public const string DATAKEY_LAST_MISSION = "DATAKEY_LAST_MISSION";
	public const string DATAKEY_LAST_AREA_MISSION_PREFIX = "DATAKEY_LAST_AREA_MISSION_";
	public const string DATAKEY_LAST_CHARACTER_ID = "DATAKEY_LAST_CHARACTER_ID";
	public const string DATAKEY_LAST_GUN_ID = "DATAKEY_LAST_GUN_ID";
	public const string DATAKEY_SOUND_OFF = "DATAKEY_SOUND_OFF";
	public const string DATAKEY_BGSOUND_VOLUME = "DATAKEY_BGSOUND_VOLUME";
	public const string DATAKEY_ITEMS_GRENADE = "DATAKEY_ITEMS_GRENADE";
	public static string DATAKEY_ITEMS_GRENADE_BY_DAY;
	public const string DATAKEY_LOSE_TIMES = "DATAKEY_LOSE_TIMES";
	public const string DATAKEY_GAME_WIN = "DATAKEY_GAME_WIN";
	static public float DEFAULT_MUSIC_VOLUME = 0.15f;

	/// <summary>
	/// Holds the int value of Gun.AK74U, which is 2, so it can be used directly as a GUN_PATH key.
	/// </summary>
	public const int DEFAULT_GUN = (int)Gun.AK74U;

	// AUDIOS
	public enum AudioName{
		Fire = 0
	}

	//EyeView 
	public enum CameraPositions{
		P2_L = 0,
		P2_R = 1
	}

	public enum EnemyAniStatus{
		Idle = 0,
		Walk = 1,
		Run = 2,
		Attack = 3,
		Biting = 4,
		Death = 5,
		Dying = 6
	}

	public enum EnemyStatus{
		Alive = 0,
		Death = 1
	}

	public enum Gun{
		AK47 = 1,
		AK74U = 2,
		M4A1 = 3,
		UMP45 = 4
	}

	/// <summary>
	/// Values are Unity layer indices from 0 to 31 and serve as bit positions when combined into
	/// masks such as BulletCollisionLayerMask.
	/// </summary>
	public enum ObjectLayers{
		Default = 0,
		Player = 8,
		Enemy = 9,
		Obstacle = 10,
		Wall = 11,
		Spot = 12,
		Dead = 15,
		Ground = 13,
		HerdSim = 26
	}

	/// <summary>
	/// Each string has to equal a tag defined in the project for tag checks to match. A constant's
	/// name can differ from its string: Player holds "Hunter".
	/// </summary>
	public static class ObjectTags
	{
		public const string MainCamera = "MainCamera";
		public const string Player = "Hunter";
		public const string Enemy = "Enemy";
		public const string Target_P2_L = "P2_L";
		public const string Target_P2_R = "P2_R";
		public const string PlayerDown = "AniDown";
		public const string PlayerUp = "AniUp";
		public const string PlayerLeft = "AniLeft";
		public const string PlayerRight = "AniRight";
		public const string Fire = "Fire";
		public const string Joystick = "Joystick_Move_Target";
		public const string TargetPoint = "TargetPoint";
		public const string ZoomIn = "ZoomIn";
		public const string ZoomOut = "ZoomOut";
		public const string Lose = "Lose";
		public const string Win = "Win";
		public const string GunView = "GunView";
		public const string PlayerRightHand = "RightHandProp";
		public const string PlayerLeftHand = "LeftHandProp";
		public const string PlayerWeapon = "Gun";
		public const string SwitchGun = "SwitchGun";
		public const string StarView = "StarView";
		public const string AmmoView = "AmmoView";
		public const string PauseView = "Pause";
		public const string SettingView = "Setting";
		public const string EyeView = "EyeView";
	}
	public enum PlayerAniName{
		Rifle_Idle_GunDown = 0
	}

	public enum PlayerAniStatus{
		Idle = 0,
		Ready = 1,
		Crouch = 2,
		Crouch2Idle = 3,
		WalkLeft = 4,
		WalkRight = 5,
		StopWalk = 6,
		Sprint = 7,
		Demo = 8,
		Shoot = 9,
		Reload = 10,
		Throw = 11,
		Death = 12
	}

	public enum PlayerItems{
		Grenade = 1
	}

	public enum PlayerStatus{
		Alive = 0,
		Death = 1
	}

	public enum ShopItemType{
		Rifle = 0
	}

	public static int RELOAD_NOTIFICATION_VALUE = 7;
	public static int MAX_BONUS_GRENADE_PER_DAY = 2;

	/// <summary>
	/// Runs once per app domain. The grenade key gets the local date appended as dd-MM-yyyy, so
	/// values stored under it are kept apart per calendar day. A session still running past
	/// midnight keeps the earlier day's key until the app restarts.
	/// </summary>
	static Constants(){
		DATAKEY_ITEMS_GRENADE_BY_DAY = "DATAKEY_ITEMS_GRENADE_BY_DAY_" + DateTime.Now.ToString("dd-MM-yyyy");
		
		// Keys are boxed ints, not Gun values. A boxed enum never equals a boxed int, so lookups
		// must cast the Gun to int first. Hashtable.Add throws on a duplicate key.
		GUN_PATH = new Hashtable();
		GUN_PATH.Add((int)Gun.AK47, "Prefabs/Rifiles/AK-47");
		GUN_PATH.Add((int)Gun.AK74U, "Prefabs/Rifiles/AK-74U");
		GUN_PATH.Add((int)Gun.M4A1, "Prefabs/Rifiles/M4A1");
		GUN_PATH.Add((int)Gun.UMP45, "Prefabs/Rifiles/UMP-45");
		
		PROPS_PATH = new Hashtable();
		PROPS_PATH.Add("Health", "Prefabs/Props/EnemyHealth");
	}

	public static int CURRENT_AREA_ID = 0;
	public static int CURRENT_SPOT_ID = 0;
	public static string CURRENT_SCENE = string.Empty;
	public static int CURRENT_GUN_ID = 1;
	public static int SCENE_CURRENT_HEADSHOTS = 0;
	public static int SCENE_CURRENT_TIME = 0;

	/// <summary>
	/// iOS gets the iPhone store link. Android and every other platform, the editor included, get
	/// the Android store link.
	/// </summary>
	public static string GetAppStoreURL(){
		string url = string.Empty;
		
		if (Application.platform ==  RuntimePlatform.Android){
			url = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer){
			url = "https://itunes.apple.com/us/app/zomworld-3d/idYOUR_APPLE_APP_ID?ls=1&mt=8";
		}
		else {
			url = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";
		}
		return url;
	}

	public static string GetAppPage(){
				string url = "http://www.pellenex.example";
				return url;
		}	

	/// <summary>
	/// Sets bits 0, 9, 10, 11 and 13: 1 + 512 + 1024 + 2048 + 8192 = 11777. The Player, Spot, Dead
	/// and HerdSim layers are left out, so a physics query using this mask ignores them.
	/// </summary>
	public static int BulletCollisionLayerMask = 1 << (int)ObjectLayers.Default |
		1 << (int)ObjectLayers.Enemy | 
		1 << (int)ObjectLayers.Obstacle |
			1 << (int)ObjectLayers.Wall |
				1 << (int)ObjectLayers.Ground;
	public static Hashtable GUN_PATH;
	public static Hashtable PROPS_PATH;
}
