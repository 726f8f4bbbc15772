/*
 * Spins the ring of boss shooter pieces about its z axis and passes commands on to them.
 * Shootchild fires each piece under Shooter whose CanShoot is set, and DisableChildObject hides or
 * shows its own direct children. Die stops the spin, kills each piece and detaches the ring from
 * the boss.
 */
using UnityEngine;

public class ChildShooterParent : ChildProtectorParent {
    #region Variables
    public Transform Shooter;
    #endregion
    #region UnityEvents
    // Use this for initialization
    void Start () {
        RotateAround = true;
    }
    #endregion
    // Update is called once per frame
    void Update () {
        RotateChildrens();
    }

    protected override void RotateChildrens()
    {
        if (RotateAround)
        {
            transform.Rotate(0, 0, RortateSpeed * Time.deltaTime);
        }
    }

    public void Shootchild()
    {
        foreach(Transform t in Shooter)
        {
            ChildShooter script = t.gameObject.GetComponent<ChildShooter>();
            if(script.CanShoot)
            {
                script.ShootChild();
            }
        }
    }

    public void DisableChildObject(bool disableFlag)
    {
        foreach (Transform t in transform)
        {
            ChildShooter script = t.gameObject.GetComponent<ChildShooter>();
            script.DisableChildAfterShoot(disableFlag);
        }
    }

    public void Die()
    {
        RotateAround = false;
        foreach (Transform t in Shooter)
        {
            t.GetComponent<ChildShooter>().Die();
        }
        // Detaching comes after each piece's Die, because that method reads its grandparent's
        // position to aim the push.
        transform.SetParent(null);
        
    }
}
