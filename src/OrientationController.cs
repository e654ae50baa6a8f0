using UnityEngine;

/// <summary>
/// Rewrites the rotation every frame from the main camera's rotation.
/// </summary>
public class OrientationController : MonoBehaviour {
	void Start () {
	}
	void Update () {
		transform.rotation = Quaternion.Euler(Camera.main.transform.rotation.x, transform.rotation.y, transform.rotation.y);
	}
}
