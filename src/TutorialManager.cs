using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Leaves the Tutorial scene: to the chapter map when the tutorial was opened from it, else to
/// the title.
/// </summary>
public class TutorialManager : MonoBehaviour {

	public void TutorialGameStart () {
		if (!Singleton<DataBase>.GetInstance.isMainTutorialGo) {
			Singleton<DataBase>.GetInstance.isMainTutorialGo = true;
			SceneManager.LoadScene ("List");
		} else {
			SceneManager.LoadScene ("Main");
		}
	}

	public void GoMainScene () {
		Singleton<DataBase>.GetInstance.isMainTutorialGo = true;
		SceneManager.LoadScene ("Main");
	}
}
