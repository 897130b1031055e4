using UnityEngine;

public class TestLineX : MonoBehaviour{

	// Start is called before the first frame update
	void Start()
	{
		var mainCamera = Camera.main;
		mainCamera.orthographicSize = mainCamera.orthographicSize * 750 / 1334 * Screen.height / Screen.width;
	}

	// Update is called once per frame
	void Update() {
		
	}
}
