using UnityEngine;

public class WodaDynamiczna : MonoBehaviour
{
	public bool prawo;
}
