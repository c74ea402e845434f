/*
 * Spins a projectile each frame and, on hitting a child of a Pillar-tagged object, pushes that
 * pillar up for type 1 or down for any other type before removing the projectile.
 */
using UnityEngine;

public class Evmetor_Infecting_Bullet : MonoBehaviour {

    Evmetor_MovingPillar pillar;


    public Vector3 RotationSpeed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Multiplying by deltaTime makes RotationSpeed an angle per second on each axis.
        transform.rotation = transform.rotation * Quaternion.Euler(RotationSpeed * Time.deltaTime);
	}

    public int bulletType = 1;

    void OnCollisionEnter2D(Collision2D coll)
    {

        if (coll.transform.parent != null && coll.transform.parent.tag == "Pillar")
        {
            print("HIT PILLAR");
            pillar = coll.gameObject.GetComponentInParent<Evmetor_MovingPillar>();
            if(bulletType == 1)
            {
               pillar.MoveUp();
            }
            else
            {
                pillar.MoveDown();
            }
            KillBullet();
        }
    }

    void KillBullet()
    {
        // Destroys the parent object rather than this one, taking this object and its siblings
        // with it.
        Destroy(transform.parent.gameObject);
    }
}
