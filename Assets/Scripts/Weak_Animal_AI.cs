/*
 * Carries two public floats, HPmax and health, and declares nothing else.
 */
using UnityEngine;

public class Weak_Animal_AI : MonoBehaviour {
	public float HPmax;
	public float health;
}
