// The host's part of loading the game: builds in code the scene that Unity would load, with the
// names that the scripts look up and the values set in the inspector.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	/// <summary>
	/// Layer 8 gives the player's ground mask 1 &lt;&lt; 8 = 256, so only the pillar bodies placed
	/// on this layer count as ground.
	/// </summary>
	public const int Ground = 8;

	public static void Load()
	{
		Engine.NewScene();
		// The z of -10 and the MainCamera tag matter because Camera.main finds the camera by that
		// tag.
		GameObject camera = Make("Main Camera", null, 0, 0);
		camera.transform.position = new Vector3(0, 0, -10);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		Evmetor_Screenshake shake = camera.AddComponent<Evmetor_Screenshake>();
		shake.shakeAmount = new Vector3(0.2f, 0.2f, 0);
		shake.shakeDuration = 0.3f;

		// The manager is made first, but its p1 and p2 are filled in only at the end of Load,
		// after the players exist.
		GameManager manager = Make("Manager", null, 0, 0).AddComponent<GameManager>();
		Make("StartScreen", null, 0, 0);
		// Victory_Text is a child of VictoryScreen, so Program reaches it through transform.Find
		// on the screen.
		Make("Victory_Text", Make("VictoryScreen", null, 0, 0).transform, 0, 0).AddComponent<Text>();
		Make("Score_P1_UI", null, 0, 0).AddComponent<Text>().text = "0";
		Make("Score_P2_UI", null, 0, 0).AddComponent<Text>().text = "0";
		for (int number = 1; number <= 2; number++)
		{
			Transform ui = Make("P" + number + "_UI", null, 0, 0).transform;
			Transform ammo = Make("Ammo", ui, 0, 0).transform;
			// Each player gets five ammo icons, Bullet_0 to Bullet_4, under its own Ammo object.
			// Program counts the enabled ones.
			for (int icon = 0; icon < 5; icon++)
				Make("Bullet_" + icon, ammo, 0, 0).AddComponent<Image>();
			Make("Reloading", ui, 0, 0).AddComponent<Image>();
		}
		// Bullet_Parent starts empty. Program and the tests read its children as the bullets in
		// flight.
		Make("Bullet_Parent", null, 0, 0);

		Transform pillars = Make("Pillars", null, 0, 0).transform;
		// The pillars stand at x -4 and 4, under the players' starting x.
		Pillar(pillars, 1, -4);
		Pillar(pillars, 2, 4);

		GameObject deathZone = Make("DeathZone", null, 0, -7);
		deathZone.AddComponent<Evmetor_DeathZone>();
		Collider2D zone = deathZone.AddComponent<Collider2D>();
		// The death zone is centred at y -7 and is 40 by 4, so it spans x -20..20 and y -9..-5. As
		// a trigger it stops nothing and only sends enter messages.
		zone.size = new Vector2(40, 4);
		zone.isTrigger = true;

		// Each call to Bullet builds a fresh prefab, so the two players do not share bullet
		// prefabs.
		manager.p1 = Player(1, -4, Bullet(1), Bullet(2));
		manager.p2 = Player(2, 4, Bullet(1), Bullet(2));
	}

	static GameObject Make(string name, Transform parent, float x, float y)
	{
		GameObject made = new GameObject(name);
		made.transform.parent = parent;
		// The parent is set before the local position, so x and y are taken relative to the
		// parent.
		made.transform.localPosition = new Vector3(x, y, 0);
		return made;
	}

	static void Pillar(Transform pillars, int number, float x)
	{
		GameObject pillar = Make("Pillar_" + number, pillars, x, 0);
		pillar.tag = "Pillar";
		Evmetor_MovingPillar moving = pillar.AddComponent<Evmetor_MovingPillar>();
		moving.topLimit = 2;
		moving.bottomLimit = -6;
		moving.speed = 1;
		moving.movementAmount = 1;
		moving.constantMovement = 0.1f;
		GameObject body = Make("Body", pillar.transform, 0, 0);
		body.layer = Ground;
		Collider2D box = body.AddComponent<Collider2D>();
		// The box is offset (0,-5) and sized 2 by 10, so with the pillar at y 0 it spans y -10..0
		// and x ±1. The top sits at the pillar's own y. A player whose 1 by 2 collider is centred
		// at y 1 therefore rests exactly on it.
		box.offset = new Vector2(0, -5);
		box.size = new Vector2(2, 10);
		Make("Particles", pillar.transform, 0, 0).AddComponent<ParticleSystem>();
	}

	static Evmetor_Infecting_Player Player(int number, float x, GameObject bullet1, GameObject bullet2)
	{
		GameObject player = Make("P" + number, null, x, 1);
		player.tag = "Player";
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<Collider2D>().size = new Vector2(1, 2);
		player.AddComponent<Animator>();
		Evmetor_NewPlatformCharacter character = player.AddComponent<Evmetor_NewPlatformCharacter>();
		// m_WhatIsGround is a non-public field, so it is set by reflection. If the name did not
		// match, GetField would return null and SetValue would throw.
		typeof(Evmetor_NewPlatformCharacter).GetField("m_WhatIsGround", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(character, (LayerMask)(1 << Ground));
		Evmetor_Infecting_Player infecting = player.AddComponent<Evmetor_Infecting_Player>();
		infecting.playerNumber = number;
		Evmetor_Platform2DGun gun = player.AddComponent<Evmetor_Platform2DGun>();
		gun.bullet1 = bullet1;
		gun.bullet2 = bullet2;
		gun.shootForce = 500;
		player.AddComponent<Evmetor_Platformer2DUserControl>();
		Make("Model", player.transform, 0, 0);
		// At y -1 from the player's centre, GroundCheck sits on the bottom edge of the 2-high
		// collider.
		Make("GroundCheck", player.transform, 0, -1);
		Make("CeilingCheck", player.transform, 0, 1);
		// For P1 at x -4, SpawnPoint ends up at world (-3, 1.5). For P2 the 180° turn about y maps
		// local (1, 0) to (-1, 0), giving (3, 1.5).
		Make("SpawnPoint", Make("AimPivot", player.transform, 0, 0.5f).transform, 1, 0);
		if (number == 2)
			player.transform.rotation = Quaternion.Euler(0, 180, 0);
		return infecting;
	}

	/// <summary>
	/// A prefab outside the scene; the bullet script sits on a child, as KillBullet expects.
	/// </summary>
	static GameObject Bullet(int bulletType)
	{
		// The root and its Shell are first registered in the scene, then Engine.Prefab takes them
		// out again. They get no Awake and no physics, and serve only as a source for Instantiate.
		GameObject root = new GameObject("Bullet_" + bulletType);
		GameObject shell = Make("Shell", root.transform, 0, 0);
		shell.AddComponent<Rigidbody2D>().mass = 2;
		shell.AddComponent<Collider2D>().size = new Vector2(0.3f, 0.3f);
		Evmetor_Infecting_Bullet bullet = shell.AddComponent<Evmetor_Infecting_Bullet>();
		bullet.bulletType = bulletType;
		bullet.RotationSpeed = new Vector3(0, 0, 360);
		Engine.Prefab(root);
		return root;
	}
}
