/*
 * A building that rises into place, takes damage from ball hits and sinks away once its hit points
 * are gone. After Init, Update raises it by half of DestructionAmount over risingTime and enables
 * the collider only on arrival. Ball collisions award minorScore, subtract damage based on speed
 * and may repel the ball. Hit points reaching zero award majorScore, and DestroyBuilding starts a
 * descent back to the Init position over destructionTime. On arrival the building notifies its
 * owner, plays the final clip through a separately instantiated PersistentSound resource, and
 * destroys itself.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
    [SerializeField]
    int hitPoints = 3;
    [SerializeField]
    float minDamageForce = 50;

    [SerializeField]
    bool debugRepel;

    [SerializeField]
    bool repelBall = true;
    [SerializeField]
    float repelForce = 4000;
    [SerializeField]
    float repelRadius = 4;

    [SerializeField]
    int minorScore;
    [SerializeField]
    int majorScore;

    [SerializeField]
    float risingTime;
    float risingSpeed;
    /// <summary>
    /// Starts true, so hits are ignored until the rise completes.
    /// </summary>
    bool rising = true;
    Vector3 risingPos;

    [SerializeField]
    float destructionTime;
    float destructionSpeed;
    [SerializeField]
    float destructionAmount;
    Vector3 destructionPos;
    bool destroyed = false;

    /// <summary>
    /// Set by Init, which must run before the building finishes sinking, because Update and
    /// DestroyBuilding call it.
    /// </summary>
    Architect owner;

    [SerializeField]
    AudioClip collapse;
    [SerializeField]
    AudioClip doneCollapsing;
    [SerializeField]
    AudioClip ballHit;

    [SerializeField]
    Architect.ParticlePositionPair singleHitParticle;
    [SerializeField]
    Architect.ParticlePositionPair finalHitParticle;

    public float DestructionAmount
    {
        get
        {
            return destructionAmount;
        }
        set
        {
            destructionAmount = value;
        }
    }

    void Start()
    {
        // Ensures a source exists for the ball-hit sound in OnCollisionEnter, which uses audio
        // without a null check.
        if (audio == null)
        {
            gameObject.AddComponent<AudioSource>().playOnAwake = false;

        }
    }

    void OnValidate()
    {
        // Both times divide a distance to give a speed, so they are kept positive.
        if (destructionTime <= 0f)
        {
            destructionTime = 0.1f;
        }

        if (risingTime <= 0f)
        {
            risingTime = 0.1f;
        }
    }

    public void Init(Architect arc)
    {
        destructionPos = transform.position;
        risingPos = transform.position;
        risingPos.y += DestructionAmount / 2;
        owner = arc;
        // Example: a DestructionAmount of 3 gives a 1.5 unit rise; with a risingTime of 2 the
        // speed is 0.75 units per second.
        risingSpeed = Vector3.Distance(transform.position, risingPos) / risingTime;

        collider.enabled = false;
    }

    void Update()
    {

        if (rising)
        {
            // Arrival counts within 0.1 units, so the building can stop just short of the target.
            if (Vector3.Distance(transform.position, risingPos) > 0.1f)
            {
                transform.position = Vector3.MoveTowards(transform.position, risingPos, risingSpeed * Time.deltaTime);
            }
            else
            {
                collider.enabled = true;
                rising = false;
            }
        }

        if (destroyed)
        {
            if (Vector3.Distance(transform.position, destructionPos) > 0.1f)
            {
                transform.position = Vector3.MoveTowards(transform.position, destructionPos, destructionSpeed * Time.deltaTime);
            }
            else
            {
                owner.BuildingDestroyed();
                if (doneCollapsing != null)
                {
                    GameObject sound = Instantiate(Resources.Load("PersistentSound")) as GameObject;
                    sound.audio.clip = doneCollapsing;
                    sound.audio.Play();
                }
                Destroy(gameObject);
            }
        }
    }

    void OnCollisionEnter(Collision colHit)
    {
        // Only balls count, once the building has risen and while it has hit points left; the
        // ball needs a CrazyBall component.
        if (colHit.gameObject.tag == "Ball"
            && hitPoints > 0
            && !rising)
        {
			CrazyBall ball = colHit.gameObject.GetComponent<CrazyBall> ();
            PinballMaster.Instance.IncrementScore(ball.CurrentOwnerID, minorScore);
            // Integer truncation: a speed of 120 with minDamageForce 50 deals 2 damage, and
            // anything under 50 deals none but still scores.
            int damage = (int)(colHit.rigidbody.velocity.magnitude / minDamageForce);
            hitPoints -= damage;
            if (ballHit != null && !audio.isPlaying)
            {
                audio.clip = ballHit;
                audio.Play();
            }

            singleHitParticle.PlayParticle(transform.position);

            if (repelBall)
            {
                // With an upward modifier of 0, the push points straight away from the building's
                // centre and fades out at repelRadius.
                colHit.rigidbody.AddExplosionForce(repelForce, transform.position, repelRadius, 0, ForceMode.Acceleration);
            }

            // The entry check on hit points means this branch runs on only one hit.
            if (hitPoints <= 0 && !destroyed)
            {
				PinballMaster.Instance.IncrementScore(ball.CurrentOwnerID, majorScore);
                finalHitParticle.PlayParticle(transform.position);
                DestroyBuilding();
            }
        }
    }

    void OnDrawGizmos()
    {
        if (debugRepel)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, repelRadius);
        }
    }

    void DestroyBuilding()
    {
        float dist = Vector3.Distance(transform.position, destructionPos);
        // Fits the speed so the descent takes destructionTime whatever height was reached.
        destructionSpeed = dist / destructionTime;
        destroyed = true;

        if (audio != null && collapse != null)
        {
            audio.clip = collapse;
            audio.Play();
        }

        // Only the demolition effect plays now; the respawn waits until the descent finishes in
        // Update.
        owner.BuildingDemolished();
    }
}
