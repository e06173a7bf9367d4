// Replacement for the map plug-in's geolocation component: when it starts, it places its object on
// the map in metres east (x) and north (z) of the device's position, at height (y), scaled by its
// three scales.
using System;
using UnityEngine;

public class SetGeolocation : MonoBehaviour
{
	private const double MetresPerDegree = 6371000 * Math.PI / 180;

	public float lat;
	public float lon;
	public float height;
	public float scaleX = 1, scaleY = 1, scaleZ = 1;

	void Start()
	{
		LocationInfo device = Input.location.lastData;
		double east = (lon - device.longitude) * MetresPerDegree * Math.Cos(device.latitude * Math.PI / 180);
		double north = (lat - device.latitude) * MetresPerDegree;
		transform.position = new Vector3((float)east, height, (float)north);
		transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
	}
}
