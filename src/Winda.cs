using UnityEngine;

public class Winda : MonoBehaviour
{
	public float postoj;
	public float predkosc;
	public Vector2 cel;
}
