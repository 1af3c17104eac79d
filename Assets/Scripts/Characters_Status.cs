/*
 * Carries two public floats, hpmax and hp, with no methods of its own.
 */
using UnityEngine;

public class Characters_Status : MonoBehaviour {
	public float hpmax;
	public float hp;
}
