/*
 * Moves a pillar that eases toward a target height, and that target sinks slowly every frame.
 * Bullets raise or lower the target in steps and shake the main camera. When the pillar reaches
 * bottomLimit it stops, plays its particles after half a second, and after another second resumes
 * with the target lifted 6 units. SetCanMove and Reset let the GameManager freeze and restore it.
 */
using UnityEngine;
using System.Collections;

public class Evmetor_MovingPillar : MonoBehaviour {

    Evmetor_Screenshake shake;
    ParticleSystem pSystem;

	public float topLimit = 10.0f;
    public float bottomLimit = 10.0f;
    public float speed = 1.0f;
    public float movementAmount = 1.0f;
    public float constantMovement = 0.1f;

    Vector3 startingPosition;

    Vector3 targetPosition;

    bool canMove = true;

	// Use this for initialization
	void Awake () {

        shake = Camera.main.GetComponent<Evmetor_Screenshake>();
        pSystem = GetComponentInChildren<ParticleSystem>();
        startingPosition = transform.position;
        targetPosition = transform.position;
	}

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (canMove)
        {
            SlowMoveDown();
            float step = speed * Time.deltaTime;

            // Lerp covers a fraction speed * deltaTime of the remaining gap, so motion slows near
            // the target: speed 1 at 60 fps closes about 1.7% per frame.
            transform.position = Vector3.Lerp(transform.position, targetPosition, step);

            // Stopping here also halts the slow sinking, since SlowMoveDown only runs while
            // canMove is true.
            if (transform.position.y <= bottomLimit)
            {
                canMove = false;
                StartCoroutine(WaitBoostUp());
                print("HITBOTTOM");
            }
        }
	}

    public void MoveUp()
    {
        // A step that would pass topLimit is refused, not clamped: with topLimit 10, target 9.5
        // and movementAmount 1, nothing happens.
        if(targetPosition.y + movementAmount <= topLimit)
        {
            targetPosition.y += movementAmount;
            shake.Shake();
        }
    }

    public void MoveDown()
    {
        // Downward hits are ignored while the pillar is stopped at the bottom, and this direction
        // has no limit check.
        if (canMove)
        {
            targetPosition.y -= movementAmount;
            shake.Shake();
        }
    }


    public void SlowMoveUp()
    {
        if (targetPosition.y + (constantMovement*Time.deltaTime) <= topLimit)
        {
            targetPosition.y += (constantMovement * Time.deltaTime);
        }
    }

    public void SlowMoveDown()
    {
        targetPosition.y -= (constantMovement * Time.deltaTime);
    }

    public void MoveByAmount(Vector3 amount)
    {
        targetPosition += amount;
    }

    IEnumerator WaitBoostUp()
    {
        yield return new WaitForSeconds(0.5f);
        // These checks skip the particles and the boost if canMove was set back to true during the
        // wait, for example by Reset.
        if (!canMove)
        {
            pSystem.Play();
        }
        yield return new WaitForSeconds(1f);
        if (!canMove)
        {
            canMove = true;
            MoveByAmount(new Vector3(0, 6, 0));
        }
    }

    public void SetCanMove(bool can)
    {
        canMove = can;
    }

    public void Reset()
    {
        transform.position = startingPosition;
        targetPosition = startingPosition;
        canMove = true;
        pSystem.Stop();
    }
}
