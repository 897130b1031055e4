using UnityEngine;

public class SM_destroyThisTimed : MonoBehaviour {
    public float destroyTime = 5f;


    // Use this for initialization
    void Start () {
        Destroy(this.gameObject, destroyTime);
    }
}
