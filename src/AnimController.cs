/*
 * On every enable, plays the object's DOTweenPath tween in a sequence that ignores Time.timeScale,
 * then enables its Button once the path finishes.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

[RequireComponent(typeof(DOTweenPath))]
[RequireComponent(typeof(Button))]
public class AnimController : MonoBehaviour {

    private DOTweenPath path;
    private Button button;

    void OnEnable () {
        path = gameObject.GetComponent<DOTweenPath>();
        button = gameObject.GetComponent<Button>();

        Sequence q = DOTween.Sequence();
        q.SetUpdate(true);
        q.Append(path.GetTween());
        q.AppendCallback(() => {
            button.enabled = true;
        });
    }
}
