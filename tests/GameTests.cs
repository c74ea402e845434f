// What the game does, played through the example's scene (example/Scene.cs) with frames of input.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so every test starts from a freshly loaded scene.
	/// Test parallelization is turned off because the Engine's scene and input are static.
	/// </summary>
	public GameTests()
	{
		Scene.Load();
	}

	static void Play(params string[] lines)
	{
		foreach (string line in lines)
			Assert.True(Program.Play(line));
	}

	static Transform Find(string name) => GameObject.Find(name).transform;

	static string Score(int number) => GameObject.Find("Score_P" + number + "_UI").GetComponent<Text>().text;

	static Transform[] Bullets() => Find("Bullet_Parent").Cast<Transform>().Select(b => b.GetComponentInChildren<Rigidbody2D>().transform).ToArray();

	static float Height(int pillar) => Find("Pillar_" + pillar).position.y;

	static void WaitForScore(int number, string score)
	{
		// The loop waits at most 300 frames, 6 s, checking the score after each frame.
		for (int i = 0; i < 300 && Score(number) != score; i++)
			Play("1");
		Assert.Equal(score, Score(number));
	}

	[Fact]
	public void StartScreenHoldsTimeUntilAnyKey()
	{
		Play("50");
		Assert.NotNull(GameObject.Find("StartScreen"));
		// Before any key is pressed, 50 frames leave the pillar exactly at 0. After Space, it
		// sinks below 0.
		Assert.Equal(0f, Height(1));
		Play("1 Space", "50");
		Assert.Null(GameObject.Find("StartScreen"));
		Assert.True(Height(1) < 0);
	}

	[Fact]
	public void PlayerRunsJumpsAndTurns()
	{
		Transform p1 = Find("P1");
		Evmetor_NewPlatformCharacter character = p1.GetComponent<Evmetor_NewPlatformCharacter>();
		// Every test starts with "1 Space" to leave the start screen before the actual inputs.
		Play("1 Space", "3 Horizontal_1=1");
		Assert.True(p1.position.x > -3.5f);
		Play("1 Jump_1", "20");
		Assert.True(p1.position.y > 3);
		Play("70");
		Assert.True(character.m_Grounded);
		// Standing on a pillar whose top is at 0 puts the centre of the 2-high player near y 1.
		Assert.InRange(p1.position.y, 0.8f, 1);
		Play("2 Horizontal_1=-1");
		Assert.False(character.IsFacingRight());
	}

	[Fact]
	public void ClipOfFiveThenReload()
	{
		Image[] icons = Find("P1_UI").Find("Ammo").GetComponentsInChildren<Image>();
		Image gauge = Find("P1_UI").Find("Reloading").GetComponent<Image>();
		// Each Fire2_1 is followed by a line without it. GetButtonDown needs a frame in which the
		// button was not held, so two Fire2_1 lines in a row would count as one shot.
		Play("1 Space", "1 Fire2_1", "1");
		Assert.Equal(new[] { true, true, true, true, false }, icons.Select(i => i.enabled));
		Play("1 Fire2_1", "1", "1 Fire2_1", "1", "1 Fire2_1", "1", "1 Fire2_1", "1", "1 Fire2_1");
		Assert.Equal(5, Bullets().Length);
		Assert.All(icons, i => Assert.False(i.enabled));
		Play("50");
		// After 1 s the gauge is about half full, and 55 frames later all icons are back, so the
		// test expects a reload of about 2 s.
		Assert.InRange(gauge.fillAmount, 0.4f, 0.6f);
		Play("55");
		Assert.All(icons, i => Assert.True(i.enabled));
	}

	[Fact]
	public void LoweringBulletSinksThePillarItMeets()
	{
		Play("1 Space", "1 Fire2_1", "100");
		Assert.Empty(Bullets());
		Assert.True(Height(2) < Height(1) - 0.3f);
	}

	[Fact]
	public void PillarAtTheBottomWaitsThenBoostsUp()
	{
		// The death zone is turned off so that P2, sinking with its pillar to -6, does not end the
		// round.
		GameObject.Find("DeathZone").SetActive(false);
		Evmetor_MovingPillar pillar = Find("Pillar_2").GetComponent<Evmetor_MovingPillar>();
		ParticleSystem particles = pillar.GetComponentInChildren<ParticleSystem>();
		Play("1 Space");
		// From 0, six MoveDown calls of movementAmount 1 target the bottomLimit of -6.
		for (int i = 0; i < 6; i++)
			pillar.MoveDown();
		for (int i = 0; i < 500 && Height(2) > -6; i++)
			Play("1");
		float bottom = Height(2);
		Play("20");
		// At the bottom, the pillar holds still for 20 frames and its particles stay off until
		// another MoveDown is called.
		Assert.Equal(bottom, Height(2));
		Assert.False(particles.isPlaying);
		pillar.MoveDown();
		Play("10");
		Assert.True(particles.isPlaying);
		Play("40");
		Assert.Equal(bottom, Height(2));
		Play("250");
		Assert.InRange(Height(2) - Height(1), 0.05f, 0.25f);
	}

	[Fact]
	public void FallingIntoTheDeathZoneEndsTheRound()
	{
		Transform p1 = Find("P1"), p2 = Find("P2");
		Play("1 Space", "10 Horizontal_2=1", "1 Fire2_2");
		WaitForScore(1, "1");
		Assert.Equal("0", Score(2));
		Assert.False(p2.Find("Model").gameObject.activeSelf);
		Play("100 Horizontal_1=1 Jump_1");
		// Despite 100 frames of input, P1 stays exactly at its start x. The test expects the
		// round-over pause to hold the players in place.
		Assert.Equal(-4f, p1.position.x);
		Assert.Single(Bullets());
		Play("60");
		Assert.InRange(p1.position.y, 0.99f, 1);
		Assert.Equal(4f, p2.position.x);
		Assert.True(p2.Find("Model").gameObject.activeSelf);
		// After the pause, P2 is alive again at x 4, its pillar is back near 0, and no bullet is
		// left.
		Assert.InRange(Height(2), -0.01f, 0);
		Assert.Empty(Bullets());
	}

	[Fact]
	public void FirstToFiveWinsTheMatch()
	{
		Play("1 Space");
		for (int round = 1; round < 5; round++)
		{
			Play("10 Horizontal_2=1");
			WaitForScore(1, round.ToString());
			Play("160");
		}
		Play("10 Horizontal_2=1");
		WaitForScore(1, "5");
		Assert.Equal("P1 VICTORY", GameObject.Find("Victory_Text").GetComponent<Text>().text);
		Play("1 Space");
		Assert.Equal("5", Score(1));
		Play("100", "1 Space");
		Assert.Equal("0", Score(1));
		Assert.Null(GameObject.Find("VictoryScreen"));
	}

	[Fact]
	public void EscapeDuringPlayClearsTheScores()
	{
		Play("1 Space", "10 Horizontal_2=1");
		WaitForScore(1, "1");
		Play("160", "3 Horizontal_1=1", "1 Escape");
		Assert.Equal("0", Score(1));
		Assert.Equal(-4f, Find("P1").position.x);
	}

	[Fact]
	public void SecondRoundOverOfARoundChangesNothing()
	{
		Play("1 Space", "80 Horizontal_1=-1 Horizontal_2=1");
		Assert.False(Find("P1").Find("Model").gameObject.activeSelf);
		Assert.False(Find("P2").Find("Model").gameObject.activeSelf);
		// Both players fall in the same round, but only one point is awarded in total.
		Assert.Equal(1, int.Parse(Score(1)) + int.Parse(Score(2)));
	}

	[Fact]
	public void AimTurnsTheShotForAPlayerFacingLeft()
	{
		Play("1 Space", "1 Fire2_2", "5");
		Assert.True(Bullets()[0].position.x < 3);
		Play("1 Vertical_2=1 Fire2_2", "5");
		Assert.True(Bullets()[1].position.y > 2.6f);
		// The last argument is a precision of 2 decimal places. The upward shot from P2 stays at x
		// 4.
		Assert.Equal(4, Bullets()[1].position.x, 2);
	}

	[Fact]
	public void RaisingBulletLiftsThePillarButNotPastTopLimit()
	{
		Evmetor_MovingPillar pillar = Find("Pillar_2").GetComponent<Evmetor_MovingPillar>();
		Play("1 Space", "1 Fire1_1", "100");
		Assert.Empty(Bullets());
		Assert.True(Height(2) > Height(1) + 0.3f);
		pillar.MoveUp();
		pillar.MoveUp();
		Play("300");
		Assert.InRange(Height(2) - Height(1), 1.95f, 2.05f);
	}

	[Fact]
	public void CheckGroundObjectRaisesThePillarBelowByThreeSlowSteps()
	{
		// Physics.Raycast sees only 3D Colliders, so the test gives pillar 1's body a 2×1×1 one,
		// centred at the body.
		Find("Pillar_1").Find("Body").gameObject.AddComponent<Collider>().size = new Vector3(2, 1, 1);
		Play("1 Space", "1");
		Find("P1").GetComponent<Evmetor_NewPlatformCharacter>().CheckGroundObject();
		Play("250");
		// The test expects pillar 1 to rise only 0.005 to 0.007 above pillar 2 after 5 s.
		Assert.InRange(Height(1) - Height(2), 0.005f, 0.007f);
	}
}
