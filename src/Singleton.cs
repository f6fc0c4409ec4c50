/*
 * Lazily gets the one T: first it looks for one in the scene, and if none exists it creates a
 * "(singleton) T" GameObject that survives scene loads.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;
	private static object _lock = new object();
	private static bool applicationIsQuitting = false;

	public static T Instance
	{
		get
		{
			if (applicationIsQuitting) {
				return null;
			}

			lock (_lock) {
				if (_instance == null){
					_instance = (T)FindObjectOfType(typeof(T));

					// With several found, the first found is returned and nothing is created.
					if(FindObjectsOfType(typeof(T)).Length > 1){
						return _instance;
					}
					if (_instance == null) {
						var obj = new GameObject ();
						_instance = obj.AddComponent<T> ();
						obj.name = "(singleton) " + typeof(T).ToString ();
						DontDestroyOnLoad(obj);
					}
				}
				return _instance;
			}
		}
	}

	public void OnDestroy() {
		// The flag is static per T, so after any such component is destroyed, Instance returns
		// null for good.
		applicationIsQuitting = true;
	}
}
