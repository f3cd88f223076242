/*
 * Holds a public integer array and transform list, with no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class Zawartosc : MonoBehaviour {

	public int[] tablica;
	public List<Transform> lista = new List<Transform>();
}
