using UnityEngine;
/// <summary>
/// Fills lat and lon in decimal degrees and returns false, leaving them unchanged, if location is
/// off, fails or times out.
/// </summary>
public class LocationDetection{
	
	//get lat, long (in decimal degrees)
	public static bool DetectLocation (ref double lat, ref double lon)
	{
		
		if(!Input.location.isEnabledByUser)
		{
			AndroidDialogBox.showMessage("Error", "Please enable your location services.");
			return false;
		}
		Input.location.Start();
		
		int timeout = 0;
	    // Waits on the calling thread with no yield, a millisecond a pass, for at most 6000 passes.
	    while(Input.location.status == LocationServiceStatus.Initializing) 
		{
			System.Threading.Thread.Sleep(1);
			timeout++;
			if (timeout > 6000)
			{
				return false;
			}						
		}
		
	    if(Input.location.status == LocationServiceStatus.Failed) 
		{
	        AndroidDialogBox.showMessage("Error", "Unable to determine device location");
	        return false;
	    }
		
	    else 
		{
	        lat = Input.location.lastData.latitude;
	        lon = Input.location.lastData.longitude;
			
	        return true;
		}
	}
}
