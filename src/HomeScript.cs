/*
 * Each of three buttons pushes its own widget through the WidgetManager singleton, passing false.
 * The Widget overrides Init, Reset and UpdateWidget do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Home screen: opens Login, Registration and the tutorial.
/// </summary>
public class HomeScript : Widget {

	[SerializeField]
	private Button LoginButton;

	[SerializeField]
	private Button RegisterButton;

	[SerializeField]
	private Button TutorialButton;

	void Awake()
	{
		// Awake wires the buttons before any Start runs, so all three fields must be set in the
		// Inspector.
		LoginButton.onClick.AddListener(OnLoginButtonClick);
		RegisterButton.onClick.AddListener(OnRegisterButtonClick);
		TutorialButton.onClick.AddListener(OnTutorialButtonClick);
	}

	void OnDestroy()
	{
		// RemoveListener matches by method, so each line must name the same handler that Awake
		// added.
		LoginButton.onClick.RemoveListener(OnLoginButtonClick);
		RegisterButton.onClick.RemoveListener(OnRegisterButtonClick);
		TutorialButton.onClick.RemoveListener(OnTutorialButtonClick);
	}

	// Use this for initialization
	void Start () {
	
	}

	private void OnLoginButtonClick()
	{
		Debug.Log("OnLoginButtonClick Called");
		Singleton<WidgetManager>.instance.Push(WidgetNames.LoginUI, false);
	}

	private void OnRegisterButtonClick()
	{
		Debug.Log("OnRegisterButtonClick Called");
		Singleton<WidgetManager>.instance.Push(WidgetNames.RegisterationUI, false);
	}

	private void OnTutorialButtonClick()
	{
		Debug.Log("OnTutorialButtonClick Called");
		Singleton<WidgetManager>.instance.Push(WidgetNames.TutorialUI, false);
	}

	public override void Init ()
	{
	
	}
	
	public override void Reset ()
	{
	
	}
	
	public override void UpdateWidget ()
	{
	
	}
}
