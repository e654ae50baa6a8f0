/*
 * Gives each spawned crowd member a random look in Start by choosing one sprite per body part from
 * the matching array, then applies the two shadow flags to every renderer under the object.
 */
using UnityEngine;

[System.Serializable]
public class MetalheadRenderer : MonoBehaviour {

	public	Sprite[]	heads;
	public	Sprite[]	body;
	public	Sprite[]	armL;
	public	Sprite[]	armR;
	public	Sprite[]	foot;
	public	bool		castShadow = true;
	public	bool		recieveShadow = true;

	void Start () {
		// The int overload excludes the upper bound, so the index falls in 0 to Length-1. The
		// child paths must exist under the object, or Find returns null.
		transform.Find("Body/Head").GetComponent<SpriteRenderer>().sprite = heads[Random.RandomRange(0, heads.Length)];
		transform.Find("Body").GetComponent<SpriteRenderer>().sprite = body[Random.RandomRange(0, body.Length)];
		transform.Find("Foot").GetComponent<SpriteRenderer>().sprite = foot[Random.RandomRange(0, foot.Length)];
		transform.Find("Body/Arms/Arm_left").GetComponent<SpriteRenderer>().sprite = armL[Random.RandomRange(0, armL.Length)];
		transform.Find("Body/Arms/Arm_right").GetComponent<SpriteRenderer>().sprite = armR[Random.RandomRange(0, armR.Length)];
		// Runs after the sprite assignments and covers every child renderer, not only the five
		// sprite parts.
		foreach (Renderer child in gameObject.GetComponentsInChildren<Renderer>()) {
			child.receiveShadows = recieveShadow;
			child.shadowCastingMode = castShadow ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}
