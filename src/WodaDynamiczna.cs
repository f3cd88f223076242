using UnityEngine;

/// <summary>
/// Water that flows sideways 2.5 units a second, to the right when prawo is set, else to the left.
/// </summary>
[System.Serializable]
public class WodaDynamiczna : MonoBehaviour
{
	public bool prawo;

	void FixedUpdate()
	{
		float krok = 0.05f;		//krok fizyki co 0.02 s
		if(!prawo)
			krok = -krok;
		transform.position = transform.position+new Vector3(krok, 0, 0);
	}
}
