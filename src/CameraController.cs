using UnityEngine;

/// <summary>
/// Empty component; it adds no behaviour to the object it is attached to.
/// </summary>
public class CameraController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
