using UnityEngine;

public class ChooseLevelMenuAnimCallback : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void MenuanimCallback(int menuInOut)
	{
		transform.parent.gameObject.GetComponent<ChooseLevelCanvas>().MenuAnimationDone(menuInOut);
	}
}
