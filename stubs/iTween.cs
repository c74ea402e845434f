// Working replacement for iTween's ShakePosition: added to the target, it moves the target to its
// rest position plus a random offset within +-amount each Update for `time` seconds of scaled time,
// then puts it back at rest and removes itself.
using System;
using UnityEngine;

public class iTween : MonoBehaviour
{
	static Random s_Random = new Random();
	Vector3 m_Rest;
	Vector3 m_Amount;
	float m_TimeLeft;

	/// <summary>
	/// A shake started while one runs on the same target restarts that one from the same rest position.
	/// </summary>
	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		iTween shake = target.GetComponent<iTween>();
		if (shake == null)
		{
			shake = target.AddComponent<iTween>();
			shake.m_Rest = target.transform.position;
		}
		shake.m_Amount = amount;
		shake.m_TimeLeft = time;
	}

	void Update()
	{
		m_TimeLeft -= Time.deltaTime;
		if (m_TimeLeft <= 0)
		{
			transform.position = m_Rest;
			Destroy(this);
			return;
		}
		transform.position = m_Rest + new Vector3(Offset(m_Amount.x), Offset(m_Amount.y), Offset(m_Amount.z));
	}

	static float Offset(float amount) => (float)(s_Random.NextDouble() * 2 - 1) * amount;
}
