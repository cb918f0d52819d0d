/*
 * Deals a grenade's damage once per enemy body: each Enemy-layer collider is traced to its root
 * transform, and the root receives On_Hit_Bullet with body part, hit angle and damage.
 */
using UnityEngine;
using System.Collections;

public class GrenenadeCollider : MonoBehaviour {
	public int damage;
    /// <summary>
    /// Holds the root instance IDs already hit; nothing is ever dequeued, so each body is hit at
    /// most once while this component lives.
    /// </summary>
    Queue damageObject = new Queue();
	
	void OnTriggerEnter(Collider collider)
    { 
        // Only enemy colliders take grenade damage.
        if (collider.gameObject.layer != (int)Constants.ObjectLayers.Enemy) {
            return; // Not anything
        }
        
        Transform hittedBody = collider.transform.root;
        if (damageObject.Contains(hittedBody.GetInstanceID())) {
            return;   
        }
        damageObject.Enqueue(hittedBody.GetInstanceID());

        float angle = Vector3.Angle(transform.forward, hittedBody.forward);
        Hashtable info = new Hashtable();
        info.Add("bodyPart", "Body");
        info.Add("collisionAngle", angle);
        info.Add("damage", damage);
        
        hittedBody.SendMessage("On_Hit_Bullet", info);
    }
}
