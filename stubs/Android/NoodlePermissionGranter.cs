// Stand-in for the Android runtime permission plug-in: the phone's permission prompt is printed as
// granted.
using System;

public class NoodlePermissionGranter
{
	public enum NoodleAndroidPermission
	{
		ACCESS_FINE_LOCATION,
		ACCESS_COARSE_LOCATION
	}

	public static void GrantPermission(NoodleAndroidPermission permission)
	{
		Console.WriteLine("[permission] " + permission + " granted");
	}
}
