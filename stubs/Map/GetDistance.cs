// Replacement for the map plug-in's path component: keeps the distance between its two waypoints
// up to date each frame.
using UnityEngine;

public class GetDistance : MonoBehaviour
{
	public Transform[] waypoints = new Transform[2];
	public float distance;

	void Update()
	{
		if (waypoints[0] != null && waypoints[1] != null)
			distance = Vector3.Distance(waypoints[0].position, waypoints[1].position);
	}
}
