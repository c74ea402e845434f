/*
 * Runs the match as a small state machine: a paused start screen, rounds in progress, and a
 * game-over screen. A player death reports the loser to RoundOver, which credits the opponent and
 * freezes input. It then either schedules a round reset after 3 seconds or ends the match once a
 * score reaches scoreToWin. Reset returns pillars, bullets and players to their starting state.
 * GameOverReset also clears scores and is reached by any key after game over or by Escape
 * mid-match.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

    public Evmetor_Infecting_Player p1;
    public Evmetor_Infecting_Player p2;

    int score_p1;
    int score_p2;

    public Text score_p1_text;
    public Text score_p2_text;

    public Evmetor_MovingPillar[] pillars;
    Transform bulletParent;

    public Text victoryText;
    public GameObject victoryScreen;

    public GameObject startScreen;

    public bool onStartScreen = true;

    public int scoreToWin = 5;

    public bool gameInProgress = true;
    public bool gameOver;
    public bool canGameOverReset;

    void Awake () {

        startScreen = GameObject.Find("StartScreen");
        bulletParent = GameObject.Find("Bullet_Parent").GetComponent<Transform>();
        victoryScreen = GameObject.Find("VictoryScreen");
        victoryText = GameObject.Find("Victory_Text").GetComponent<Text>();
        score_p1_text = GameObject.Find("Score_P1_UI").GetComponent<Text>();
        score_p2_text = GameObject.Find("Score_P2_UI").GetComponent<Text>();

        HideWinScreen();
        startScreen.SetActive(true);
        // A timeScale of zero holds physics, deltaTime-driven motion and WaitForSeconds until
        // BeginFromStartScreen restores it to 1.
        Time.timeScale = 0f;

        GetAllPillars();
	}

    void Start () {
	
	}
	
	void Update () {

        if(onStartScreen)
        {
            if(Input.anyKey)
            {
                BeginFromStartScreen();
            }
        }
        else
        {
            // During game over, keys are ignored until GameOverResetDelay sets canGameOverReset,
            // so the victory screen stays up for at least 2 seconds.
            if (gameOver)
            {
                if (canGameOverReset)
                {
                    if (Input.anyKey)
                    {
                        GameOverReset();
                    }
                }
            }
            else
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    GameOverReset();
                }
            }
        }
	}

    void BeginFromStartScreen()
    {
        onStartScreen = false;
        startScreen.SetActive(false);
        Time.timeScale = 1f;
    }

    void GetAllPillars()
    {
        pillars = GameObject.Find("Pillars").GetComponentsInChildren<Evmetor_MovingPillar>();
    }

    public void RoundOver(int whoLost)
    {
        // The flag lets only the first death of a round count, for example when both players fall
        // into a death zone. It stays false until Reset.
        if(gameInProgress)
        {
            gameInProgress = false;
            if(whoLost == 1)
            {
                AddScore(2);
            }
            else
            {
                AddScore(1);
            }
            DisablePlayers();
            // Gameover receives the loser: if player 1 reaches scoreToWin (5 by default),
            // Gameover(2) runs and shows "P1 VICTORY".
            if(score_p1 >= scoreToWin)
            {
                Gameover(2);
            }
            else if(score_p2 >= scoreToWin)
            {
                Gameover(1);
            }
            else
            {
                StartCoroutine(WaitReset());
            }
        }
    }

    public void Gameover(int whoLost)
    {
        if(!gameOver)
        {
            gameOver = true;
            if (whoLost == 1)
            {
                victoryText.text = "P2 VICTORY";
            }
            else
            {
                victoryText.text = "P1 VICTORY";
            }
            ShowWinScreen();
            DisablePlayers();
            StartCoroutine(GameOverResetDelay());
            // Stopping the pillars freezes the arena behind the victory screen, and each pillar's
            // Reset sets canMove back to true.
            foreach (Evmetor_MovingPillar _pillar in pillars)
            {
                _pillar.SetCanMove(false);
            }
        }
    }

    void AddScore(int playerNumber)
    {
        if(playerNumber == 1)
        {
            score_p1 ++;
        }
        else
        {
            score_p2 ++;
        }
        SetScoreText();
    }

    void ShowWinScreen()
    {
        victoryScreen.SetActive(true);
    }

    void HideWinScreen()
    {
        victoryScreen.SetActive(false);
    }

    void SetScoreText()
    {
        score_p1_text.text = score_p1.ToString();
        score_p2_text.text = score_p2.ToString();
    }

    void DisablePlayers()
    {
        p1.DisablePlayer();
        p2.DisablePlayer();
    }

    IEnumerator WaitReset()
    {
        // WaitForSeconds uses scaled time, so this counts in real seconds only while timeScale is
        // 1.
        yield return new WaitForSeconds(3f);
        Reset();
    }

    void Reset()
    {
        HideWinScreen();
        foreach (Evmetor_MovingPillar _pillar in pillars)
        {
            _pillar.Reset();
        }
        // Removes every bullet the gun parented under Bullet_Parent.
        foreach (Transform _child in bulletParent)
        {
            Destroy(_child.gameObject);
        }

        // Player Reset re-enables input, which undoes the earlier DisablePlayers call.
        p1.Reset();
        p2.Reset();

        gameInProgress = true;
    }

    IEnumerator GameOverResetDelay()
    {
        yield return new WaitForSeconds(2f);
        canGameOverReset = true;
    }

    void GameOverReset()
    {
        // Cancels a pending WaitReset or GameOverResetDelay so neither fires into the new match,
        // which Reset then starts immediately.
        StopAllCoroutines();
        canGameOverReset = false;
        score_p1 = 0;
        score_p2 = 0;
        SetScoreText();
        gameOver = false;
        Reset();
    }
}
