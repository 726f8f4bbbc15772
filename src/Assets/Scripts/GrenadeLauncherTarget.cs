/*
 * Trigger zone on a child of a grenade launcher that chooses the parent launcher's target by
 * writing the touching object and setting its assigned flag.
 */
using UnityEngine;

public class GrenadeLauncherTarget : MonoBehaviour
{

    GrenadeLauncher grenadeLauncher;
    // Use this for initialization
    void Start()
    {
        // Requires a GrenadeLauncher on the parent object; without one, the trigger checks below
        // fail.
        grenadeLauncher = transform.parent.gameObject.GetComponent<GrenadeLauncher>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerStay2D(Collider2D col2D)
    {

        // Players are checked on every stay call and can replace the current target, but an enemy
        // is taken only while no target is set.
        if (col2D.gameObject.tag == "Player" || (col2D.gameObject.tag == "enemy" && !grenadeLauncher.TargetAssigned))
        {
            // In online play, only the side that owns the launcher's NetworkView picks targets.
            if (MatchSettingsManager.OnlinePlaying && !grenadeLauncher.GetComponent<NetworkView>().isMine)
            {
                return;
            }

            if (col2D.gameObject.tag == "Player" && !MatchSettingsManager.IsCampaign)
            {
                VikingsController vcTmp = col2D.gameObject.GetComponent<VikingsController>();
                // A player on team 0 or on the launcher's own team is skipped, and so is a dead
                // player.
                if (grenadeLauncher.TeamIndex != vcTmp.TeamIndex && vcTmp.TeamIndex != 0 && !vcTmp.IsDead)
                {
                    grenadeLauncher.CurrentVikingObject = col2D.gameObject;
                    grenadeLauncher.TargetAssigned = true;
                }
            }
            else
            {
                // Reached for enemies, or for any player in campaign mode, with no team check.
                grenadeLauncher.CurrentVikingObject = col2D.gameObject;
                grenadeLauncher.TargetAssigned = true;
            }
        }
    }
}
