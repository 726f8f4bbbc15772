/*
 * Spins the object about its z axis each frame at RotateAngle times RotateSpeed degrees per
 * second; once Die is called the speed winds down, and the parent Windmillboss is told to fall.
 */
using UnityEngine;

public class WindmillBossBodyRotate : MonoBehaviour {

    public float RotateSpeed;
    public float RotateAngle;
    private bool death = false;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        transform.Rotate(new Vector3(0, 0, RotateAngle) * Time.deltaTime * RotateSpeed);
        if (death)
        {
            // Lerp with factor 2*deltaTime removes only a fraction of the speed each frame, so it
            // nears zero without reaching it; the 0.5 threshold ends the wind-down, and disabling
            // first stops Update so PrepareToDeath runs once.
            RotateSpeed = Mathf.Lerp(RotateSpeed, 0, 2 * Time.deltaTime);
            if(RotateSpeed <= 0.5f)
            {
                enabled = false;
                GetComponentInParent<Windmillboss>().PrepareToDeath();
            }
        }
    }

    public void Die()
    {
        death = true;
    }

    public void SpeedUp()
    {
        RotateSpeed = RotateSpeed + 1;
    }

}
