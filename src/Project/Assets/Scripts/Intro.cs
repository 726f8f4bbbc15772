/*
 * Runs the intro timing. 5.5 s after Awake the logo is hidden and the loading object shown, and 2
 * s later scene index 1 starts loading asynchronously, 7.5 s in all.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour
{
    public GameObject LoadingEnemyObject;
    public GameObject TelrolinLogoObject;

    void Awake()
    {
        Invoke("RunLoadingAnimation", 5.5f);
    }

    private void RunLoadingAnimation()
    {
        Invoke("RunLoadlLevel", 2.0f);
        TelrolinLogoObject.SetActive(false);
        LoadingEnemyObject.SetActive(true);
    }

    private void RunLoadlLevel()
    {
        StartCoroutine("LoadLevelThread");
    }

    private IEnumerator LoadLevelThread()
    {
        yield return SceneManager.LoadSceneAsync(1);
    }
}
