using UnityEngine;
using System.Collections;

/// <summary>
/// The hunter behind cover: steps in, stands up or crouches, moves between the cover points P2_L
/// and P2_R, shoots and reloads the gun in hand and throws grenades where the camera aims.
/// status is 0 while alive and 1 once an enemy has downed him. Timed steps end on the animation
/// events of his clips (On_Ani_...).
/// </summary>
public class PlayerController : MonoBehaviour
{
	public int status { get; private set; }
	public bool isUp = false;
	public bool isLeft = false;
	public bool ready = false;

	public float throwRange = 30.0f;
	public float grenadeRadius = 4.0f;
	public int grenadeDamage = 100;

	private Animator ani;
	private GameObject gameController;
	private Transform cam;
	private Transform rightHand;
	private GunController gun;
	private int ammo;
	private string moveTarget;

	public bool isGunZoomable {
		get { return gun.zoomable; }
	}

	// GameController.Start loads the gun, maybe before this Start.
	void Awake ()
	{
		ani = GetComponent<Animator> ();
		gameController = GameObject.Find ("GameController");
		cam = Camera.main.transform;
		rightHand = GameObject.FindWithTag (Constants.ObjectTags.PlayerRightHand).transform;
	}

	void Start ()
	{
		status = (int)Constants.PlayerStatus.Alive;
		// Steps into cover
		ani.SetTrigger (Constants.PlayerAniStatus.Sprint.ToString ());
	}

	void On_Ani_Sprint ()
	{
		ready = true;
		gameController.SendMessage ("PlayerReady");
	}

	public int GetGunAmmo ()
	{
		return ammo;
	}

	public int GetGunMaxAmmo ()
	{
		return gun.maxAmmo;
	}

	public float GetGunROF ()
	{
		return gun.rof;
	}

	public float GetGunZoomIn ()
	{
		return gun.zoomIn;
	}

	public float GetGunZoomOut ()
	{
		return gun.zoomOut;
	}

	public void LoadGun (int gunID)
	{
		// 0 means no choice yet: the gun chosen last, else the default one.
		if (gunID == 0) {
			gunID = EncryptedPlayerPrefs.GetInt (Constants.DATAKEY_LAST_GUN_ID, Constants.DEFAULT_GUN);
		}
		if (gun) {
			Destroy (gun.gameObject);
		}

		GameObject go = Resources.Load (Constants.GUN_PATH [gunID].ToString ()) as GameObject;
		GameObject newGun = GameObject.Instantiate (go) as GameObject;
		newGun.transform.parent = rightHand;
		newGun.transform.localPosition = Vector3.zero;
		newGun.transform.localRotation = Quaternion.identity;
		newGun.name = Constants.ObjectTags.PlayerWeapon;

		gun = newGun.GetComponent<GunController> ();
		ammo = gun.maxAmmo;
		Constants.CURRENT_GUN_ID = gunID;
		gameController.SendMessage ("UpdateAmmoViewUI");
	}

	public void AniShootStart ()
	{
		ani.SetBool (Constants.PlayerAniStatus.Shoot.ToString (), true);
	}

	/// <summary>
	/// One round along the camera's aim; an enemy hit gets the same message as from a grenade.
	/// </summary>
	public void Shoot ()
	{
		ammo--;
		RaycastHit hit;
		if (Aim (out hit, Mathf.Infinity) && hit.collider.gameObject.layer == (int)Constants.ObjectLayers.Enemy) {
			Transform enemy = hit.transform.root;
			Hashtable info = new Hashtable ();
			info.Add ("bodyPart", hit.collider.name);
			info.Add ("collisionAngle", Vector3.Angle (cam.forward, enemy.forward));
			info.Add ("damage", gun.damage);
			enemy.SendMessage ("On_Hit_Bullet", info);
		}
		gameController.SendMessage ("UpdateAmmoViewUI");
	}

	public void ShootEnd ()
	{
		ani.SetBool (Constants.PlayerAniStatus.Shoot.ToString (), false);
	}

	public void ReloadAmmo ()
	{
		ani.SetTrigger (Constants.PlayerAniStatus.Reload.ToString ());
	}

	public void ForceReloadAmmo ()
	{
		ReloadAmmo ();
	}

	public void ForceReloadAmmoWithoutAni ()
	{
		On_Ani_Reload ();
	}

	void On_Ani_Reload ()
	{
		ammo = gun.maxAmmo;
		gameController.SendMessage ("PlayerReloadAmmoEnd");
	}

	public void ThrowGrenerade ()
	{
		ani.SetTrigger (Constants.PlayerAniStatus.Throw.ToString ());
	}

	void On_Ani_Throw (int completed)
	{
		// Animation event: 0 is the release frame, any other value the throw's end.
		if (completed != 0) {
			gameController.SendMessage ("ThrowGrenerade_End");
			return;
		}

		// The blast goes off where the aim meets something within range, else at the range's end.
		Vector3 point = cam.position + cam.forward * throwRange;
		RaycastHit hit;
		if (Aim (out hit, throwRange)) {
			point = hit.point;
		}
		GameObject blast = new GameObject ("Grenade");
		blast.transform.position = point;
		SphereCollider area = blast.AddComponent<SphereCollider> ();
		area.isTrigger = true;
		area.radius = grenadeRadius;
		blast.AddComponent<GrenenadeCollider> ().damage = grenadeDamage;
		Destroy (blast, 0.5f);
	}

	private bool Aim (out RaycastHit hit, float distance)
	{
		return Physics.Raycast (cam.position, cam.forward, out hit, distance, Constants.BulletCollisionLayerMask);
	}

	public void MoveLeft ()
	{
		moveTarget = Constants.ObjectTags.Target_P2_L;
		ani.SetTrigger (Constants.PlayerAniStatus.WalkLeft.ToString ());
	}

	public void MoveRight ()
	{
		moveTarget = Constants.ObjectTags.Target_P2_R;
		ani.SetTrigger (Constants.PlayerAniStatus.WalkRight.ToString ());
	}

	void On_Ani_Walk ()
	{
		transform.position = GameObject.FindWithTag (moveTarget).transform.position;
		isLeft = moveTarget == Constants.ObjectTags.Target_P2_L;
		ani.SetTrigger (Constants.PlayerAniStatus.StopWalk.ToString ());
		gameController.SendMessage ("OnPlayerMoveComplete");
	}

	public void Up ()
	{
		isUp = true;
		ani.SetTrigger (Constants.PlayerAniStatus.Crouch2Idle.ToString ());
	}

	public void Down ()
	{
		isUp = false;
		ani.SetTrigger (Constants.PlayerAniStatus.Crouch.ToString ());
	}

	// Gun raised to aim when standing, lowered behind cover when crouched
	public void FireReady ()
	{
		ani.SetBool (Constants.PlayerAniStatus.Ready.ToString (), isUp);
	}

	public void ClearSpot ()
	{
		ready = false;
		ani.SetTrigger (Constants.PlayerAniStatus.Idle.ToString ());
	}

	// An enemy's blow downs him once.
	public void Hit ()
	{
		if (status == (int)Constants.PlayerStatus.Death) {
			return;
		}
		status = (int)Constants.PlayerStatus.Death;
		ready = false;
		ani.SetTrigger (Constants.PlayerAniStatus.Death.ToString ());
		gameController.SendMessage ("OnGameOver");
	}
}
