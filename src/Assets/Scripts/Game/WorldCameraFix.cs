/*
 * Keeps this world object centred on the camera and scaled with its zoom, relative to the
 * orthographic size recorded first or at the last ResetCameraWorldOrthosize call.
 */
using UnityEngine;

public class WorldCameraFix : MonoBehaviour {
	public Camera camera;

	private Plane[] StartFrustum;

	private float PrevOrthographicSize;

	private void OnEnable() {
		camera = Camera.main;
	}

	void Update () {
		ScaleWorld();
	}

	void LateUpdate() {
		MoveWorldWithCamera();	
	}

	void MoveWorldWithCamera() {
		transform.position = new Vector3(camera.transform.position.x , camera.transform.position.y, transform.position.z);
	}

	void ScaleWorld() {
		if(PrevOrthographicSize == 0)
			PrevOrthographicSize = Camera.main.orthographicSize;
		// E.g. a recorded size of 5 and a current size of 10 give a scale of 2 on x and y.
		float i = Camera.main.orthographicSize / PrevOrthographicSize;
		transform.localScale = new Vector3(i ,i ,transform.localScale.z);
	}

	public void ResetCameraWorldOrthosize() {
		PrevOrthographicSize = Camera.main.orthographicSize;
	}


}
