// Stand-in for the Android background ping service plug-in: it only prints that the phone's
// service was started, and for which account and exchange.
using System;

public class AndroidServerPingService
{
	public static void StartPingService(string exchange, string email, string password)
	{
		Console.WriteLine("[ping] started for " + email + " on " + exchange);
	}
}
