using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDestoryScript : MonoBehaviour
{
    public float destoryTime = 1;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Time());
    }
    IEnumerator Time()
    {
        yield return new WaitForSeconds(destoryTime);
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
