/*
 * Ends the round when a Player-tagged collider enters this trigger: the GameManager on the Manager
 * object is told that player's number, then the player hides its model.
 */
using UnityEngine;

public class Evmetor_DeathZone : MonoBehaviour {

    Evmetor_Infecting_Player player;
    GameManager gm;

	void Awake () {

        gm = GameObject.Find("Manager").GetComponent<GameManager>();

	}

    void Start () {
	
	}
	
	void Update () {
	
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player" )
        {
            player = other.gameObject.GetComponent<Evmetor_Infecting_Player>();
            print("KILLPLAYER: " + player.GetPlayerNumber());
            gm.RoundOver(player.GetPlayerNumber());
            player.Kill();
        }
    }
}
