/*
 * Runs one of five boost tutorials chosen by startTutor. Index n ties together description[n],
 * boost[n], the button left unblocked by shadowController and, for all but heinz,
 * dataController.boostCont[n]. Each tutorial disables the pause button, freezes time and sets the
 * boost's saved count so it can be used. It then loops a finger animation toward the boost button
 * until the player's state shows the boost fired. Afterwards it restores time and the pause button
 * and clears UIManager.isTutorActive. It sets the saved count to the old count plus 4 or to the
 * old count, depending on Saver.tutorBoost(n), then calls Saver.tutorBoost(n, true).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoostTutor : MonoBehaviour
{
    [SerializeField]
    UIManagerScript UIManager;
    [SerializeField]
    Transform target;
    [SerializeField]
    Transform finger;
    [SerializeField]
    Transform[] boost;
    [SerializeField]
    ShadowController shadowController;
    [SerializeField]
    GameObject[] description;
    [SerializeField]
    Button pause;
    /// <summary>
    /// speed drives the finger and targetSpeed the target's glide. delay is the real-time pause on
    /// the button and delayLoop the real-time pause before each finger cycle.
    /// </summary>
    [SerializeField]
    float speed = 1f;
    [SerializeField]
    float targetSpeed = 1f;
    [SerializeField]
    float delay = 0.25f;
    [SerializeField]
    float delayLoop = 0.25f;

    /// <summary>
    /// Values outside 0–4 start nothing.
    /// </summary>
    public void startTutor(int i)
    {
        switch (i)
        {
            case 0:
                StartCoroutine(babah());
                break;
            case 1:
                StartCoroutine(steroid());
                break;
            case 2:
                StartCoroutine(godeMode());
                break;
            case 3:
                StartCoroutine(net());
                break;
            case 4:
                StartCoroutine(heinz());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Lerps from the start position by t, which grows by unscaled frame time × localSpeed per
    /// step, so speed 1 takes about one second. It stops once t reaches 0.99, leaving the object at
    /// least 99% of the way to target. Waiting in real time lets it run while Time.timeScale is 0.
    /// </summary>
    IEnumerator moveObjRealtime(Transform obj, Vector2 target, float localSpeed)
    {
        float t = 0f;
        Vector3 startPosition = obj.position;
        while (t < 0.99)
        {
            //если объекта нет - мы его удалили в другой корутине
            if (obj == null)
                yield break;

            t += Time.unscaledDeltaTime * localSpeed;
            obj.position = Vector2.Lerp(startPosition, target, t);
            yield return new WaitForSecondsRealtime(0.01f);
        }       
    }

    /// <summary>
    /// Works like moveObjRealtime, but each step waits in scaled time, so it only advances while
    /// the game is running; t still grows by unscaled time.
    /// </summary>
    IEnumerator moveObjNonRealtime(Transform obj, Vector2 target, float localSpeed)
    {
        float t = 0f;
        Vector3 startPosition = obj.position;
        while (t < 0.99)
        {
            //если объекта нет - мы его удалили в другой корутине
            if (obj == null)
                yield break;

            t += Time.unscaledDeltaTime * localSpeed;
            obj.position = Vector2.Lerp(startPosition, target, t);
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Watches the babah tutorial and keeps the saved count at 2 or more so the boost can be used,
    /// bumping it back whenever it has dropped to 1 between polls. The tutorial ends when target
    /// compares equal to null, as Unity reports for a destroyed object. StopAllCoroutines then ends
    /// every coroutine on this component, including the finger loop in babah.
    /// </summary>
    IEnumerator increaseBabah()
    {
        int oldCount = Saver.babah;
        if (Saver.babah < 2)
        {
            Saver.babah = 2;
        }

        while (target != null)
        {
            if (Saver.babah == 1)
            {
                Saver.babah++;
            }
            yield return new WaitForSecondsRealtime(0.05f);
        }

        //закрываем подсказки и открываем паузу
        finger.gameObject.SetActive(false);
        Time.timeScale = 1f;
        pause.enabled = true;
        UIManager.player.isGodMode = false;
        description[0].SetActive(false);
        UIManager.isTutorActive = false;

        //если первый раз - возвращаем на место, иначе добавляем прокачанное значение
        if (!Saver.tutorBoost(0))
        {
            Saver.babah = oldCount + 4;
        }
        else
        {
            Saver.babah = oldCount;
        }
        Saver.tutorBoost(0, true);
        //включаем кнопку
        UIManager.dataController.boostCont[0].enabled = true;
        //останавливаем все
        StopAllCoroutines();
    }

    IEnumerator babah()
    {
        pause.enabled = false; //отключаем паузу

        StartCoroutine(increaseBabah());

        //активируем финаш
        target.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);

        //анимации

        yield return moveObjNonRealtime(target, new Vector3(-2, 0, 0), targetSpeed);

        // Time is frozen only after the target has glided to (-2, 0) with scaled waits. From here
        // the finger shows a drag from (0, -2) to the boost button and on to the target.
        Time.timeScale = 0f;
        description[0].SetActive(true);
        shadowController.blockAll();
        shadowController.unblockOneButton(0);
        //tutorial


        while (target != null)
        {
            yield return new WaitForSecondsRealtime(delayLoop);


            finger.position = new Vector3(0, -2, 0);
            finger.gameObject.SetActive(true);
            fingerBackActions();
            yield return moveObjRealtime(finger, boost[0].position, speed);
            fingerActions();
            yield return new WaitForSecondsRealtime(delay);
            yield return moveObjRealtime(finger, target.position, speed);
            fingerBackActions();
            yield return new WaitForSecondsRealtime(delay);

            finger.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Scale 1 marks the finger pressed on a button; fingerBackActions' 1.2 marks it lifted.
    /// </summary>
    void fingerActions()
    {
        finger.localScale = Vector3.one;
    }

    void fingerBackActions()
    {
        finger.localScale = new Vector3(1.2f, 1.2f, 1.2f);
    }

    /// <summary>
    /// Sets the count to exactly one use, then waits until the player's energyInc no longer equals
    /// Saver.playerEnergyInc. The condition is checked only after each full finger cycle, so time
    /// stays frozen until the current animation finishes. After the boost stops being active, the
    /// player's spendEnergeJump is reset to its saved value and the heinz text is re-enabled.
    /// </summary>
    public IEnumerator heinz()
    {
        int oldCount = Saver.heinz;
        Saver.heinz = 0;
        Time.timeScale = 0f;
        pause.enabled = false;
        Saver.heinz = 1;
        shadowController.blockAll();
        shadowController.unblockOneButton(4);

        description[4].SetActive(true);

        while (UIManager.player.energyInc == Saver.playerEnergyInc)
        {
            yield return new WaitForSecondsRealtime(delayLoop);
            finger.position = new Vector3(-2, 0, 0);
            finger.gameObject.SetActive(true);
            fingerBackActions();
            yield return moveObjRealtime(finger, boost[4].position, speed);
            fingerActions();
            yield return new WaitForSecondsRealtime(delay);
            fingerBackActions();

            finger.gameObject.SetActive(false);
        }

        //выход
        Time.timeScale = 1f;
        pause.enabled = true;
        description[4].SetActive(false);
        UIManager.isTutorActive = false;

        //включить ускорение
        yield return new WaitWhile(() => UIManager.isBoostActiveNow);

        UIManager.player.spendEnergeJump = Saver.playerSpendEnergeJump;
        
        if (!Saver.tutorBoost(4))
        {
            Saver.heinz = oldCount + 4;
        }
        else
        {
            Saver.heinz = oldCount;
        }
        Saver.tutorBoost(4, true);
        shadowController.blockOrUnblockAll();
        UIManager.heinzText.enabled = true;

        yield return null;
    }


    /// <summary>
    /// Adds one use and loops until the player's spendEnergeJump differs from
    /// Saver.playerSpendEnergeJump. Once UIManager.isBoostActiveNow turns false, the player's value
    /// is reset to the saved one, so the change made during the tutorial is undone.
    /// </summary>
    public IEnumerator steroid()
    {
        int oldCount = Saver.steroid;
        Time.timeScale = 0f;
        pause.enabled = false;
        Saver.steroid++;
        shadowController.blockAll();
        shadowController.unblockOneButton(1);

        description[1].SetActive(true);

        while (UIManager.player.spendEnergeJump == Saver.playerSpendEnergeJump)
        {
            yield return new WaitForSecondsRealtime(delayLoop);
            finger.position = new Vector3(-2, 0, 0);
            finger.gameObject.SetActive(true);
            fingerBackActions();
            yield return moveObjRealtime(finger, boost[1].position, speed);
            fingerActions();
            yield return new WaitForSecondsRealtime(delay);
            fingerBackActions();

            finger.gameObject.SetActive(false);
        }

        //выход
        Time.timeScale = 1f;
        pause.enabled = true;
        description[1].SetActive(false);
        UIManager.isTutorActive = false;

        //включить ускорение
        yield return new WaitWhile(() => UIManager.isBoostActiveNow);

        UIManager.player.spendEnergeJump = Saver.playerSpendEnergeJump;
        
        if (!Saver.tutorBoost(1))
        {
            Saver.steroid = oldCount + 4;
        }
        else
        {
            Saver.steroid = oldCount;
        }
        Saver.tutorBoost(1, true);
        shadowController.blockOrUnblockAll();
        UIManager.dataController.boostCont[1].enabled = true;

        yield return null;
    }

    /// <summary>
    /// Waits one real second with the game still running before freezing it, then loops until
    /// player.isGodMode turns true.
    /// </summary>
    IEnumerator godeMode()
    {
        int oldCount = Saver.godeMode;
        pause.enabled = false;

        yield return new WaitForSecondsRealtime(1f);
        Time.timeScale = 0f;

        Saver.godeMode++;

        shadowController.blockAll();
        shadowController.unblockOneButton(2);
        description[2].SetActive(true);

        while (UIManager.player.isGodMode == false) //пока не включен режим бога
        {
            yield return new WaitForSecondsRealtime(delayLoop);
            finger.position = new Vector3(-2, 0, 0);
            finger.gameObject.SetActive(true);
            fingerBackActions();
            yield return moveObjRealtime(finger, boost[2].position, speed);
            fingerActions();
            yield return new WaitForSecondsRealtime(delay);
            fingerBackActions();

            finger.gameObject.SetActive(false); //удаляем анимацию, если условие выполнилось
        }

        //выход
        UIManager.isTutorActive = false;
        Time.timeScale = 1f;
        pause.enabled = true;
        description[2].SetActive(false);

        //добавляем и забираем лишнее
        if (!Saver.tutorBoost(2))
        {
            Saver.godeMode = oldCount + 4;
        }
        else
        {
            Saver.godeMode = oldCount;
        }
        Saver.tutorBoost(2, true);
        //включаем нашу кнопку
        UIManager.dataController.boostCont[2].enabled = true;
    }

    /// <summary>
    /// Also runs one real second before freezing. The finger loop ends when
    /// UIManager.isBoostActiveNow becomes true, and the finger is hidden on exit.
    /// </summary>
    IEnumerator net()
    {
        int oldCount = Saver.net;
        pause.enabled = false;

        yield return new WaitForSecondsRealtime(1f);
        Time.timeScale = 0f;

        Saver.net++;

        shadowController.blockAll();
        shadowController.unblockOneButton(3);
        description[3].SetActive(true);

        while (UIManager.isBoostActiveNow == false) //ожидаем активации ускорения
        {
            yield return new WaitForSecondsRealtime(delayLoop);
            finger.position = new Vector3(-2, 0, 0);
            finger.gameObject.SetActive(true);
            fingerBackActions();
            yield return moveObjRealtime(finger, boost[3].position, speed);
            fingerActions();
            yield return new WaitForSecondsRealtime(delay);
            fingerBackActions();

            finger.gameObject.SetActive(false);
        }

        //выход
        UIManager.isTutorActive = false;
        Time.timeScale = 1f;
        pause.enabled = true;
        description[3].SetActive(false);
        finger.gameObject.SetActive(false);

        //добавляем и забираем лишнее
        if (!Saver.tutorBoost(3))
        {
            Saver.net = oldCount + 4;
        }
        else
        {
            Saver.net = oldCount;
        }
        Saver.tutorBoost(3, true);
        //включаем нашу кнопку
        UIManager.dataController.boostCont[3].enabled = true;
    }
}
