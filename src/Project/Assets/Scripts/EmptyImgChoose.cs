/*
 * Shows or hides an image slot: EnableImg sets the first child Animator and every child Image to
 * the flag, while ImgChoosed is only reset in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyImgChoose : MonoBehaviour
{
    public bool ImgChoosed;
	
	// Use this for initialization
	void Start ()
    {
        ImgChoosed = false;
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void EnableImg(bool enableFlag)
    {
        this.transform.GetComponentInChildren<Animator>().enabled = enableFlag;

        Text[] textCom = this.transform.GetComponentsInChildren<Text>();
        foreach (Text textComItem in textCom)
        {
            // Text is switched off whether the flag is true or false.
            textComItem.enabled = false;
        }

        Image[] imgCom = this.transform.GetComponentsInChildren<Image>();
        foreach (Image imgComItem in imgCom)
        {
            imgComItem.enabled = enableFlag;
        }
    }
}
