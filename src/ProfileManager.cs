/*
 * Singleton holding profile fields and a set flag; no code here fills them.
 */
using UnityEngine;
 
public class ProfileManager : Singleton<ProfileManager>
{
    public bool isProfileSet = false;
    public string Name, EmailAddress, Area, FacebookProfile;
}
