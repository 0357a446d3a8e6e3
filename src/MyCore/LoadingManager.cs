/*
 * Switches to the Loading scene, then one frame later starts loading the target scene in the
 * background with activation held back. The operation is exposed in m_AsyncOper.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

namespace MyCore
{
    public class LoadingManager : UnitySingleton<LoadingManager>
    {
        public AsyncOperation m_AsyncOper;

        public void Loading(string sceneName)
        {
            m_AsyncOper = null;
            if (SceneManager.GetActiveScene().name != "Loading")
            {
                SceneManager.LoadScene("Loading");
            }

            StartCoroutine(Load(sceneName));
        }

        IEnumerator Load(string sceneName)
        {
            // Waiting one frame lets the switch to Loading, which Unity completes on the next
            // frame, happen before the async load starts. m_AsyncOper is null until then.
            yield return null;
            m_AsyncOper = SceneManager.LoadSceneAsync(sceneName);
            // With activation off, the load stops at 0.9 progress and the scene is not shown until
            // allowSceneActivation is set to true.
            m_AsyncOper.allowSceneActivation = false;
            yield break;
        }
    }
}
