/*
 * Drives one enemy's wandering, chasing, attacking, hurting and dying. It starts wandering under
 * the Biped component with the NavMeshAgent off. RunToDestination hands movement to the agent,
 * aimed at the Hunter, and Update issues the chase again each time the agent reaches the end of
 * its path. Bullet hits lower health and shrink the floating bar. Death turns off both movers,
 * broadcasts OnDeath to this object's components and tells the GameController, then removes the
 * enemy after five seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleSteer;

public class EnemyController : MonoBehaviour
{
	public int health  = 100;
	public int status { get; private set; }
	private AudioSource _audio;

	private int _maxHealth = 100;

	private float pathEndThreshold = 0.5f;
	private bool pathComplete = true;
	private bool hasPath = false;

	public AudioClip burpSound;
	public AudioClip eatSound;
	public AudioClip hurtSound;
	public AudioClip dieSound;
	public AudioClip headShotSound;

	private Transform player;
	private Animator ani;
	private NavMeshAgent agent;


	private Biped bipedScript;
	private bool playerCollision = false;

	private Vector3 lastTargetPosition;

	private GameObject gameController;
	private Transform healthBar;
	private Transform bloodBar;

	void Start ()
	{
		_audio = GetComponent<AudioSource> ();
		// Health set in the inspector becomes the maximum, so the bar ratio matches any starting
		// value.
		_maxHealth = health;

		gameController = GameObject.Find ("GameController");

		status = (int)Constants.EnemyStatus.Alive;

		playerCollision = false;
		pathComplete = true;

		player = GameObject.FindWithTag ("Hunter").GetComponent<Transform> ();
		ani = gameObject.GetComponent<Animator> ();
		ani.SetTrigger (Constants.EnemyAniStatus.Walk.ToString ());
		agent = gameObject.GetComponent<NavMeshAgent> ();
		// The enemy starts in free walk: Biped moves it and the agent stays off until a chase
		// begins.
		agent.enabled = false;
		bipedScript = gameObject.GetComponent<Biped> ();
		bipedScript.enabled = true;


		LoadHealthBar ();

		PlayBurpSound ();
	}

	void Update ()
	{
		// pathComplete is false only while a chase is running; on arrival the chase is issued
		// again toward the player's current position.
		if (agent.enabled && !pathComplete && AtEndOfPath ()) {
			pathComplete = true;
			RunToDestination ();
		}

		// rotate to camera
		if (healthBar) {

			healthBar.LookAt (Camera.main.transform.position);
			// LookAt aims the bar's forward axis at the camera; reversing it turns the bar's
			// visible side toward the camera.
			healthBar.transform.forward = -healthBar.transform.forward;
		}
	}

	public void LoadHealthBar ()
	{
		// Any existing "Health" child is removed first so repeated calls leave a single bar.
		Transform healthBar = transform.FindChild ("Health");
		if (healthBar) {
			DestroyImmediate (healthBar.gameObject);
		}

		string healthBarResPath = Constants.PROPS_PATH ["Health"].ToString ();
		GameObject go = Resources.Load (healthBarResPath) as GameObject;
		GameObject newHealthBar = GameObject.Instantiate (go, 
			                          Vector3.zero, Quaternion.identity)
									  as GameObject;
		newHealthBar.transform.parent = transform;
		newHealthBar.transform.localPosition = Vector3.zero;
		newHealthBar.transform.localRotation = Quaternion.Euler (Vector3.zero);
		newHealthBar.transform.localScale = new Vector3 (1, 1, 1);
		newHealthBar.name = "Health";

		this.healthBar = newHealthBar.transform;
		// SubBlood rescales this "Blood" child to show remaining health.
		this.bloodBar = this.healthBar.FindChild ("Blood");
	}

	void PlayBurpSound ()
	{
		// The interval is picked once per call; the integer Random.Range excludes its upper bound,
		// so it is 3 to 6 seconds.
		InvokeRepeating ("BurpSoundStart", 1f, Random.Range (3, 7));
	}

	void BurpSoundStart ()
	{
		_audio.PlayOneShot (burpSound, 0.5f);
	}

	void BurpSoundEnd ()
	{
		CancelInvoke ("BurpSoundStart");
	}

	void PlayEatSound ()
	{
		_audio.PlayOneShot (eatSound, 1f);
	}

	void StopAllAutomaticSound ()
	{
		BurpSoundEnd ();
	}

	private bool AtEndOfPath ()
	{
		// hasPath latches once the agent reports a path, so the distance check cannot fire before
		// a path exists. With stoppingDistance 1, arrival is remainingDistance ≤ 1.5, and the
		// latch is then cleared for the next path.
		hasPath |= agent.hasPath;
		if (hasPath && agent.remainingDistance <= agent.stoppingDistance + pathEndThreshold) {
			hasPath = false;
			return true;
		}
		return false;
	}

	void StopAllMoving ()
	{ 
		bipedScript.enabled = false;
		agent.enabled = false;

		StopAllAutomaticSound ();
	}

	public void FreeWalk ()
	{
		if (playerCollision) {
			return;
		}

		PlayBurpSound ();

		bipedScript.enabled = true;
		agent.enabled = false;

		ani.SetTrigger (Constants.EnemyAniStatus.Walk.ToString ());
	}

	public void RunToDestination ()
	{
		Transform target = player;

		// During a chase, calls are ignored unless the player has moved at least 0.5 on x or z
		// since the last destination. For example, moves of 0.3 on x and 0.4 on z return here;
		// height is not compared.
		if (!pathComplete) {
			if (Mathf.Abs (lastTargetPosition.x - target.position.x) < 0.5f) {
				if (Mathf.Abs (lastTargetPosition.z - target.position.z) < 0.5f) {
					return;
				} 
			}
		}

		Transform lookPos = transform.FindChild ("Look");
		lookPos.localPosition = new Vector3 (0, 0.5f, 0);

		bipedScript.enabled = false;

		pathComplete = false;
		agent.enabled = true;
		agent.SetDestination (target.position);
		lastTargetPosition = target.position;

		ani.SetTrigger (Constants.EnemyAniStatus.Run.ToString ());
		BurpSoundEnd ();
	}

	void OnCollider (Collider collider)
	{
		// Touching the player stops all movement; touching a Dead-layer object starts a chase
		// unless the player is already dead.
		if (collider.gameObject.layer == (int)Constants.ObjectLayers.Player) {

			StopAllMoving ();

			// A downed player is eaten instead of attacked.
			if (player.GetComponent<PlayerController> ().status == (int)Constants.PlayerStatus.Death) {
				//eat body
				ani.SetTrigger (Constants.EnemyAniStatus.Biting.ToString ());
			} else {
				// Once set, this flag makes FreeWalk return early; only Start clears it.
				playerCollision = true;
				ani.SetTrigger (Constants.EnemyAniStatus.Attack.ToString ());
			}
		} else if (collider.gameObject.layer == (int)Constants.ObjectLayers.Dead) {
			if (player.GetComponent<PlayerController> ().status != (int)Constants.PlayerStatus.Death) {
				RunToDestination ();
			}
		}
	}

	void On_Hit_Bullet (Hashtable message)
	{
		// Hits on an enemy that is already dead are ignored.
		if (status == (int)Constants.EnemyStatus.Death) {
			return;
		}

		string bodyPart = message ["bodyPart"].ToString ();
		// The message must hold "bodyPart", an int "damage" and a float "collisionAngle"; the
		// unboxing casts need those exact types.
		int damage = (int)message ["damage"];

		if (bodyPart == "Head") {
			// A head hit kills whatever the damage, and this branch leaves the bar unchanged.
			health = 0;
			Constants.SCENE_CURRENT_HEADSHOTS++;

			Death ((float)message ["collisionAngle"]);
			_audio.PlayOneShot (headShotSound, 1f);

			_audio.PlayOneShot (dieSound, 1f);
		} else {
			health -= damage;
			if (health <= 0) {
				health = 0;
				Death ((float)message ["collisionAngle"]);
			}
			// For example, max 100 and a 30-damage hit: health 70, ratio 0.7.
			float bloodRatio = health * 1.0f / _maxHealth;
			SubBlood (bloodRatio);

			_audio.PlayOneShot (hurtSound, 1f);
		}
	}

	//death
	public void Death (float angle)
	{

		StopAllAutomaticSound ();

		status = (int)Constants.EnemyStatus.Death;
		agent.enabled = false;
		bipedScript.enabled = false;
		// Angles above 120 play the Death trigger; 120 or less plays Dying.
		if (angle > 120) {
			ani.SetTrigger (Constants.EnemyAniStatus.Death.ToString ());
		} else {
			ani.SetTrigger (Constants.EnemyAniStatus.Dying.ToString ());
		}

		//SendMessage notification to game controller
		gameObject.BroadcastMessage ("OnDeath");
		// The GameController receives the transform's instance ID.
		gameController.SendMessage ("OnEnemyDeath", transform.GetInstanceID ());

		Destroy (gameObject, 5.0f);
	}

	void On_Ani_Attack (int completed)
	{
		// This is called with 0 at the strike, which damages the player; any other value means the
		// attack ended, and the chase resumes straight on the agent.
		if (completed == 0) {
			player.GetComponent<PlayerController> ().Hit ();
		} else {
			ani.SetTrigger (Constants.EnemyAniStatus.Run.ToString ());

			agent.enabled = true;
			agent.SetDestination (player.position);
		}
	}

	void On_Ani_BitStart ()
	{
		PlayEatSound ();
	}

	void Ani_StopAll ()
	{ 
		// Clears every bool and trigger named after an EnemyAniStatus value, so the animator
		// parameters must use those names.
		List<string> aniStatusNames = new List<string> (System.Enum.GetNames (typeof(Constants.EnemyAniStatus)));

		foreach (var item in aniStatusNames) {
			ani.SetBool (item, false);
			ani.ResetTrigger (item);
		}
	}

	private void SubBlood (float percent)
	{
		bloodBar.localScale = new Vector3 (percent, bloodBar.localScale.y, bloodBar.localScale.z);
		// The shift keeps the left edge fixed for a unit-wide bar centred at 0. At 0.7 the scale
		// is 0.7 and x is -0.15, so the left edge stays at -0.5.
		bloodBar.localPosition = new Vector3 (-(1 - percent) / 2, bloodBar.localPosition.y, bloodBar.localPosition.z);
	}
}
