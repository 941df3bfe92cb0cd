/*
 * Drives a 2D bottle character. FixedUpdate reads input for running, a capped jump that can be cut
 * short, an airborne rotate, toggling the fill and a squirt that needs a full bottle. Update then
 * picks bottleState from the flags in the priority order Squirt, Rotate, InCloud, InWater, Normal,
 * and applies that state's gravity and global time scale. Pool and WaterCloud set isInWater and
 * isInCloud from outside and call Fill when the player leaves them.
 */
using UnityEngine;


public class PlayerController : MonoBehaviour {
    [HideInInspector]
    public enum BottleState
    {
        InWater,
        InCloud,
        Squirt,
        Rotate,
        Normal
    }
    public BottleState bottleState = BottleState.Normal;

    public float forceMultiplier;
    public float runSpeedMuliplier;
    public float jumpMultiplier;
    public float jumpHight;
    float jumpStartHight;
    [Range(0f,1f)]public float cutJumpSpeed;
    [HideInInspector]
    public bool isGrounded = false;
    public bool isFull = false;
    public bool isRotating = false;
    public bool isExitingRotate;
    public bool isInCloud;
    public bool isInWater;

    Rigidbody2D rb;
    GameObject fill;
    /// <summary>
    /// These flags make each held button act once per press; each one clears only when its axis
    /// reads zero again.
    /// </summary>
    bool Fire1axisInUse = false;
    bool Fire2axisInUse = false;
    bool Fire3axisInUse = false;

    [HideInInspector]
    public Vector2 NavVector;
    public float SquirtPower;
    [HideInInspector]
    public float SquirtTimer;
    public float SquirtDur;
    public bool isSquirting;

    // Use this for initialization
    void Start () {
        Empty();
        rb = this.gameObject.GetComponent<Rigidbody2D>();
        fill = GameObject.Find("Fill");
    }
    /// <summary>
    /// This sets isGrounded on contact with any collider, walls included, and it is cleared only
    /// when a jump starts.
    /// </summary>
    void OnCollisionStay2D(Collision2D c)
    {
        isGrounded = true;
    }
    void FixedUpdate () {
        if (bottleState == BottleState.Normal || bottleState == BottleState.InWater)
        {
            // Horizontal velocity is overwritten only when there is input or the body has already
            // stopped sideways. Momentum is therefore kept when the stick is released: with x = 3
            // and no input, x stays 3.
            if (rb.velocity.x == 0 || Input.GetAxis("Horizontal") != 0)
            {
                if (Input.GetAxis("Run") != 0)
                {
                    rb.velocity = new Vector2(Input.GetAxis("Horizontal") * forceMultiplier * runSpeedMuliplier, rb.velocity.y);
                }
                else
                {
                    rb.velocity = new Vector2(Input.GetAxis("Horizontal") * forceMultiplier, rb.velocity.y);
                }
            }
            //handles Jump
            if (Input.GetAxis("Jump") != 0)
            {
                if (isGrounded || isInWater)
                {
                    // Stores the take-off height so the jumpHight cap below is measured from this
                    // point. Until the first jump it is 0.
                    jumpStartHight = this.gameObject.transform.position.y;
                    rb.velocity = new Vector2(rb.velocity.x, jumpMultiplier);
                    isGrounded = false;
                }
            }
            // While airborne and rising with Jump released, vertical speed is scaled every physics
            // step. With cutJumpSpeed 0.5 it goes 8, 4, 2, and so on.
            if (Input.GetAxis("Jump") == 0 && !isGrounded)
            {
                //check that velocity is going up
                if (rb.velocity.y > 0)
                {
                    rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y * cutJumpSpeed);
                }
            }

            // Once the body rises more than jumpHight above take-off, upward velocity is zeroed,
            // which ends the rise.
            if (this.transform.position.y > jumpStartHight + jumpHight)
            {
                if (rb.velocity.y > 0)
                {
                    rb.velocity = new Vector2(rb.velocity.x, 0);
                }
            }

            // Rotate only triggers in the air and once per press.
            if (Input.GetAxis("Fire2") != 0 && !Fire2axisInUse && !isGrounded)
            {
                Rotate();
                Fire2axisInUse = true;
            }
            if (Input.GetAxis("Fire2") == 0)
            {
                Fire2axisInUse = false;
            }
        }
        // The fill toggle works in every bottleState.
        if (Input.GetAxis("Fire1") != 0 && !Fire1axisInUse)
        {
            if (isFull)
            {
                this.Empty();
            }
            else
            {
                Fill();
            }
            Fire1axisInUse = true;
        }
        if (Input.GetAxis("Fire1") == 0)
        {
            Fire1axisInUse = false;
        }
        // A squirt needs a full bottle and is blocked inside a cloud. It empties the bottle and
        // ends any rotation.
        if (bottleState != BottleState.InCloud) 
        {
            if (Input.GetAxis("Fire3") != 0 && !Fire3axisInUse && this.isFull)
            {
                this.setSquirt(SquirtDur);
                this.Empty();
                Fire3axisInUse = true;
                this.gameObject.GetComponent<Animator>().SetTrigger("QuitRotate");
                isRotating = false; 
            }
            if (Input.GetAxis("Fire3") == 0)
            {
                Fire3axisInUse = false;
            }
        }
    }
    private void Update()
    {
		// Only layer 0's current clip is checked. An empty array skips the clip checks.
		AnimatorClipInfo[] animatorinfo = this.gameObject.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0);

        if(animatorinfo.Length != 0)
        {
            // While the animator is leaving Rotate, isExitingRotate stops the Rotate clip from
            // switching isRotating back on. The Idle clip clears it.
            if (!isExitingRotate)
            {
                if (animatorinfo[0].clip.name.Equals("Rotate"))
                {
                    isRotating = true;
                }
                else
                {
                    isRotating = false;
                }
            }
            if (animatorinfo[0].clip.name.Equals("Idle"))
            {
                this.isExitingRotate = false;
            }
        }
        // Any key pressed during a rotation ends it.
        if(isRotating && Input.anyKeyDown)
        {
			this.gameObject.GetComponent<Animator>().SetTrigger("QuitRotate");
            isRotating = false;
            isExitingRotate = true;
        }
        // Squirt force is applied every frame until SquirtTimer reaches SquirtDur.
        if(SquirtTimer < SquirtDur && isSquirting)
        {
            SquirtTimer += Time.deltaTime;
            Squirt();
        }
        else
        {
            isSquirting = false;
        }
        if (isFull)
        {
            fill.GetComponent<SpriteRenderer>().sortingOrder = 2;
        }
        else
        {
            fill.GetComponent<SpriteRenderer>().sortingOrder = 0;
        }
        if (isSquirting)
        {
            bottleState = BottleState.Squirt;
        }
        else if (isRotating)
        {
            bottleState = BottleState.Rotate;
        }
        else if (isInCloud)
        {
            bottleState = BottleState.InCloud;
        }
        else if (isInWater)
        {
            bottleState = BottleState.InWater;
        }
        else
        {
            bottleState = BottleState.Normal;
        }
        switch (bottleState)
        {
            case PlayerController.BottleState.Normal:
                // Time.timeScale is global, so this affects the whole scene, not just this object.
                Time.timeScale = 1;
                rb.gravityScale = 1;
                this.gameObject.GetComponent<Animator>().ResetTrigger("QuitRotate");
                break;
            // Rotate zeroes velocity every frame and slows the whole game to a tenth of normal
            // speed.
            case PlayerController.BottleState.Rotate:
                rb.velocity = Vector2.zero;
                Time.timeScale = .1f;
                break;
            case PlayerController.BottleState.Squirt:
                rb.gravityScale = 0;
                Time.timeScale = 1;
                break;
            case PlayerController.BottleState.InCloud:
                rb.gravityScale = 0;
                Time.timeScale = 1;
                break;
            case PlayerController.BottleState.InWater:
                rb.gravityScale = 1;
                Time.timeScale = 1;
                break;
            default:
                break;
        }

    }
    private void LateUpdate()
    {
        Debug.DrawRay(rb.position, rb.velocity, Color.green);
    }
    //handles rotate
    public void Rotate()
    {
        rb.velocity = Vector2.zero;
        GetComponent<Animator>().SetTrigger("StartRotate");
    }

    //handles Squirt
    public void setSquirt(float dur)
    {
        SquirtTimer = 0;
        this.isSquirting = true;
        this.SquirtDur = dur;
        float rot = this.gameObject.transform.eulerAngles.z;
        // Converts the z angle from degrees to radians to get the object's local up axis. For
        // example, 0° gives (0, 1) and 90° gives (-1, 0).
        this.NavVector = new Vector2(-Mathf.Sin(rot/Mathf.Rad2Deg),Mathf.Cos(rot / Mathf.Rad2Deg));
    }
    /// <summary>
    /// Same as above, but the caller supplies the direction.
    /// </summary>
    public void setSquirt(float dur, Vector2 dir)
    {
        SquirtTimer = 0;
        this.isSquirting = true;
        this.SquirtDur = dur;
        this.NavVector = dir;
    }
    public void Squirt()
    {
        // Force pushes opposite NavVector: for NavVector (0, 1) it is (0, -SquirtPower).
        rb.AddForce(-NavVector * SquirtPower);
    }

    //handles funcitons pertaining to fill variable
    public void Fill()
    {
        this.isFull = true;
    }
    public void Empty()
    {
        this.isFull = false;
    }
}
