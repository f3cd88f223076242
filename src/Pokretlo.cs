using UnityEngine;

public class Pokretlo : MonoBehaviour
{
	public float czasTrwania;
	public int zasieg;

	public void Aktywacja()
	{
	}
}
