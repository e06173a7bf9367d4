/*
 * Shows a rewards screen whose stat and score text fields are assigned in the inspector. Of its
 * three buttons, only Back changes the screen, popping it from the WidgetManager stack.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class wRewardsScreen : Widget
{
	#region Serialized Fields
	[SerializeField]
	private Text MissionsCompletedText;
	
	[SerializeField]
	private Text ZombiesKilledText;
	
	[SerializeField]
	private Text TimeSurvivedText;
	
	[SerializeField]
	private Text OriginalZombieText;
	
	[SerializeField]
	private Text HumansInfectedText;
	
	[SerializeField]
	private Text ZombieSlayersInfectedText;
	
	[SerializeField]
	private Text TotalScore1;
	
	[SerializeField]
	private Text TotalScore2;
	
	[SerializeField]
	private Button ScoreConversionButton;
	
	[SerializeField]
	private Button ReloadButton;
	
	[SerializeField]
	private Button BackButton;
	#endregion

	/// <summary>
	/// Listeners added here are removed one for one in OnDestroy, so keep both lists matching when
	/// buttons change.
	/// </summary>
	void Awake() {
		ScoreConversionButton.onClick.AddListener(OnScoreConversionButtonClick);
		ReloadButton.onClick.AddListener(OnReloadButtonClick);
		BackButton.onClick.AddListener(OnBackButtonClick);
	}
	
	void OnDestroy() {
		ScoreConversionButton.onClick.RemoveListener(OnScoreConversionButtonClick);
		ReloadButton.onClick.RemoveListener(OnReloadButtonClick);
		BackButton.onClick.RemoveListener(OnBackButtonClick);
	}
	
	void OnScoreConversionButtonClick()
	{
		Debug.Log("OnScoreConversionButtonClick");
	}
	
	void OnReloadButtonClick()
	{
		Debug.Log("OnReloadButtonClick");
	}
	
	void OnBackButtonClick()
	{
		Debug.Log("OnBackButtonClick");
		// Pops the top widget, returning to the screen that was under this one.
		Singleton<WidgetManager>.instance.Pop(true);
	}
	
	#region implemented abstract members of Widget
	/// <summary>
	/// The abstract Widget members are empty here, so nothing is initialised, reset or refreshed
	/// through them.
	/// </summary>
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
