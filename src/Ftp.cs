using UnityEngine;

public class Ftp : MonoBehaviour
{
	public void EnableFTP(string sciezka, string nazwa)
	{
	}
}
