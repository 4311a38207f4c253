using UnityEngine;

/// <summary>
/// Base of the game's managers. Instance finds the live component, or creates a GameObject carrying
/// it; managers that must outlive a scene call DontDestroyOnLoad themselves in OnAwake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance_;

	public static T Instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = (T)FindObjectOfType(typeof(T));
				if (instance_ == null)
				{
					instance_ = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance_;
		}
	}

	/// <summary>Whether the manager is alive; never creates it.</summary>
	public static bool IsExist()
	{
		return instance_ != null || FindObjectOfType(typeof(T)) != null;
	}

	void Awake()
	{
		if (instance_ == null)
		{
			instance_ = this as T;
		}
		OnAwake();
	}

	protected virtual void OnAwake()
	{
	}
}
