using UnityEngine;

public class Swietlik : MonoBehaviour
{
	public Transform obiekt;
}
