/*
 * Shows either a keyboard-layout image or this object's own Image, depending on how many joystick
 * controllers Rewired reports. Update overwrites the count from Rewired every frame and refreshes
 * the images. The connect and disconnect callbacks also adjust the count and refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Rewired;

public class KeyboardLayoutTrigger : MonoBehaviour {
	[SerializeField]
	Image KeyboardLayoutImg;
	[SerializeField]
	Sprite PsButtonImage;

	int controllerCount;
	public int ControllerCount{
		get { 
			return controllerCount;
		}
	}

	// Use this for initialization
	void Start () {
		
	}

	void OnControllerConnected(ControllerStatusChangedEventArgs args) {
        
		controllerCount++;
		RefreshButtonImgs ();
	}
	void OnControllerDisconnected(ControllerStatusChangedEventArgs args) {
	
		controllerCount--;
		RefreshButtonImgs ();
	}
	void OnControllerPreDisconnect(ControllerStatusChangedEventArgs args) {
	}

	void Awake() {
	}

	public void RefreshButtonImgs(){
		// When both images are already disabled, the method changes nothing, so a hidden prompt
		// stays hidden.
		if (!KeyboardLayoutImg.enabled && !GetComponent<Image> ().enabled) {
			return;
		}
		// With zero joysticks the keyboard image is shown. With any positive count, this object's
		// own Image is shown instead.
		if (controllerCount == 0) {
			GetComponent<Image> ().enabled = false;
			KeyboardLayoutImg.enabled = true;
		} else if (controllerCount > 0) {
			GetComponent<Image> ().enabled = true;
			KeyboardLayoutImg.enabled = false;
		}
	}
    
	// Update is called once per frame
	void Update () {
		controllerCount = ReInput.controllers.GetControllerCount (Rewired.ControllerType.Joystick);
		RefreshButtonImgs ();
	}
}
