using UnityEngine;

public class Difficulty : MonoBehaviour
{
    /// <summary>
    /// The Inspector value replaces this default of 1.
    /// </summary>
    [SerializeField]
    private float multiplier=1;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Returned unclamped, so zero or negative values pass through.
    /// </summary>
    public float GetMultiplier() {
        return multiplier;
    }
}
