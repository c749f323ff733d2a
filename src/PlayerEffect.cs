/*
 * Singleton, set in Awake. Each Show method plays one clip and shows an effect object for a fixed
 * real-time span. ShowSkill also restarts its own timer and tweens the car to x 0 and back.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class PlayerEffect : MonoBehaviour
{
    public static PlayerEffect Instance;
    public GameObject repair;
    public GameObject money;
    public GameObject crash;
    public GameObject oil;
    public GameObject skill;

    public AudioSource asource;
    public AudioClip repairClip;
    public AudioClip skillClip;
    public AudioClip moneyClip;
    public AudioClip goldClip;
    public AudioClip crashClip;
    public AudioClip oilClip;
    Coroutine skillShow;

    private void Awake()
    {
        Instance = this;
    }

    public void ShowGetMoney(int i)
    {
        // Exactly 100 plays moneyClip; any other amount plays goldClip, with the same effect
        // object.
        if (i == 100)
        {
            asource.PlayOneShot(moneyClip);
        }
        else
        {
            asource.PlayOneShot(goldClip);
        }
        // Overlapping calls each run their own coroutine, and the first to finish hides the shared
        // object.
        StartCoroutine(ShowEffect(money, 0.667f)); ;
    }

    public void ShowRepair()
    {
        asource.PlayOneShot(repairClip);
        StartCoroutine(ShowEffect(repair, 0.758f));
    }

    public void ShowOil()
    {
        asource.PlayOneShot(oilClip);
        StartCoroutine(ShowEffect(oil, 0.666f));
    }

    public void ShowCrash()
    {
        asource.PlayOneShot(crashClip);
        StartCoroutine(ShowEffect(crash, 0.166f));
    }

    public void ShowSkill(int time)
    {
        asource.PlayOneShot(skillClip);
        // Stopping the earlier skill coroutine keeps its timer from hiding the new effect early.
        if (skillShow != null) StopCoroutine(skillShow);
        skillShow = StartCoroutine(ShowEffect(skill, time));
        //车身移动
        Sequence m_Seq = DOTween.Sequence();
        // x is read at call time, so a call during a running sequence returns to wherever the car
        // is now.
        float x = transform.position.x;
        var m_Tween1 = transform.DOMoveX(0, 0.5f).SetEase(Ease.OutCubic);
        m_Seq.Append(m_Tween1);
        // Timeline: 0.5 s to x 0, a wait of time − 3 s, then 1 s back. For time 5: wait 2 s and
        // finish at 3.5 s. For time 3 or less there is no wait.
        if (time > 3)
        {
            m_Seq.AppendInterval(time - 3);
        }
        var m_Tween2 = transform.DOMoveX(x, 1);
        m_Seq.Append(m_Tween2);
    }

    IEnumerator ShowEffect(GameObject obj, float time)
    {
        obj.SetActive(true);
        // Real time, so effects end on schedule even while the hit pause holds time scale at 0.
        yield return new WaitForSecondsRealtime(time);
        obj.SetActive(false);
    }
}
