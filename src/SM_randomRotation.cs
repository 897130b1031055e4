using UnityEngine;

public class SM_randomRotation : MonoBehaviour
{
	public float rotationMaxX;
	public float rotationMaxY = 360f;

	public float rotationMaxZ;

	private void Start()
	{
		float x = Random.Range(0f - rotationMaxX, rotationMaxX);
		float y = Random.Range(0f - rotationMaxY, rotationMaxY);
		float z = Random.Range(0f - rotationMaxZ, rotationMaxZ);
		base.transform.Rotate(x, y, z);
	}
}
