/*
 * Applies a one-time random rotation at startup, each axis within plus or minus its maximum.
 */
using UnityEngine;

public class SM_randomRotation : MonoBehaviour
{
	public float rotationMaxX;
	public float rotationMaxY = 360f;

	public float rotationMaxZ;

	private void Start()
	{
		float x = Random.Range(-rotationMaxX, rotationMaxX);
		float y = Random.Range(-rotationMaxY, rotationMaxY);
		float z = Random.Range(-rotationMaxZ, rotationMaxZ);
		// Rotate adds to the existing rotation in local space instead of replacing it.
		transform.Rotate(x, y, z);
	}
}
