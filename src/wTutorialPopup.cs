using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial popup with only a close action.
/// </summary>
public class wTutorialPopup : Widget
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void OnCloseButtonClick()
	{
		// Closing pops just this popup, which returns to the screen underneath.
		Singleton<WidgetManager>.instance.Pop (true);
	}

	#region Overrides

	public override void Init() 
	{
	}

	public override void Reset() 
	{
	}

	public override void UpdateWidget() 
	{
	}

	#endregion
}
