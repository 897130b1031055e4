/*
 * Drives one ball's visual states: a glow child that can be switched on and off, and an explosion
 * that replaces the mesh once the LINK_MAP_SUCCESS event arrives. Both effect children are found
 * by name and cached on first use. Each ball explodes after its own random delay, so a board of
 * balls does not burst all at once.
 */
using Shapes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallScript : MonoBehaviour
{
    GameObject effectGO;
    GameObject effectGO2;
    // Start is called before the first frame update
    void Start()
    {
        CheckEffectGO();
        GameEventMgr.ins.RegisterEvent(GameEvents.LINK_MAP_SUCCESS, OnLINK_MAP_SUCCESS);
    }

    private void OnLINK_MAP_SUCCESS(object param)
    {
        StartCoroutine(DelayInvoke(() =>
        {
            SetExplosion();
        }, UnityEngine.Random.Range(0.01f, 0.4f)));
    }

    public static IEnumerator DelayInvoke(Action action, float delaySecond)
    {
        yield return new WaitForSeconds(delaySecond);
        action.Invoke();
    }


    /// <summary>
    /// GameEventMgr is a plain singleton that keeps the delegate, so without unregistering here a
    /// later dispatch would still call into this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        GameEventMgr.ins.UnRegisterEvent(GameEvents.LINK_MAP_SUCCESS, OnLINK_MAP_SUCCESS);
    }

    void CheckEffectGO()
    {
        if (effectGO == null)
        {
            effectGO = transform.Find("Galaxy_Pr_01").gameObject;
        }
        if (effectGO2 == null)
        {
            effectGO2 = transform.Find("fireExplosionBase").gameObject;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetIsLight()
    {
        CheckEffectGO();
        effectGO.SetActive(true);
    }

    public void SetNoLight()
    {
        CheckEffectGO();
        effectGO.SetActive(false);
    }

    public void SetExplosion()
    {
        CheckEffectGO();
        GetComponent<MeshRenderer>().enabled = false;
        effectGO.SetActive(false);
        effectGO2.SetActive(true);
    }
}
