/*
 * Each time the screen becomes active, it sets the safe-house indicator sprite from the current
 * game's userState.safeHouseActivated, so GameManager.CurrentGame must be set before the screen
 * shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class wZwagBagScreen : Widget
{
	public Image SafeHouseIndicator;
	public Sprite ActiveSafeHouse;
	public Sprite DisabledSafeHouse;

	void OnEnable()
	{
		if(Singleton<GameManager>.instance.CurrentGame.userState.safeHouseActivated)
			SafeHouseIndicator.sprite = ActiveSafeHouse;
		else
			SafeHouseIndicator.sprite = DisabledSafeHouse;
	}

	#region implemented abstract members of Widget
	public override void Init ()
	{
	}
	public override void Reset ()
	{
	}
	public override void UpdateWidget ()
	{
	}
	#endregion
}
