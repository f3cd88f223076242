using UnityEngine;

[System.Serializable]
public class Pokretlo : MonoBehaviour
{
	public float czasTrwania;
	public int zasieg;

	/// <summary>
	/// Raises every platform within zasieg units of the crank for czasTrwania seconds. Dynamiczny
	/// counts whole seconds, so a half second is dropped: 1.5 gives 1.
	/// </summary>
	public void Aktywacja()		//uderzenie gracza
	{
		foreach(Dynamiczny platforma in FindObjectsOfType(typeof(Dynamiczny)))
		{
			if(Vector2.Distance(transform.position, platforma.transform.position)<=zasieg)
				platforma.Aktywacja((int)czasTrwania);
		}
	}
}
