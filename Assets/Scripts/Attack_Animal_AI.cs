/*
 * Carries two public floats, HPmax and health, with no methods of its own.
 */
using UnityEngine;

public class Attack_Animal_AI : MonoBehaviour {
	public float HPmax;
	public float health;
}
