/*
 * One second after start, applies the selected world action; NothingToDo and MakeDark have no case
 * here, so they do nothing.
 */
using UnityEngine;

public class RunWorld : MonoBehaviour {
	public enum WorldActions {NothingToDo,RotateWorld,ChangeGravity,MakeDark};

	public WorldActions CurrentWorldAction;


	void Start () {
		Invoke("ActivateWorld",1);
	}
	
	void Update () {
		
	}

	public void ActivateWorld() {
		switch(CurrentWorldAction) {
			case WorldActions.RotateWorld:
				GetComponent<Animator>().enabled = true;
				break;
			case WorldActions.ChangeGravity:
				// Flips vertical gravity and sets x to zero, e.g. (0,-9.81) becomes (0,9.81).
				Physics2D.gravity =  new Vector2 (0,-Physics2D.gravity.y);			
				break;
		}
	}
}
