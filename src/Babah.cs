/*
 * Drag-and-release blast: after buttonOn the object follows the pointer with its two rings shown,
 * and on mouse release babah plays the effects, destroys tagged fish overlapping its
 * CircleCollider2D, drops a skeleton sprite from each spot and reports a reward to the UI manager.
 * The ring rotation runs every physics step whatever the state, while pointer following and the
 * release check run in Update. Skeleton coroutines move their sprites downward until they pass a
 * distance set by the screen's bottom edge and then destroy them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Babah : MonoBehaviour
{
    [SerializeField]
    float speedRotationIn = 1.8f, speedRotationOut = 1.9f;
    [SerializeField]
    int maxCount = 100;
    [SerializeField]
    float timeExplosion = 1f;
    [SerializeField]
    float skeletonSpeed = 10f;
    [SerializeField]
    float vibrationDist, vibrationSpeed;

    [SerializeField]
    UIManagerScript UIManager;
    [SerializeField]
    GameObject[] skeletons;

    [SerializeField]
    ParticleSystem explosion;
    [SerializeField]
    ParticleSystem boomText;

    [SerializeField]
    Transform inCircle;
    [SerializeField]
    Transform outCirle;
    [SerializeField]
    AudioClip sound;
    float _radius = 1f;

    /// <summary>
    /// Set by buttonOn and cleared on mouse release; while true the blast follows the pointer each
    /// frame.
    /// </summary>
    bool onMouseButtonFlag;
    /// <summary>
    /// World y of the screen's bottom edge, read once in Awake; translateStraight uses its
    /// magnitude to decide when a skeleton is removed.
    /// </summary>
    float downBorder;
    public float radius
    {
        get { return _radius; }
        set 
        {
            _radius = value;
            changeRadius(value);
        }
    }
    void Awake()
    {
        downBorder =
            Camera.main.ViewportToWorldPoint(new Vector2(0, 0)).y;
    }

    void changeRadius(float r)
    {
        // The scale is multiplied rather than set, so assignments compound: setting radius to 2
        // twice leaves the object at four times its starting scale.
        gameObject.transform.localScale *=r;
        explosion.gameObject.transform.localScale *= r;
    }

    /// <summary>
    /// Waits in unscaled time, so the delay runs even while Time.timeScale is zero; reverse mirrors
    /// the skeleton on x to match a fish that faced the other way.
    /// </summary>
    IEnumerator skeletonsDown(int type,Vector3 startPosition,float skeletonLevitationTime,float speed,bool reverse = false)
    {
        yield return new WaitForSecondsRealtime(skeletonLevitationTime);
        var obj = Instantiate(skeletons[type]);
        if (reverse)
        {
            var scale = obj.transform.localScale;
            obj.transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
        }
        obj.GetComponent<SpriteRenderer>().enabled = true;

        obj.transform.position = startPosition;

        StartCoroutine(translateStraight(obj.transform, type, Vector3.down, speed));
    }

    /// <summary>
    /// Variant with no delay or mirroring that adds the side-to-side vibration on top of the fall.
    /// </summary>
    void skeletonsDown(int type, Vector3 startPosition, float speed)
    {
        var obj = Instantiate(skeletons[type]);
        obj.GetComponent<SpriteRenderer>().enabled = true;

        obj.transform.position = startPosition;
        StartCoroutine(vibration(obj.transform));
        StartCoroutine(translateStraight(obj.transform, type, Vector3.down, speed));
    }

    IEnumerator translateStraight(Transform obj, int type, Vector3 direction, float speed)
    {
        var dist = Mathf.Abs(downBorder * 1.2f);
        // Down plus a random sideways drift of 0.2 to 0.3 to the left or right, all scaled by
        // speed; with speed 10 a skeleton moves 10 units down and 2 to 3 units sideways per
        // second.
        var translation = (direction + new Vector3(UnityEngine.Random.Range(0.2f, 0.3f) * (UnityEngine.Random.Range(0, 2) == 1 ? 1 : -1), 0f, 0f)) * speed;
        // Runs until the object's y is farther from zero than 1.2 times the bottom edge's distance
        // from zero, then the object is destroyed.
        while (Mathf.Abs(obj.position.y) < dist)
        {
            obj.Translate(translation * Time.deltaTime);

            yield return new WaitForEndOfFrame();
        }

        Destroy(obj.gameObject);
    }

    IEnumerator vibration(Transform obj)
    {
        // The starting side is random, and it is negated before the first run, so the first push
        // goes the opposite way.
        Vector3 direction = ((UnityEngine.Random.Range(1, 3) == 1) ? Vector3.right : Vector3.left) * vibrationSpeed;
        while(true)
        {
            direction *= -1;
        
            int count = 32;

            // Moves for 32 frames one way, then pauses for vibrationDist times the last frame time
            // in seconds before reversing.
            while (count > 0)
            {
                count--;
                // A destroyed object compares equal to null under Unity's rules, which ends this
                // loop once translateStraight has removed the skeleton.
                if (obj == null)
                    yield break;
                obj.Translate(direction * Time.deltaTime);

                yield return new WaitForEndOfFrame();
            }                

            yield return new WaitForSeconds(vibrationDist * Time.deltaTime);
        }

    }

    void babah()
    {
        StartCoroutine(particlePlay(timeExplosion));

        SoundManager.instance.PlaySingle(sound);
        if (Saver.isVibration == false)
        {
            Handheld.Vibrate();
        }

        var arr = new Collider2D[maxCount];
        // Collects up to maxCount colliders overlapping this object's circle; any beyond that
        // count are not seen in this blast.
        var colCount = Physics2D.OverlapCollider(gameObject.GetComponent<CircleCollider2D>(), new ContactFilter2D(), arr);

        var killCount = 0;
        for (int i = 0; i < colCount; i++)
        {
            if (arr[i].gameObject.tag == "MayBeBabah"
                || arr[i].gameObject.tag == "ElectroFish"
                || arr[i].gameObject.tag == "ToxinFish"
                || arr[i].gameObject.tag == "IceFish"
                || arr[i].gameObject.tag == "FireFish")
            {


                arr[i].gameObject.tag = "Untagged";
                var isMirrored = arr[i].gameObject.transform.localScale.x < 0;
                // Destroy takes effect at the end of the frame, so the position read on the next
                // line is still valid.
                Destroy(arr[i].gameObject);
                // The integer Range excludes its maximum, so the type is 0 to 3 and skeletons
                // needs at least four entries.
                StartCoroutine(skeletonsDown(UnityEngine.Random.Range(0,4), arr[i].gameObject.transform.position, 0.1f, skeletonSpeed, isMirrored));

                killCount += 1;
            }
        }
        // The reward grows with the square of the kill count and is capped at 150: no kills give
        // 0, one gives 30, two give 120, and three or more give 150.
        var addMoney = Mathf.Clamp(30 * (killCount * killCount),0,150);
        UIManager.showAddMoney(addMoney, inCircle.position);
        // The voiced amount is capped at 7, so any blast with at least one kill passes 7.
        UIManager.voiceAddMoney(Mathf.Clamp(addMoney,0,7),0.2f);
    }

    IEnumerator particlePlay(float timeAfterStopParticle = 1f)
    {
        explosion.Play();
        boomText.Play();

        // Waits for the timeExplosion field in unscaled time before stopping both systems.
        yield return new WaitForSecondsRealtime(timeExplosion);

        explosion.Stop();
        boomText.Stop();
    }
    void FixedUpdate()
    {
        // The rings turn a fixed number of degrees per physics step, so their speed follows the
        // fixed timestep rather than the frame rate; they spin in opposite directions.
        inCircle.Rotate(new Vector3(0, 0, speedRotationIn));
        outCirle.Rotate(new Vector3(0, 0, -speedRotationOut));
    }
    void Update()
    {
        if (onMouseButtonFlag)
        {
            // Adding 10 to z places the point 10 units in front of the camera instead of on its
            // near plane.
            gameObject.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 10));
            inCircle.gameObject.SetActive(true);
            outCirle.gameObject.SetActive(true);
            if (Input.GetMouseButtonUp(0))
            {
                onMouseButtonFlag = false;
                // The flag is cleared before the blast, so one release triggers it only once.
                babah();
                inCircle.gameObject.SetActive(false);
                outCirle.gameObject.SetActive(false);
            }
        }



    }
    public void buttonOn()
    {
        onMouseButtonFlag = true;
    }
}
