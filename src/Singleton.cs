using UnityEngine;

/// <summary>
/// Base of a manager that exists once. Instance makes it on first use (or after it was destroyed) on
/// a GameObject named after T, kept through scene loads so that its coroutines outlive the scenes.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	// --------------------------------------
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				instance = go.AddComponent<T>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}
}
