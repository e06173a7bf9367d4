/*
 * instance finds an existing T or creates a GameObject carrying one; Awake keeps the first across
 * scene loads and destroys any later duplicate's GameObject.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		if (_instance == null || _instance == this)
		{
			_instance = this as T;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
