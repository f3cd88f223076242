using UnityEngine;

public class Woda : MonoBehaviour
{
	public bool start;
}
