// Stand-in for the Android dialog plug-in: the phone's native dialog and toast are printed, and the
// latest ones are kept for the tests to read.
using System;

public class AndroidDialogBox
{
	public static string LastTitle, LastMessage, LastToast;

	public static void showMessage(string title, string message)
	{
		LastTitle = title;
		LastMessage = message;
		Console.WriteLine("[dialog] " + title + ": " + message);
	}

	public static void showToast(string message)
	{
		LastToast = message;
		Console.WriteLine("[toast] " + message);
	}
}
