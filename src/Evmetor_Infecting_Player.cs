/*
 * Tracks one player's ammo, reload timer, alive flag and spawn point, and mirrors ammo and reload
 * progress onto a UI found by player number. Input arrives through Aim and TryShoot, which forward
 * to the gun on the same object. Emptying the magazine starts a timed reload that Update counts
 * down. Kill hides the model, and Reset restores ammo, UI, position and input for the next round.
 */
using UnityEngine;
using UnityEngine.UI;

public class Evmetor_Infecting_Player : MonoBehaviour {

    Evmetor_Platform2DGun m_Gun;
    Evmetor_Platformer2DUserControl m_input;
    int bulletsLeft;
    bool reloading;
    float currentReloadTime;
    Vector3 startingPosition;

    public GameObject playerUIRoot;
    public Image[] bulletUIImages;
    public Image reloadImage;
    Transform modelRenderer;

    bool alive = true;

    public int playerNumber = 1;
    public int maxBullets = 5;
    public float reloadTime = 2.0f;

	// Use this for initialization
	void Awake () {

        startingPosition = transform.position;


        // The UI root name comes from the serialized playerNumber, so player 2 looks up "P2_UI".
        playerUIRoot = GameObject.Find("P" + playerNumber + "_UI");
        GetBulletUI();
        m_input = GetComponent<Evmetor_Platformer2DUserControl>();
        m_Gun = GetComponent<Evmetor_Platform2DGun>();
        bulletsLeft = maxBullets;

        currentReloadTime = reloadTime;

        modelRenderer = gameObject.transform.FindChild("Model");

	}

    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {


        if (reloading)
        {
            currentReloadTime -= Time.deltaTime;
            // When the timer drops below zero, it is refilled to the full reloadTime, so the next
            // reload starts from the full duration.
            if (currentReloadTime < 0)
            {
                currentReloadTime = reloadTime;
                bulletsLeft = maxBullets;
                ToggleAllBulletUIOn();
                reloading = false;
            }
            UpdateReloadingUI();
        }
	}

    public void Aim(float h, float v)
    {
        m_Gun.Aim(h, v);
    }

    public void TryShoot(int bulletType)
    {
        if(CheckBullets())
        {
            bulletsLeft--;
            // Hides the image at the new count. With 5 bullets, the first shot leaves 4 and hides
            // index 4, and the last shot hides index 0. The Ammo object needs at least maxBullets
            // images.
            ToggleBulletUIOff(bulletsLeft);
            m_Gun.Shoot(bulletType);
            // Reload is started only here, so it happens only when the magazine is empty.
            if(bulletsLeft == 0)
            {
                Reload();
            }
        }
    }

    bool CheckBullets()
    {
        if(bulletsLeft > 0)
        {
            return true;
        }
        return false;
    }

    void Reload()
    {
        reloading = true;
    }

    void GetBulletUI()
    {
        bulletUIImages = playerUIRoot.transform.FindChild("Ammo").GetComponentsInChildren<Image>();
        reloadImage = playerUIRoot.transform.FindChild("Reloading").GetComponentInChildren<Image>();
    }

    void ToggleBulletUIOff(int bulletNumber)
    {
        bulletUIImages[bulletNumber].enabled = false;
    }

    void ToggleAllBulletUIOn()
    {
        foreach (Image _UIBullet in bulletUIImages)
        {
            _UIBullet.enabled = true;
        }
    }

    void UpdateReloadingUI()
    {
        // Fill is remaining time over total: with reloadTime 2, after 0.5 s it reads 1.5 / 2 =
        // 0.75, then returns to 1 once the refill runs.
        float fillAmount = currentReloadTime / reloadTime;
        reloadImage.fillAmount = fillAmount;
    }

    public int GetPlayerNumber()
    { 
        return playerNumber;
    }

    public void EnablePlayer()
    {
        m_input.SetCanTakeInput(true);
    }
    public void DisablePlayer()
    {
        m_input.SetCanTakeInput(false);
    }

    public void Reset()
    {

        modelRenderer.gameObject.SetActive(true);
        reloading = false;
        bulletsLeft = maxBullets;
        currentReloadTime = reloadTime;
        ToggleAllBulletUIOn();
        // Since currentReloadTime was just set to reloadTime, this sets the reload fill back to 1.
        UpdateReloadingUI();
        transform.position = startingPosition;
        EnablePlayer();

        alive = true;
    }

    public void Kill()
    {
        // The alive guard makes repeated kills in one round do nothing, and only Reset sets it
        // back.
        if(alive)
        {
            print("KILL ");
            alive = false;
            modelRenderer.gameObject.SetActive(false);
        }
    }
}
