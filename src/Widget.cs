/*
 * Base for screens: Show and Hide switch the GameObject active, which triggers OnEnable, where
 * wDashboardScreen and wZwagBagScreen refresh.
 */
using UnityEngine;

public abstract class Widget : MonoBehaviour
{
	public WidgetNames Name;

	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}

	public abstract void Init();

	public abstract void Reset();

	public abstract void UpdateWidget();
}
