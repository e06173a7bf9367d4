/*
 * Asks Android for fine and coarse location permission through NoodlePermissionGranter when this
 * singleton starts.
 */
using UnityEngine;

public class PermissionManager : Singleton<PermissionManager>
{
	void Start ()
	{
        NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.ACCESS_FINE_LOCATION);
        NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.ACCESS_COARSE_LOCATION);
	}
}
