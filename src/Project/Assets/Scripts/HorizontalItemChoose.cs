/*
 * Cycles a horizontal menu through a string array passed in on each call, writing the chosen entry
 * into the Text of the second child; only the index is kept here.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorizontalItemChoose : MonoBehaviour
{
    private int HorizontalItemCounter;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void UpdateMenuItemLocalization(string[] horizontalMenuItems)
    {
        this.transform.GetChild(1).gameObject.GetComponent<Text>().text = horizontalMenuItems[HorizontalItemCounter];
    }

    public void HorizontalChoose(string[] horizontalMenuItems, float moveDirection)
    {
        // Only the sign counts, so zero leaves the choice and text unchanged. With three items,
        // moving right from 2 wraps to 0 and moving left from 0 wraps to 2.
        if (moveDirection > 0.0f)
        {
            HorizontalItemCounter++;
            if (HorizontalItemCounter > horizontalMenuItems.Length - 1)
            {
                HorizontalItemCounter = 0;
            }

            this.transform.GetChild(1).gameObject.GetComponent<Text>().text = horizontalMenuItems[HorizontalItemCounter];
        }
        else if (moveDirection < 0.0f)
        {
            HorizontalItemCounter--;
            if (HorizontalItemCounter < 0)
            {
                HorizontalItemCounter = horizontalMenuItems.Length - 1;
            }

            this.transform.GetChild(1).gameObject.GetComponent<Text>().text = horizontalMenuItems[HorizontalItemCounter];
        }
    }

    public void RandomizeMenuItem(string[] horizontalMenuItems)
    {
        // The integer Range excludes its upper bound, so any index from 0 to Length-1 can come
        // out.
        HorizontalItemCounter = Random.Range(0, horizontalMenuItems.Length);
        this.transform.GetChild(1).gameObject.GetComponent<Text>().text = horizontalMenuItems[HorizontalItemCounter];
    }

    public int GetCurrentItemChooseIndex()
    {
        return HorizontalItemCounter;
    }

    public void SetCurrentChooseIndex(int index)
    {
        // Sets the index without refreshing the text or checking its range.
        HorizontalItemCounter = index;
    }
}
