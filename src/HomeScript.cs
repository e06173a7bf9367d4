using UnityEngine;

/// <summary>
/// Has no behaviour.
/// </summary>
public class HomeScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}
