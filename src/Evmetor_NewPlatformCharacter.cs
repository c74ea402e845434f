using UnityEngine;
using System;

/// <summary>
/// Ground detection, running, jumping and facing for a 2D character driven by Move.
/// </summary>
public class Evmetor_NewPlatformCharacter : MonoBehaviour
{
    const float k_Half = 0.5f;
    const float k_GroundedRadius = .2f; // Radius of the overlap circle to determine if grounded
    const float k_CeilingRadius = .01f; // Radius of the overlap circle to determine if the player can stand up
    float m_ForwardAmount;
    [SerializeField]
    bool m_AirControl = false;
    [SerializeField]
    LayerMask m_WhatIsGround;                  // A mask determining what is ground to the character

    Transform m_GroundCheck;    // A position marking where to check if the player is grounded.
    public bool m_Grounded;            // Whether or not the player is grounded.
    Transform m_CeilingCheck;   // A position marking where to check for ceilings
    Animator m_Anim;            // Reference to the player's animator component.
    Rigidbody2D m_Rigidbody2D;
    [SerializeField]
    float m_RunCycleLegOffset = 0.2f; //specific to the character in sample assets, will need to be modified to work with others
    [SerializeField]
    float m_AnimSpeedMultiplier = 1f;   
    
    [SerializeField]
    float m_MaxSpeed = 10f;                    // The fastest the player can travel in the x axis.
    [SerializeField]
    float m_JumpForce = 400f;                  // Amount of force added when the player jumps.

    [SerializeField]
    [Range(0, 1)]
    float m_CrouchSpeed = .36f;                  // Amount of maxSpeed applied to crouching movement. 1 = 100%
    bool m_FacingRight = true;  // For determining which way the player is currently facing.

    void Awake() 
    {

        // Setting up references.
        m_GroundCheck = transform.Find("GroundCheck");
        m_CeilingCheck = transform.Find("CeilingCheck");
        m_Anim = GetComponent<Animator>();
        m_Rigidbody2D = GetComponent<Rigidbody2D>();
        // A character placed rotated about Y in the scene starts facing left, matching how Flip
        // rotates it.
        if(transform.localRotation.y != 0)
        {
            m_FacingRight = false;
        }

    }


    void FixedUpdate()
    {
        m_Grounded = false;

        // The player is grounded if a circlecast to the groundcheck position hits anything designated as ground
        // This can be done using layers instead but Sample Assets will not overwrite your project settings.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        // Colliders on the character itself are ignored so its own body never counts as ground.
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject)
                m_Grounded = true;
        }
        m_Anim.SetBool("OnGround", m_Grounded);
    }


    public void Move(float move, bool crouch, bool jump)
    {
        // If crouching, check to see if the character can stand up
        if (!crouch && m_Anim.GetBool("Crouch"))
        {
            // If the character has a ceiling preventing them from standing up, keep them crouching
            if (Physics2D.OverlapCircle(m_CeilingCheck.position, k_CeilingRadius, m_WhatIsGround))
            {
                // Standing up is refused while a ground-layer collider overlaps the ceiling check.
                crouch = true;
            }
        }

        // Only control the player if grounded or air control is turned on
        if (m_Grounded || m_AirControl)
        {
            // Reduce the speed by the crouchSpeed multiplier
            move = (crouch ? move * m_CrouchSpeed : move);

            // Only horizontal velocity is set; vertical velocity stays with physics so gravity and
            // jumps are kept.
            m_Rigidbody2D.velocity = new Vector2(move * m_MaxSpeed, m_Rigidbody2D.velocity.y);


            // The forward amount is the absolute value of the horizontal input.
            m_ForwardAmount = Mathf.Abs(move);

            // If the input is moving the player right and the player is facing left...
            if (move > 0 && !m_FacingRight)
            {
                // ... flip the player.
                Flip();
            }
            // Otherwise if the input is moving the player left and the player is facing right...
            else if (move < 0 && m_FacingRight)
            {
                // ... flip the player.
                Flip();
            }
        }
        // If the player should jump...
        if (m_Grounded && jump && m_Anim.GetBool("OnGround"))
        {
            // Add a vertical force to the player.
            m_Grounded = false;
            // m_Grounded is cleared first so the same FixedUpdate cannot add the jump force twice.
            m_Rigidbody2D.AddForce(new Vector2(0f, m_JumpForce));
        }

        UpdateAnimator();
    }

    void UpdateAnimator()
    {
        // update the animator parameters
        m_Anim.SetFloat("Forward", m_ForwardAmount, 0.1f, Time.deltaTime);
        if (!m_Grounded)
        {
            m_Anim.SetFloat("Jump", m_Rigidbody2D.velocity.y);
        }

        // calculate which leg is behind, so as to leave that leg trailing in the jump animation
        // (This code is reliant on the specific run cycle offset in our animations,
        // and assumes one leg passes the other at the normalized clip times of 0.0 and 0.5)
        float runCycle = Mathf.Repeat(m_Anim.GetCurrentAnimatorStateInfo(0).normalizedTime + m_RunCycleLegOffset, 1);
        // Sign picks which leg trails from the run cycle phase, scaled by how fast the character
        // is moving.
        float jumpLeg = (runCycle < k_Half ? 1 : -1) * m_ForwardAmount;
        if (m_Grounded)
        {
            m_Anim.SetFloat("JumpLeg", jumpLeg);
        }

        // the anim speed multiplier allows the overall speed of walking/running to be tweaked in the inspector,
        // which affects the movement speed because of the root motion.
        if (m_Grounded && m_ForwardAmount > 0)
        {
            m_Anim.speed = m_AnimSpeedMultiplier;
        }
        else
        {
            // but we don't want to use that while airborne
            m_Anim.speed = 1;
        }
    }


    /// <summary>
    /// Facing is flipped by a 180 degree Y rotation rather than a negative scale, so child
    /// transforms such as the aim pivot turn with it.
    /// </summary>
    void Flip()
    {
        // Switch the way the player is labelled as facing.
        m_FacingRight = !m_FacingRight;

        transform.Rotate(new Vector3(0, 180, 0));
    }

    public bool IsFacingRight()
    {
        return m_FacingRight;
    }

    /// <summary>
    /// Uses 3D physics, so only 3D colliders below within 100 units are found; three SlowMoveUp
    /// calls give three times the per-frame rise.
    /// </summary>
    public void CheckGroundObject()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, -Vector3.up, out hit, 100.0f))
        {
            Debug.DrawLine(transform.position, hit.point);
            print(hit.transform);
            Evmetor_MovingPillar pillar = hit.transform.GetComponentInParent<Evmetor_MovingPillar>();
            pillar.SlowMoveUp();
            pillar.SlowMoveUp();
            pillar.SlowMoveUp();
        }
    }

}
