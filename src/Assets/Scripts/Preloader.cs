using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Load next scene
/// Main
/// </summary>
public class Preloader : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
		SceneManager.LoadScene(1);
	}
}
