using UnityEngine;
using System.Collections;

[System.Serializable]
public class Winda : MonoBehaviour
{
	public float postoj;
	public float predkosc;
	public Vector2 cel;

	/// <summary>
	/// Goes from where it was placed to cel and back for ever, predkosc units a second, stopping
	/// postoj seconds at each end. The player rides it as its child (Gracz.WykrywaniePodloza).
	/// </summary>
	IEnumerator Start ()
	{
		Vector2[] punkty = {transform.position, cel};		//0 miejsce postawienia, 1 cel trasy
		for(int i=1; ; i=1-i)
		{
			while((Vector2)transform.position!=punkty[i])
			{
				Vector2 krok = Vector2.MoveTowards(transform.position, punkty[i], predkosc*Time.fixedDeltaTime);
				transform.position = new Vector3(krok.x, krok.y, transform.position.z);		//warstwa zostaje
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(postoj);		//postój na końcu trasy
		}
	}
}
