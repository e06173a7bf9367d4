/*
 * Serializable player profile with names, user name and CustomFields.
 */
using System;

[Serializable]
public class UserProfile
{
	public string firstName;
	public string lastName;
	public string userName;
	public CustomFields customFields;
}
