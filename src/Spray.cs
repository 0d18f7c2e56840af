using UnityEngine;

/// <summary>
/// This component holds no behaviour.
/// </summary>
public class Spray : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
