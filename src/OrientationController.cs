/*
 * Each frame, copies the main camera's pitch onto this object while keeping its own yaw and roll.
 */
using UnityEngine;

public class OrientationController : MonoBehaviour {
	void Start () {
	}
	void Update () {
		transform.rotation = Quaternion.Euler(Camera.main.transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
	}
}
