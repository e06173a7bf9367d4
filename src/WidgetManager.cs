using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// The stack's top is index 0; Push inserts there and Pop removes it.
/// </summary>
public class WidgetManager : Singleton<WidgetManager>
{
    public List<Widget> m_stack;            // List of my active widgets
    public Transform m_parent;       // Keep track of the parent node i'm attaching my widgets do

    protected override void Awake()
    {
        base.Awake();
        // Needs an object tagged "parent" in the scene, or reading transform throws.
        m_parent = GameObject.FindGameObjectWithTag("parent").transform;
    }

    // Use this for initialization
	void Start () 
    {
        // m_stack stays null until Start, so Push or Pop before then fails.
        m_stack = new List<Widget>();
        Push(WidgetNames.HomeUI);
	}

    public void Pop(bool show = true)
    {
        lock (m_stack)
        {
            if (m_stack.Count < 1)
                return;

            // Shows the next widget before removing the top; with show false it stays hidden.
            if (show && m_stack.Count > 1)
                m_stack[1].Show();

            Widget widget = m_stack[0];
            //Now that the widget has been freed, lets drop him from the stack
            Destroy(widget.gameObject);
            m_stack.RemoveAt(0);
        }
    }

    public void Push(WidgetNames id, bool lastActive = false)
    {
        // With lastActive true the current top stays visible, as for an overlay loader.
        if(m_stack.Count >= 1 && !lastActive)
            m_stack[0].Hide();

        // The prefab must exist at Resources/widgets/<enum name> and carry a Widget component.
        var o = Instantiate(Resources.Load("widgets/" + id.ToString())) as GameObject;
        Widget widget = o.GetComponent<Widget>();
        //Parent it to that parent i was talking about
        o.transform.SetParent(m_parent, false);
        widget.Init();
        // Init runs before the insert, so during Init m_stack[0] is still the previous top.
        m_stack.Insert(0, widget);
    }

    public bool IfTopIsHome()
    {
        // Throws on an empty stack.
        if (m_stack[0].Name == WidgetNames.HomeUI || m_stack[0].Name == WidgetNames.LoginUI || m_stack[0].Name == WidgetNames.RegisterationUI)
            return true;
        else
            return false;
    }

    /// <summary>
    /// This method Just unwinds whole stack. This should ONLY be called if we're going back to the home screen
    /// </summary>
    public void UnWindStack()
    {
        foreach(Widget w in m_stack)
            Destroy(w.gameObject);
        m_stack.Clear();
    }

    public void UnWindStackTillGameObject(String GameObjectName)
    {
        // There is no increment because RemoveAt shifts the next widget to i. If no name matches,
        // the whole stack is emptied.
        for (int i = 0; i < m_stack.Count;)
        {
            if (m_stack[i].gameObject.name.Contains(GameObjectName))
            {
                m_stack[i].Show();
                break;
            }
            Destroy(m_stack[i].gameObject);
            m_stack.RemoveAt(i);
        }
    }

    //This method is used to pop all loaders
    public void PopAllLoaders()
    {
        lock(m_stack)
        {
            // Only consecutive loaders at the top are removed; i-- keeps the index at 0, and the
            // first non-loader ends the loop.
            for(int i = 0; i < m_stack.Count; i++)
            {
                if (m_stack[i].gameObject.name.Contains("Loader"))
                {
                    Destroy(m_stack[i].gameObject);
                    m_stack.RemoveAt(i);
                    i--;
                }
                else break;
            }
        }
    }
}
