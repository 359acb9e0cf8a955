using UnityEngine;
/// <summary>
/// Holds a per-object animation offset value for other components to read; this class does nothing
/// with it.
/// </summary>
public class AnimationOffset : MonoBehaviour {
	public float animationOffset;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}
}
