/*
 * Turns aim input into a rotation of the AimPivot child and spawns one of two bullet prefabs at
 * its SpawnPoint, pushed along the pivot's facing. Spawned bullets are parented under the scene's
 * Bullet_Parent object, so they can be cleared together.
 */
using UnityEngine;

public class Evmetor_Platform2DGun : MonoBehaviour
{
    Evmetor_NewPlatformCharacter m_Character;
    public Vector2 currentAimDirection;
    public Transform aimPivot;
    public Transform spawnPoint;
    GameObject bulletParent;
    public GameObject bullet1;
    public GameObject bullet2;

    public float shootForce = 2.0f;

    void Awake()
    {
        bulletParent = GameObject.Find("Bullet_Parent");
        aimPivot = transform.Find("AimPivot");
        spawnPoint = aimPivot.Find("SpawnPoint");
        // setting up references
        m_Character = GetComponent<Evmetor_NewPlatformCharacter>();
    }

    void Start () {
	
	}
	
	void Update () {
	}

    public void Aim(float aimH, float aimV)
    {
        // The horizontal part is made positive, so the local angle stays between -90 and 90
        // degrees, and facing left comes from the body's 180-degree Y flip. For example, h = -1
        // and v = 1 gives 45 degrees, and no input gives 0.
        currentAimDirection = new Vector2(Mathf.Abs(aimH), aimV);
        float angle = Mathf.Atan2(currentAimDirection.y, currentAimDirection.x) * Mathf.Rad2Deg;

        aimPivot.localRotation = Quaternion.Euler(0f, 0f, angle);
    }

    public void Shoot(int bulletType)
    {
        print("SHOOT");
        GameObject bullet;
        if (bulletType == 1)
        {
            bullet = Instantiate(bullet1, spawnPoint.position, aimPivot.rotation) as GameObject;
        }
        else
        {
            bullet = Instantiate(bullet2, spawnPoint.position, aimPivot.rotation) as GameObject;
        }

        // transform.right already carries the pivot's world rotation, so the force follows the aim
        // for either facing.
        Vector3 direction = bullet.transform.right;
        if (m_Character.IsFacingRight())
        {
            bullet.GetComponentInChildren<Rigidbody2D>().AddForce(direction*shootForce);
        }
        else
        {
            bullet.GetComponentInChildren<Rigidbody2D>().AddForce(direction*shootForce);
        }
        bullet.transform.parent = bulletParent.transform;
    }
}
