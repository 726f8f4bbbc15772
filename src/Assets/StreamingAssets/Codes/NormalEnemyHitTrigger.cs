/*
 * Sits on a child trigger of an enemy and reverses the parent Enemy's MoveSpeed when the trigger
 * meets Ground or a Player. After each reversal, Update re-enables the stay check after 0.1
 * seconds, so a continuing overlap flips the direction again at most about every 0.1 seconds.
 */
using UnityEngine;

public class NormalEnemyHitTrigger : MonoBehaviour {

    bool checkTriggerStay;

    float triggerStayCheckCounter;

    float triggerStaycheckCountNumber = 0.1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // checkTriggerStay starts false, so even the first stay-triggered flip waits until the
        // counter reaches 0.1 seconds.
        if (!checkTriggerStay)
        {
            triggerStayCheckCounter += Time.deltaTime;

            if (triggerStayCheckCounter >= triggerStaycheckCountNumber)
            {
                triggerStayCheckCounter = 0;

                checkTriggerStay = true;
            }
        }

	}

    void OnTriggerEnter2D(Collider2D col2D)
    {
        if (col2D.gameObject.tag == "Ground" || col2D.gameObject.tag == "Player")
        {
            // The parent's own collider is skipped so the enemy never reverses on touching itself.
            if (col2D.gameObject != transform.parent.gameObject)
            {
                transform.parent.gameObject.GetComponent<Enemy>().MoveSpeed *= -1;
            }

            checkTriggerStay = false;
        }
    }

    void OnTriggerStay2D(Collider2D col2D)
    {
        // Without this gate, OnTriggerStay2D would negate MoveSpeed on every physics step of the
        // overlap, flipping the enemy back and forth.
        if (checkTriggerStay)
        {
            if (col2D.gameObject.tag == "Ground" || col2D.gameObject.tag == "Player")
            {
                if (col2D.gameObject != transform.parent.gameObject)
                {
                    transform.parent.gameObject.GetComponent<Enemy>().MoveSpeed *= -1;
                }

                checkTriggerStay = false;
            }
        }
    }
}
