/*
 * Carries two public floats, HPmax and health, and declares nothing else.
 */
using UnityEngine;

public class AiBehaviorsGetHit : MonoBehaviour {
	public float HPmax;
	public float health;
}
