/*
 * Gives an enemy a repeating sight check. Two seconds after Start it casts a horizontal fan of
 * rays every TickLength seconds. A ray whose first obstacle-or-player hit is the player makes the
 * parent EnemyController chase. OnDeath, broadcast by the enemy's Death, cancels both scheduled
 * calls.
 */
using UnityEngine;
using SimpleSteer;

public class EyeController : MonoBehaviour {
	public bool drawDebug = false;
	public float Radius = 50;
	public float Angle	= 60;
	public int numberRay = 20;
	public float TickLength = 0.5f;

	private EnemyController enemyScript;
	private PlayerController playerScript;
	private Mesh mesh;

	void Start () 
	{
		GameObject player = GameObject.Find ("Hunter");
		playerScript = player.GetComponent<PlayerController> ();
		enemyScript = gameObject.GetComponentInParent<EnemyController> ();

		Invoke ("Ready", 2.0f);
	}
	
	void Update () 
	{
	}

	private void Ready()
	{
		InvokeRepeating ("Look", 0.0f, TickLength);
	}

	private void scan()
	{
		transform.localRotation = Quaternion.Euler(0, -5 + Mathf.PingPong(Time.time*10, 10), 0);
	}

	private void Look()
	{
		// No looking while the player is not ready or is dead.
		if (!playerScript.ready ||playerScript.status == (int)Constants.PlayerStatus.Death) {
			return;
		}
		RaycastHit hit;
		// Obstacles block the rays, so the hunter is seen only when nothing is in between.
		int layerMask = 1<<(int)Constants.ObjectLayers.Obstacle | 1<<(int)Constants.ObjectLayers.Player;
		
		for (int i = 1; i < (numberRay+1); i++) {
			// With Angle 60 and 20 rays, ray i points at -30 + (i-1)·3 degrees, covering -30 to
			// 27.
			Vector3 fwd = Quaternion.Euler (0f, -Angle / 2 + (i - 1) * Angle / numberRay, 0f) * transform.forward;
			if (Physics.Raycast (transform.position, fwd, out hit, Radius, layerMask)) {
				if (hit.transform.gameObject.layer == (int)Constants.ObjectLayers.Player) {
					// Several rays may hit in one tick; RunToDestination's 0.5 movement threshold
					// ignores the repeats during a chase.
					enemyScript.RunToDestination ();
				}
				
			}
			if (drawDebug) {
				Debug.DrawRay (transform.position, fwd * Radius, Color.green);
			}
		}
	}

	void OnDeath()
	{
		CancelInvoke ("Ready");
		CancelInvoke ("Look");
	}
}
