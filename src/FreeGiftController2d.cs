/*
 * Plays the 2D free-gift sequence on a prize box whose donut sprites are children of donutAll.
 * Start records the children's local positions. _Play opens the box and prepares up to
 * maxDonutsCount donuts. It waits for the Open state plus a delay, then flies each donut to the
 * donut widget's screen position with its DonutMover. When every donut has deactivated itself, it
 * closes the box, waits again and calls the finish callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FreeGiftController2d : MonoBehaviour {

	[SerializeField] private Animator prizeboxAnimator;
	[SerializeField] private GameObject donutAll;
	private int maxDonutsCount = 40;
	private float donutAnimationDelay = 1;
	private float donutAnimationDuration = 0.01f;
	private List<GameObject> donuts = new List<GameObject>();
	private List<Vector3> donutsStartPositions = new List<Vector3>();

	public bool isPlaying { get; private set; }

	void Start () {
		foreach (Transform child in donutAll.transform) {
			donutsStartPositions.Add(child.localPosition);
		}
	}

	public void Play (int donutsCount, System.Action onStartAnimation, System.Action onFinishAnimation) {
		StartCoroutine(_Play(donutsCount, onStartAnimation, onFinishAnimation));
	}

	private List<GameObject> MakeGroupDonuts ( int count ) {
		// Requests outside 0 to 40 are clamped, so at most 40 donuts show.
		count = Mathf.Clamp(count, 0, maxDonutsCount);
		List<GameObject> result = new List<GameObject>();
		var child0 = donutAll.transform.GetChild(0);
		// Length of the widget bounds' half-size vector, used as the range for random positions of
		// extra donuts.
		var delta = donutAll.GetComponent<UIWidget>().CalculateBounds().extents.magnitude;
		// Visits every existing child, and more if count needs them: 25 children with count 30
		// creates 5 clones, while count 10 hides children 10 to 24.
		for (int i=0; i<Mathf.Max(donutAll.transform.childCount, count); i++) {
			GameObject donut;
			if (i >= donutAll.transform.childCount) {
				// Clones copy the first child with a random spin and stay under the same parent,
				// so later calls reuse them as ordinary children.
				donut = GameObject.Instantiate(child0.gameObject);
				donut.transform.parent = child0.parent;
				donut.transform.localScale = child0.localScale;
				donut.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(0,360.0f));
			} else {
				donut = donutAll.transform.GetChild(i).gameObject;
			}
			donut.SetActive(i<count);
			if (i < count) {
				// Donuts that existed at Start return to their recorded spots; clones get a random
				// spot within plus or minus delta.
				if (i < donutsStartPositions.Count) {
					donut.transform.localPosition = donutsStartPositions[i];
				} else {
					donut.transform.localPosition = new Vector3(Random.Range(-delta,delta), Random.Range(-delta,delta), 0);
				}
				result.Add(donut);
			}
		}
		// Reversed so the highest-index donut launches first.
		result.Reverse();
		return result;
	}
	
	private IEnumerator _Play (int donutsCount, System.Action onStartAnimation, System.Action onFinishAnimation) {
		isPlaying = true;
		prizeboxAnimator.SetTrigger("open");
		var group = MakeGroupDonuts(donutsCount);
		// Polls each fixed step until layer 0 of the box animator is in the Open state.
		while (!prizeboxAnimator.GetCurrentAnimatorStateInfo(0).IsName("Open")) {
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForSeconds(donutAnimationDelay);
		if (onStartAnimation != null) {
			onStartAnimation();
		}
		// The camera among donutAll's parents converts the widget's screen position to a world
		// point.
		var camera = donutAll.GetComponentInParent<Camera>();
		
		Vector3 destination = camera.ScreenToWorldPoint(ScreenController.instance.widgetDonutScreenPosition);
		var dist = (destination - donutAll.transform.position).magnitude;
		// Uses the requested count, not the clamped one: 20 donuts give 0.2 seconds, so speed is
		// dist divided by 0.2.
		var time = donutAnimationDuration*donutsCount;
		float speed = dist / time;
		// Launches one donut every donutAnimationDuration seconds. Each deactivates itself on
		// arrival.
		foreach (GameObject child in new List<GameObject>(group)) {
			child.GetComponent<DonutMover>().MoveTo(destination, (mover)=>mover.gameObject.SetActive(false));
			yield return new WaitForSeconds(donutAnimationDuration);
		}
		// Find yields null once no donut is active, which ends the wait.
		while (group.Find((GameObject a) => a.activeSelf)) {
			yield return new WaitForFixedUpdate();
		}
		
		prizeboxAnimator.SetTrigger("close");
		yield return new WaitForSeconds(donutAnimationDelay);
		isPlaying = false;
		if (onFinishAnimation != null) {
			onFinishAnimation();
		}
	}

	public void StopAnimation () {
		foreach (Transform child in donutAll.transform) {
			// DonutMover reads speed when a move begins, so this affects moves started after the
			// call; there, t reaches 1 in the first step.
			child.GetComponent<DonutMover>().speed = float.MaxValue;
		}
	}
}
