using UnityEngine;

/// <summary>
/// One instance of T for the whole game: the one a scene brings, or a new one made on first use.
/// It is kept across scene loads, and a second copy that a later scene brings destroys itself.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	static T instance;

	public static T GetInstance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<T> ();
				if (instance == null) {
					instance = new GameObject (typeof(T).Name).AddComponent<T> ();
				}
				DontDestroyOnLoad (instance.gameObject);
			}
			return instance;
		}
	}

	protected virtual void Awake () {
		if (instance == null) {
			instance = this as T;
			DontDestroyOnLoad (gameObject);
		} else if (instance != this) {
			Destroy (gameObject);
		}
	}
}
