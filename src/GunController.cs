using UnityEngine;

/// <summary>
/// The numbers of a gun prefab, read by the PlayerController that holds it.
/// </summary>
public class GunController : MonoBehaviour
{
	public int maxAmmo = 30;
	// Seconds between two shots
	public float rof = 0.1f;
	public int damage = 25;
	// Field of view zoomed in and out
	public float zoomIn = 30;
	public float zoomOut = 60;
	public bool zoomable = true;
}
