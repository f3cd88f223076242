using UnityEngine;

/// <summary>
/// The firefly of the dark world: each fixed step it closes a tenth of the way to obiekt, the
/// player's "Swietlik" point, as the pet follows its place in Panel.FixedUpdate.
/// </summary>
[System.Serializable]
public class Swietlik : MonoBehaviour
{
	public Transform obiekt;

	void FixedUpdate()
	{
		Vector2 pozycja = Vector2.Lerp(transform.position, obiekt.position, 0.1f);
		transform.position = new Vector3(pozycja.x, pozycja.y, obiekt.position.z);
	}
}
