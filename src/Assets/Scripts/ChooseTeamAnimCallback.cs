using UnityEngine;

public class ChooseTeamAnimCallback : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void ChooseTeamAnimationActionCallback(int animType)
	{
		GetComponentInParent<ChooseTeam>().ChooseTeamAnimationActionCallback(animType);
	}
}
