using UnityEngine;

/// <summary>
/// Manual test that shakes the camera with the configured values when a is pressed.
/// </summary>
public class CameraShakeTest : MonoBehaviour {
	[SerializeField]
	CameraShake cameraShake;
	[SerializeField]
	float amount;
	[SerializeField]
	float duration;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown("a"))
		{
			cameraShake.ShakeCamera(amount, duration);
		}
	}
}
