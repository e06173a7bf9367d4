/*
 * Null-safe full match: local part, @, dot-separated domain labels, and a final label of two or
 * more letters.
 */
using System.Text.RegularExpressions;

public class EmailValidator
{
	private const string EmailPattern = @"^[A-Za-z0-9._%+\-]+@[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)*\.[A-Za-z]{2,}$";

	public static bool IsEmail(string email)
	{
		return email != null && Regex.IsMatch(email, EmailPattern);
	}
}
