// Stand-ins for the four store assets the level uses, not the assets themselves: ETCButton
// (touch buttons), SimpleRpgCamera (the camera that follows the hunter and turns within limits),
// SimpleSteer.Biped (an enemy's walk) and EncryptedPlayerPrefs (the saved game, kept for the
// run and not encrypted).
using System.Collections.Generic;
using UnityEngine;

public class ETCButton : MonoBehaviour
{
	public bool visible = true;
	public bool activated = true;
}

public class SimpleRpgCamera : MonoBehaviour
{
	public Transform target;
	// How far the view turns from where it starts, in degrees, right or left and up or down.
	public float maxTurnX = 40f;
	public float maxTurnY = 20f;
	float turnX, turnY;
	int clampX, clampY;

	// Follows the target and turns with the mouse (a swipe); held at a limit, it tells its
	// parents: ClampX 1 right, -1 left; ClampY 1 bottom, -1 top; 0 once off the limit.
	void LateUpdate()
	{
		if (target) transform.position = target.position;
		turnX = Mathf.Clamp(turnX + Input.GetAxis("Mouse X"), -maxTurnX, maxTurnX);
		turnY = Mathf.Clamp(turnY + Input.GetAxis("Mouse Y"), -maxTurnY, maxTurnY);
		transform.rotation = Quaternion.Euler(-turnY, turnX, 0f);
		clampX = Tell("ClampX", clampX, turnX >= maxTurnX ? 1 : turnX <= -maxTurnX ? -1 : 0);
		clampY = Tell("ClampY", clampY, turnY <= -maxTurnY ? 1 : turnY >= maxTurnY ? -1 : 0);
	}

	int Tell(string message, int last, int clamp)
	{
		if (clamp != last) SendMessageUpwards(message, clamp);
		return clamp;
	}
}

namespace SimpleSteer
{
	public class Biped : MonoBehaviour
	{
		public float speed = 1f;

		void Update() => transform.position += transform.forward * (speed * Time.deltaTime);
	}
}

public static class EncryptedPlayerPrefs
{
	static readonly Dictionary<string, object> values = new Dictionary<string, object>();

	public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
	public static void SetInt(string key, int value) => values[key] = value;
	public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
	public static void SetFloat(string key, float value) => values[key] = value;
	public static void DeleteAll() => values.Clear();
}
