/*
 * Runs the startup load as one coroutine on a single kept instance. The listed scenes load
 * additively one after another, then the object pool manager and then the particle manager are
 * started and polled each frame until each reports exactly 1. Progress goes through the static
 * LoadingPercentage, with scenes filling 0 to 0.5, object pools 0.5 to 0.75 and particles 0.75 to
 * 1. StartLoading needs Awake to have stored the instance, and the scene list is emptied as it
 * loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameLoaderManager : MonoBehaviour
{
    public const float loadingBarPercentag = 0.5f;

    // singleton
    static GameLoaderManager    m_instance = null;

    [SerializeField]
    List<string> m_scenesToLoad = new List<string>();

	float m_loadingPercentage   =   0.0f;
    public static float LoadingPercentage
    {
		get
		{
			return m_instance.m_loadingPercentage;
		}
		set
		{
            // if this is a new value
			if (m_instance.m_loadingPercentage != value)
            {
                // Only a changed value reaches the UI. Each change sets the state to Loading,
                // shows the loading screen and passes half the value to the bar, so a full load of
                // 1 shows as 0.5.
                m_instance.m_loadingPercentage = value;
                if (GenericUIManager.Exists)
                {
                    GenericUIManager.State = MainGameController.EState.Loading;
                    GenericUIManager.GetLoadingScreen().Show();
                    GenericUIManager.GetLoadingScreen().ChangeProgressBar(loadingBarPercentag * value);
                }
            }
        }
    }

    public static bool Exists
    {
        get
        {
            return m_instance != null;
        }
    }

    void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
        }
        else if (m_instance != this)
        {
            Destroy(this.gameObject);
            Debug.LogError("Duplicate " + name + " has been deleted!");

        }
    }

    #region Initialization
    public static void StartLoading()
    {
        m_instance.StartCoroutine(m_instance.Load());
    }

    public IEnumerator Load()
    {
        LoadingPercentage = 0;

        int numScenes = m_scenesToLoad.Count;
        int i = 0;
        while (m_scenesToLoad.Count > 0)
        {
            AsyncOperation aop = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(m_scenesToLoad[0], UnityEngine.SceneManagement.LoadSceneMode.Additive);
			aop.allowSceneActivation = true;

			while(aop.isDone == false && aop.progress <1)
			{
				yield return new WaitForSeconds(Time.deltaTime);
				
				// With two scenes and the first at async progress 0.5, this gives (0 + 0.25) / 2 *
				// 0.5 = 0.0625. The first scene reaches 0.25 after its removal below, and an empty
				// list never divides by zero because the loop does not run.
				LoadingPercentage = (i + (loadingBarPercentag * aop.progress)) / numScenes * loadingBarPercentag;
			}
			
			LoadingPercentage = (i + loadingBarPercentag) / numScenes * loadingBarPercentag;
			
			yield return new WaitForEndOfFrame();

            m_scenesToLoad.RemoveAt(0);
            LoadingPercentage = (i + 1f) / numScenes * loadingBarPercentag;
            ++i;
        }

        ObjectPoolManager.StartLoading();
        while(ObjectPoolManager.ManagerLoadingProgress != 1)
        {
            LoadingPercentage = loadingBarPercentag + ObjectPoolManager.ManagerLoadingProgress * 0.25f;
            yield return null;
        }

        ParticleManager.StartLoading();
        while (ParticleManager.ManagerLoadingProgress != 1)
        {
            LoadingPercentage = 0.75f + ParticleManager.ManagerLoadingProgress * 0.25f;
            yield return null;
        }

        LoadingPercentage = 1.0f;

        // Removes only this component, not its GameObject.
        Destroy(this);
    }
    #endregion
}
