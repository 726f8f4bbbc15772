/*
 * Sets the Animator's anim_in bool to show or hide the input highlight.
 */
using UnityEngine;

public class EditBoxHighLighter : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		
	}

	public void HighLightInputColor(bool highLightFlag)
	{
		GetComponent<Animator>().SetBool("anim_in",highLightFlag);
	}
}
