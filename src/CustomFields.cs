/*
 * Serializable extra profile fields nested in UserProfile, holding fbEmail.
 */
using System;

[Serializable]
public class CustomFields
{
	public string fbEmail;
}
