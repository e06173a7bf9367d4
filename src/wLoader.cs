/*
 * Works as a timed busy overlay: 18 seconds after Start it pops all loaders and clears the
 * connection manager's IsConnecting flag, whether or not the work finished.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class wLoader : Widget {

	void Start()
	{
		// The method is looked up by its string name, so renaming KillMe silently stops the
		// timeout.
		Invoke ("KillMe", 18f);
	}

	void KillMe()
	{
		Singleton<WidgetManager>.instance.PopAllLoaders ();
		Singleton<ConnectionManager> .instance.IsConnecting= false;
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
