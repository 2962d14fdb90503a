/*
 * Waits four seconds after the scene starts, then loads the scene named HomeScene.
 */
using UnityEngine;
using System.Collections;

public class LoadingController : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(LoadLevelByFade());
    }

    IEnumerator LoadLevelByFade()
    {
        yield return new WaitForSeconds(4f);
        Application.LoadLevel("HomeScene");
    }
}
