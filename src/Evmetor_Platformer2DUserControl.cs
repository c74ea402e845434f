/*
 * Reads one player's input, with axis and button names suffixed by that player's number (for
 * example "Fire1_2" for player 2), and routes it to the sibling components. Update handles aiming
 * and firing from raw axes and button presses. FixedUpdate moves the character with smoothed axes
 * and the jump latched in Update. SetCanTakeInput gates both.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Evmetor_Platformer2DUserControl : MonoBehaviour
{
    Evmetor_NewPlatformCharacter m_Character;
    Evmetor_Platform2DGun m_Gun;
    Evmetor_Infecting_Player m_Player;
    int playerNumber = 1;

    /// <summary>
    /// When false, neither loop reads input, so Move isn't called and the character's velocity
    /// isn't updated from input.
    /// </summary>
    bool canTakeInput = true;

    private bool m_Jump;


    void Awake()
    {
        m_Player = GetComponent<Evmetor_Infecting_Player>();
        m_Gun = GetComponent<Evmetor_Platform2DGun>();
        m_Character = GetComponent<Evmetor_NewPlatformCharacter>();

        // Evmetor_Infecting_Player must already exist on this object when Awake runs.
        playerNumber = m_Player.GetPlayerNumber();
    }


    private Vector3 m_Move;

    void Update()
    {
        if(canTakeInput)
        {
            float aimH = CrossPlatformInputManager.GetAxisRaw("Horizontal_" + playerNumber);
            float aimV = CrossPlatformInputManager.GetAxisRaw("Vertical_" + playerNumber);

            m_Player.Aim(aimH, aimV);

            if (!m_Jump)
            {
                // Read the jump input in Update so button presses aren't missed.
                m_Jump = CrossPlatformInputManager.GetButtonDown("Jump_" + playerNumber);
            }
            if (CrossPlatformInputManager.GetButtonDown("Fire1_" + playerNumber))
            {
                print("SHOOT1");
                m_Player.TryShoot(1);
            }
            if (CrossPlatformInputManager.GetButtonDown("Fire2_" + playerNumber))
            {
                print("SHOOT2");
                m_Player.TryShoot(2);
            }

        }
    }


    void FixedUpdate()
    {

        if(canTakeInput)
        {
            // Read the inputs.
            float h = CrossPlatformInputManager.GetAxis("Horizontal_" + playerNumber);
            float v = CrossPlatformInputManager.GetAxis("Vertical_" + playerNumber);
            // Pass all parameters to the character control script.
            m_Character.Move(h, false, m_Jump);
            // Clearing after each physics step turns one press into one jump attempt, and Update
            // can latch a new press only after this.
            m_Jump = false;
        }
    }

    public void SetCanTakeInput(bool can)
    {
        canTakeInput = can;
    }
}
