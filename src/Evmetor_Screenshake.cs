using UnityEngine;

/// <summary>
/// Camera shake via iTween using inspector-set amount and duration.
/// </summary>
public class Evmetor_Screenshake : MonoBehaviour {

    public Vector3 shakeAmount;
    public float shakeDuration;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void Shake()
    {
        iTween.ShakePosition(gameObject, shakeAmount, shakeDuration);
    }
}
