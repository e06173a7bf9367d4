/*
 * Singleton with no members of its own beyond the base class.
 */
using UnityEngine;

public class PopupManager : Singleton<PopupManager>
{
}
