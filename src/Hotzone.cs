/*
 * GameManager.instance.ShowHotzone chooses one of two setups for this scene. In hotzone mode, it
 * removes the map UI and rings the device's detected position with 360 red dots, one per
 * whole-degree bearing, all at one distance. Each dot is joined to Pointer by a cloned path.
 * Otherwise it removes the hotzone UI. The home button clears the flag, destroys the object named
 * Map and loads the Login scene by index.
 */
using UnityEngine;

using Obnolia;

public class Hotzone : MonoBehaviour {

	public GameObject DistanceCalculator;
	public Transform Parent;
	public GameObject RedDot;
	public GameObject DrawPath;
	public GameObject Pointer;
	public GameObject MapUI;
	public GameObject HotZoneUI;
	
	// Use this for initialization
	void Start () {
		
		if(GameManager.instance.ShowHotzone == true)
		{
			Destroy (MapUI);
			SetRedDot ();
			AndroidDialogBox.showToast("Zoom out to see the complete hotzone.");
		}
		else
		{
			Destroy (HotZoneUI);
		}
	
	}

	private void SetRedDot()
	{
		//lat/lon in radians
		double lat1 = 0.5493493633822232;
		// These starting values never reach the loop. DetectLocation returns true only after
		// overwriting both with degrees, and the next two lines turn those into radians.
		double lon1 = 1.2975318711393966;
		
		if (LocationDetection.DetectLocation(ref lat1, ref lon1))
		{
			lat1 = lat1 * (System.Math.PI / 180);
			lon1 = lon1 * (System.Math.PI / 180);
		
			for (double bearing = 0; bearing < 360; bearing++)
			{
				double R = 6371000; // Radius of the Earth
				R = R * (System.Math.PI / 180); // convert to radians
	        	double d = 87.26646259971648; // Distance
		
		        double angle = d/R; // angular distance
		
				// Uses the spherical destination-point formula. Latitude is computed first because
				// the longitude step reuses lat2.
				double lat2 = System.Math.Asin(System.Math.Sin(lat1) * System.Math.Cos(angle) + System.Math.Cos(lat1) * System.Math.Sin(angle) * System.Math.Cos(bearing * (System.Math.PI / 180)));
				double lon2 = lon1 + System.Math.Atan2(System.Math.Sin(bearing * (System.Math.PI / 180)) * System.Math.Sin(angle) * System.Math.Cos(lat1), System.Math.Cos(angle) - System.Math.Sin(lat1) * System.Math.Sin(lat2));
				
				//Convert lat2 and lon2 back to decimal degrees
	   			lat2 *= 57.29577951308232251;
		   		Debug.Log("Rlat: " + lat2);
				lon2 *= 57.29577951308232251;
				Debug.Log("Rlon: " + lon2);
			
				// Every bearing clones a new dot and a new path, so the ring adds 720 objects.
				GameObject _CloneReddot = Instantiate(RedDot) as GameObject;
				_CloneReddot.GetComponent<SetGeolocation>().lat = (float)lat2;
		        _CloneReddot.GetComponent<SetGeolocation>().lon = (float)lon2;
				_CloneReddot.GetComponent<SetGeolocation>().height = 1;
				_CloneReddot.GetComponent<SetGeolocation>().scaleX = 2f;
				_CloneReddot.GetComponent<SetGeolocation>().scaleY = 2f;
				_CloneReddot.GetComponent<SetGeolocation>().scaleZ = 2f;
				_CloneReddot.SetActive(true);
				
				GameObject _CloneLine = Instantiate(DrawPath) as GameObject;
				// The DrawPath prefab's waypoints must already hold at least two slots.
				_CloneLine.GetComponent<GetDistance>().waypoints[0] = Pointer.transform;
				_CloneLine.GetComponent<GetDistance>().waypoints[1] = _CloneReddot.transform;
				_CloneLine.SetActive(true);
			}
			
		}
	}
	
	public void OnHomeButtonClick()
	{
		GameManager.instance.ShowHotzone = false;
		Destroy(GameObject.Find ("Map"));
		Application.LoadLevel((int)AppScenes.Login);
		
	}
}
