using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Kept scene loader. The first load of the Menu runs behind the scrolling wave; every later load
/// runs behind the wave that slides in before and out after.
/// </summary>
public class AsyncLoad : MonoBehaviour
{
    public static AsyncLoad instance;

    [SerializeField] private WaveMover firstWave;
    [SerializeField] private WaveMover2 wave;

    // The Preloader is scene 0 of the build list, so Menu, Map and MainScene follow it.
    private const int firstGameScene = 1;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    public IEnumerator FirstLoadScene()
    {
        firstWave.isMove = true;
        yield return SceneManager.LoadSceneAsync(firstGameScene);
        firstWave.isLoaded = true;
    }

    /// <summary>
    /// Loads scene i of 0 Menu, 1 Map, 2 MainScene.
    /// </summary>
    public void LoadButton(int i)
    {
        StartCoroutine(load(i));
    }

    private IEnumerator load(int i)
    {
        yield return wave.move(true);
        // A scene left paused comes back running; the MainScene pauses itself again in Awake.
        Time.timeScale = 1;
        yield return SceneManager.LoadSceneAsync(firstGameScene + i);
        yield return wave.move(false);
    }
}
