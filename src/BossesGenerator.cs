/*
 * Spawns up to four copies of prefabBoss as children while the level runs. Each coroutine polls
 * UIManager.curLevelProgress every 0.3 s, creates one boss the first time progress is below its
 * threshold (0.99, 0.75, 0.5 or 0.25), and then ends. If progress starts below several thresholds,
 * those bosses appear together.
 */
using System.Collections;
using UnityEngine;

public class BossesGenerator : MonoBehaviour
{
    [SerializeField] GameObject prefabBoss;
    UIManagerScript UIManager;
    bool flag = false;

    IEnumerator createCopy(float partOfTimer)
    {
        while (!flag)
        {
            if (UIManager.curLevelProgress() < partOfTimer)
            {
                Instantiate(prefabBoss, gameObject.transform);
                break;
            }
            else
            {
                yield return new WaitForSeconds(0.3f);
            }
        }
    }

    private void Start()
    {

        UIManager = GameObject.Find("UIManagerMainScene").GetComponent<UIManagerScript>();
        StartCoroutine(createCopy(0.99f));
        StartCoroutine(createCopy(0.75f));
        StartCoroutine(createCopy(0.5f));
        StartCoroutine(createCopy(0.25f));
    }
}
