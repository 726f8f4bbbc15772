/*
 * Reorders leaderboard rows on screen by score, once at Start and whenever UpdateLiveLeaderboard
 * is called. Rows are the children after the first, and a row counts only when its inner child's
 * first child is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class LiveLeaderboard : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        UpdateLiveLeaderboard();
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void UpdateLiveLeaderboard()
    {
        for (int childCounter = 1; childCounter < this.transform.childCount; ++childCounter)
        {
            Transform childTr = this.transform.GetChild(childCounter).GetChild(0);
            if (childTr.GetChild(0).gameObject.activeSelf == true)
            {
                // The score is parsed from the row's first Text, and non-numeric text makes
                // int.Parse throw.
                int firstScore = int.Parse(childTr.gameObject.GetComponentInChildren<Text>().text);

                for (int childCounter2 = 1; childCounter2 < this.transform.childCount; ++childCounter2)
                {
                    Transform childTr2 = this.transform.GetChild(childCounter2).GetChild(0);

                    if (childTr2.GetChild(0).gameObject.activeSelf == true)
                    {
                        int secondScore = int.Parse(childTr2.gameObject.GetComponentInChildren<Text>().text);
                        if (firstScore > secondScore)
                        {
                            // Swaps world positions so the higher score sits above: a row with 50
                            // at y=100 and one with 30 at y=200 trade places.
                            if (childTr.position.y < childTr2.position.y)
                            {
                                Vector2 tempPosition = Vector2.zero;
                                tempPosition = childTr.position;

                                childTr.position = childTr2.position;
                                childTr2.position = tempPosition;
                            }
                        }
                    }
                }
            }
        }
    }
}
