using UnityEngine;

/// <summary>
/// One gun of the gun list (GUICanvas/GunView): its child "Selected" marks the gun in hand, and a
/// click picks its gun.
/// </summary>
public class GunItemController : MonoBehaviour
{
	public int gunID;

	void OnUpdateUI ()
	{
		transform.FindChild ("Selected").gameObject.SetActive (gunID == Constants.CURRENT_GUN_ID);
	}

	public void OnClick ()
	{
		SendMessageUpwards ("ChangeGun", gunID);
	}
}
