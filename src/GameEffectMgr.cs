/*
 * Queues random positions and spawns the effect prefab at them one at a time. PlayEffect01 adds
 * the level's effectCount positions to the queue, and a coroutine started in Start takes the
 * oldest one every 0.1 seconds, so four queued effects appear over about 0.4 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameEffectMgr : MonoBehaviour
{
    public static GameEffectMgr _ins;
    public List<Vector3> effect01 = new List<Vector3>();
    public GameObject effect01Prefeb;

    #region 访问器
    public static GameEffectMgr ins
    {
        get { return _ins; }
    }
    #endregion
    // Start is called before the first frame update
    void Start()
    {
        _ins = this;
        StartCoroutine(Time());
    }
    System.Collections.IEnumerator Time()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            if (effect01.Count > 0)
            {
                Vector3 pos = effect01[0];
                effect01.RemoveAt(0);
                if (effect01Prefeb != null)
                {
                    GameObject.Instantiate(effect01Prefeb,pos,Quaternion.identity);
                }
            }
        }
    }

    public void PlayEffect01()
    {
        if (effect01Prefeb != null)
        {
            int count = MainGameLogic.ins.levelData.effectCount;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    Vector3 vector3 = new Vector3();
                    vector3.z = 0;
                    // Maps a 0–1 random value into -1.5..1.5, e.g. 0.25 * 3 - 1.5 = -0.75, so
                    // effects stay inside a 3×3 square around the origin.
                    vector3.x = Random.Range(0f, 1f) * 3f - 1.5f;
                    vector3.y = Random.Range(0f, 1f) * 3f - 1.5f;
                    effect01.Add(vector3);
                }
            }
        }
    }
}
