/*
 * Moves this enemy around its parent's local origin on a circle and takes damage from bullet and
 * melee triggers. Init picks a random radius, start angle and angular speed, then places the
 * object on the circle at once. Move advances the angle each active frame. When life runs out, the
 * parent FLyingSpiral is asked to refresh its children, and Death checks that parent's flag so
 * only one child death sound plays until the flag is set again.
 */
using UnityEngine;

public class FlyingSpiralChild : Enemy {

    [HideInInspector]
    public float ActionRadius;

    private float SpiralAlpha;

    private float AlphaDeltaIncreaser;

    Vector2 ParentPosition = Vector2.zero;

    [HideInInspector]
    public Transform ParentObjectToFollow;

	// Use this for initialization
	void Start () {

        Init();
	}

    protected override void Init()
    {
        base.Init();

        ActionRadius = Random.Range(1f, 2f);

        SpiralAlpha = Random.Range(0f, 360f);

        // Converts polar coordinates to a local position: radius 1.5 at angle 90 gives (0, 1.5)
        // relative to the parent.
        transform.localPosition = new Vector2(ActionRadius * Mathf.Cos(Mathf.Deg2Rad * SpiralAlpha), ActionRadius * Mathf.Sin(Mathf.Deg2Rad * SpiralAlpha));

        // Angular speed in degrees per second; at 120 and 60 frames a second the angle moves 2
        // degrees per frame, about 3 seconds per turn.
        AlphaDeltaIncreaser = Random.Range(100f, 150f);

        BallanceSounds();
    }

    protected override void PlayHitSound()
    {
        // At least one AudioSource is needed; a random hit clip is chosen each time.
        if(audioSources.Length>0)
        {
            audioSources[0].clip = enemyDamageHitAudioClips[Random.Range(0, enemyDamageHitAudioClips.Length)];

            audioSources[0].Play();
        }
    }
	
	// Update is called once per frame
	void Update () {

        if (Activated)
        {
            Move();
        }
	}

    protected override void Move()
    {
        transform.localPosition = new Vector2(ActionRadius * Mathf.Cos(Mathf.Deg2Rad * SpiralAlpha), ActionRadius * Mathf.Sin(Mathf.Deg2Rad * SpiralAlpha));

        SpiralAlpha += AlphaDeltaIncreaser * Time.deltaTime;

        // The wrap sets the angle to exactly 0, dropping any overshoot past 360.
        if(SpiralAlpha>=360f)
        {
            SpiralAlpha = 0;
        }
    }

    public void SpeedUpChild()
    {
        AlphaDeltaIncreaser += 0.1f;
    }

    void OnTriggerEnter2D(Collider2D col2D)
    {
        if( col2D.gameObject.tag == "bullet"  || col2D.gameObject.tag == "grenadeblast"  || col2D.gameObject.tag == "malee")
        {
              // Only bullet and malee set a value, so a grenadeblast hit passes 0 to GetHit.
              float  Damage = 0;

              if (col2D.gameObject.tag == "bullet")
              {
                  Damage =  col2D.gameObject.GetComponent<Bullet>().DamageIndex;
              }
              else if (col2D.gameObject.tag == "malee")
              {
                  Damage = 50;
              }


            //base class behaviour
            GetHit(Damage);

              //FlySpiralCheck
              if (Life <= 0)
              {
                  var ParentObject = transform.GetComponentInParent<FLyingSpiral>();

                  if (ParentObject)
                  {
                      ParentObject.RefreshChildren();
                  }
              }
            
        }
    }

    protected override void Death()
    {
        GameObject LocalParticleObject = Instantiate(DeathParticle, transform.position, Quaternion.identity) as GameObject;

        var TempAuio = LocalParticleObject.GetComponent<AudioSource>();

        var ParentFlySpiral = GetComponentInParent<FLyingSpiral>();

        // The first child to die while the parent flag is set keeps its particle sound and clears
        // the flag; later ones disable the particle's AudioSource.
        if (ParentFlySpiral.canPlayChildSound)
        {
            ParentFlySpiral.ResetChildSoundPlayFlag();
        }
        else if (TempAuio)
        {
            LocalParticleObject.GetComponent<AudioSource>().enabled = false;
        }

        LocalParticleObject.GetComponent<ParticleSystem>().Play();

        // Destroy takes effect at the end of the frame, so the launcher bookkeeping below still
        // runs.
        Destroy(gameObject);

        if (ParentEnemyLauncher)
        {
            if (SpawnPoint.GetComponent<EnemySpawnPoint>())
            {
                SpawnPoint.GetComponent<EnemySpawnPoint>().SpecialEnemySpawned = false;
            }

            ParentEnemyLauncher.ChildDied(this);
        }
    }
}
