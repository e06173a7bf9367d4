using UnityEngine;

//Puppet class to test game screen ONLY!
public class StartTest : MonoBehaviour 
{
	// Use this for initialization
	 void Start ()
     {
         // Only when widgets already exist: the list is cleared without destroying them and
         // rebound to this scene's "parent". Dashboard is pushed last, so it ends up on top.
         if (Singleton<WidgetManager>.instance.m_stack.Count > 0)
         {
             Singleton<WidgetManager>.instance.m_stack.Clear();
             Singleton<WidgetManager>.instance.m_parent = GameObject.FindGameObjectWithTag("parent").transform;
             Singleton<WidgetManager>.instance.Push(WidgetNames.HomeUI);
             Singleton<WidgetManager>.instance.Push(WidgetNames.DashboardUI);
         }
         
     }
	
	
}
