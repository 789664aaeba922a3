/*
 * Button handler that loads the scene at build index 1.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class LoadScene: MonoBehaviour
{
    public void Load()
    {
        SceneManager.LoadScene(1);
    }
}
