/*
 * Pushes donuts away from this object's position. Boom finds every collider within radius, and for
 * each one that carries a DonutAnimation it makes the rigidbody non-kinematic and applies an
 * explosion force. It runs on Start when OnStart is set, and FreeGiftController also calls it.
 */
using UnityEngine;

public class DonutsExplosion : MonoBehaviour {

	public bool OnStart;
	public float radius = 5.0F;
	public float power = 10.0F;
	public float up = 3.0F;

	void Start () {
		if (OnStart) {
			Boom();
		}
	}

	public void Boom () {
		Debug.LogWarning("BOOM!");
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
		foreach (Collider c in colliders) {
			var donut = c.GetComponent<DonutAnimation>();
			if (donut != null) {
				// Kinematic bodies ignore forces, so this has to come before AddExplosionForce.
				donut.cachedRigidbody.isKinematic = false;
				donut.cachedRigidbody.AddExplosionForce(power, explosionPos, radius, up);
			}
		}
	}

	public void OnDrawGizmos () {
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
