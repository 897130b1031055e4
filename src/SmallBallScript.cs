/*
 * On LINK_MAP_SUCCESS each small ball waits a random 0.01 to 0.4 seconds, then hides its own mesh
 * and shows its child smallfireExplosionBase, so the balls burst at staggered times.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SmallBallScript : MonoBehaviour
{

    GameObject effectGO;

    // Start is called before the first frame update
    void Start()
    {
        CheckEffectGO();
        GameEventMgr.ins.RegisterEvent(GameEvents.LINK_MAP_SUCCESS, OnLINK_MAP_SUCCESS);
    }

    void OnLINK_MAP_SUCCESS(object param)
    {
        // The delay coroutine runs on this ball, so a ball destroyed before the delay ends never
        // explodes.
        StartCoroutine(DelayInvoke(() =>
                {
                    SetExplosion();
                }, Random.Range(0.01f, 0.4f)));
    }

    public void SetExplosion()
    {
        CheckEffectGO();
        this.GetComponent<MeshRenderer>().enabled = false;
        effectGO.SetActive(true);
    }
    public static IEnumerator DelayInvoke(System.Action action, float delaySecond)
    {
        yield return new WaitForSeconds(delaySecond);
        action.Invoke();
    }

    /// <summary>
    /// Removes the handler registered in Start when the ball is destroyed.
    /// </summary>
    void OnDestroy()
    {
        GameEventMgr.ins.UnRegisterEvent(GameEvents.LINK_MAP_SUCCESS, OnLINK_MAP_SUCCESS);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void CheckEffectGO()
    {
        if (effectGO == null)
        {
            effectGO = transform.Find("smallfireExplosionBase").gameObject;
        }
    }
}
