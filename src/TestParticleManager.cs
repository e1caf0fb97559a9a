/*
 * Shows car sparks at the world origin every five seconds, for as long as this object is active.
 */
using System.Collections;
using UnityEngine;

public class TestParticleManager : MonoBehaviour
{

  private IEnumerator Start ()
	{
		while (true)
		{
			ParticleManager.ShowCarSparks(Vector3.zero, Vector3.zero, null);
			yield return new WaitForSeconds(5f);
		}
	}

}
