/*
 * When a board is completed, hides the mesh of the child named subline; it listens for
 * LINK_MAP_SUCCESS from Start until the object is destroyed.
 */
using UnityEngine;

public class SegmentScript : MonoBehaviour
{
    GameObject go;

    void Start()
    {
        GameEventMgr.ins.RegisterEvent(GameEvents.LINK_MAP_SUCCESS, OnLINK_MAP_SUCCESS);
    }
    void CheckEffectGO()
    {
        // The child is looked up once and then cached.
        if (go == null)
        {
            go = transform.Find("subline").gameObject;
        }
    }
    void OnLINK_MAP_SUCCESS(object param)
    {
        SetExplosion();
    }

    public void SetExplosion()
    {
        CheckEffectGO();
        go.GetComponent<MeshRenderer>().enabled = false;

    }

    void OnDestroy()
    {
        GameEventMgr.ins.UnRegisterEvent(GameEvents.LINK_MAP_SUCCESS, OnLINK_MAP_SUCCESS);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
