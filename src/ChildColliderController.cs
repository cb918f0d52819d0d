using UnityEngine;

public class ChildColliderController : MonoBehaviour
{
	// When a trigger is entered, the call is pushed to the root's function
	void OnTriggerEnter (Collider collider)
	{
		// forward the OnTriggerEnter call to the root as "OnCollider", passing the collider
		Transform tmpRoot = transform.root;
		if (tmpRoot){
			// This reaches only scripts on the root object itself, not its children.
			tmpRoot.SendMessage ("OnCollider", collider);
		}
	}
}
