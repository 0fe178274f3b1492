/*
 * Moves from the start screen into the game: StartGame waits one frame, then loads scene 1 on top
 * of the current one. On the next active-scene change, the splash image and camera are hidden.
 * LoadStartScene replaces everything with scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStart : MonoBehaviour
{
    [SerializeField] GameObject splashImageGameObject;
    [SerializeField] GameObject cameraObject;

    public void StartGame()
    {
        StartCoroutine(StartGameCoroutine());
    }

    public void LoadStartScene()
    {
        SceneManager.LoadScene(0);
    }

    public void LoadMainScene()
    {
        SceneManager.activeSceneChanged += ActiveSceneChanged;
        SceneManager.LoadScene(1, LoadSceneMode.Additive);
    }

    void ActiveSceneChanged(Scene a, Scene b)
    {
        // Unsubscribes first so the handler runs once per LoadMainScene call.
        SceneManager.activeSceneChanged -= ActiveSceneChanged;
        SetEplashScreenActive(false);
    }

    IEnumerator StartGameCoroutine()
    {
        yield return null;
        LoadMainScene();
    }

    public void SetEplashScreenActive(bool value)
    {
        // Only the splash reference is checked, yet the camera is toggled with it.
        if (splashImageGameObject != null)
        {
            splashImageGameObject.SetActive(value);
            cameraObject.SetActive(value);
        }
    }
}
