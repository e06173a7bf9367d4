/*
 * Serializable wrapper around the UserProfile in a profile reply.
 */
using System;

[Serializable]
public class GetProfileResponse
{
	public UserProfile userProfile;
}
