/*
 * Places crowd members at random points in an ellipse around the spawner when Spawn is called.
 * Each one is parented and bound to the spawner's BoxCollider as its ground area, and is made Pogo
 * with probability pogoRatio or Neutral otherwise.
 */
using System;
using UnityEngine;

public class MetalheadSpawner : MonoBehaviour {

	public	GameObject	metalHead;
	public	int			quantity = 10;
	public	int			zFactor = 5;
	public	int			xFactor = 40;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public	void	Spawn(Transform parent, float pogoRatio)
	{
		// The bound is inclusive, so quantity + 1 objects are created (11 with the default 10).
		for(int x=0; x<=quantity; x++)
		{
			Vector2 circle = UnityEngine.Random.insideUnitCircle;
			// The unit-circle point is scaled by xFactor and zFactor, giving an ellipse 40 wide
			// and 5 deep on each side by default, with height fixed at 1.
			GameObject metaL = Instantiate(metalHead, new Vector3(this.transform.position.x+circle.x*xFactor, 1, this.transform.position.z + circle.y*zFactor), Quaternion.identity);
			metaL.GetComponent<MetalheadController>().SetGroundArea(GetComponent<BoxCollider>());
			metaL.transform.parent = parent;
			//set pogo/idle randomly
			float randomPogo = UnityEngine.Random.Range(0.0f, 1.0f);
			// Example: pogoRatio 0.3 makes about 30% Pogo. A ratio of 0 or below gives all
			// Neutral.
			if (randomPogo < pogoRatio)
			{
				metaL.GetComponent<MetalheadController>().SetBehavior(MetalheadController.Behavior.Pogo);
			}
			else
			{
				metaL.GetComponent<MetalheadController>().SetBehavior(MetalheadController.Behavior.Neutral);
			}
		}
	}
}
