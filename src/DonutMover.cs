using UnityEngine;
using System.Collections;

/// <summary>
/// Awake puts every control point on the current position, so the gizmo starts as a single point.
/// </summary>
[ExecuteInEditMode]
public class DonutMover : MonoBehaviour {

	public Vector3 from;
	public Vector3 p1;
	public Vector3 p2;
	public Vector3 to;
	public float speed = 1;

	void Awake () {
		from = this.transform.position;
		p1 = this.transform.position;
		p2 = this.transform.position;
		to = this.transform.position;
	}

	/// <summary>
	/// Starts from the current position. A move already running is dropped, and its callback never
	/// fires.
	/// </summary>
	public void MoveTo ( Vector3 to, System.Action<DonutMover> onFinish ) {
		SetPositions(transform.position, to);
		StopAllCoroutines();
		StartCoroutine(_MoveTo(onFinish));
		
	}

	/// <summary>
	/// Cubic Bezier. p1 sits at the target height, shifted sideways from the start by -2 to 1 times
	/// the x distance. p2 equals the end. E.g. from.x 0 and to.x 10 give p1.x between -20 and 10.
	/// </summary>
	public void SetPositions ( Vector3 from, Vector3 to ) {
		this.from = from;
		this.to = to;
		float distX = to.x-from.x;
		p1 = from;
		p1.x += Random.Range(-distX*2, distX);
		p1.y = to.y;
		p2 = to;
	}
	
	/// <summary>
	/// speed is in world units per second. Dividing by the chord length turns it into curve
	/// fraction per second. If from equals to, the rate is infinite: t clamps to 1 in one step, and
	/// that step's turn to 1 degree.
	/// </summary>
	private IEnumerator _MoveTo ( System.Action<DonutMover> onFinish ) {
		float speed = this.speed / (to - from).magnitude;
		float t = 0;
		while (t < 1) {
			t = Mathf.Clamp01(t+speed*Time.deltaTime);
			transform.position = MathUtils.CalculateBezierPoint(t,from,p1,p2,to);
			Vector3 rotation = transform.eulerAngles;
			rotation += new Vector3(0,0,Mathf.Clamp01(speed*Time.deltaTime));
			transform.eulerAngles = rotation;
			yield return new WaitForFixedUpdate();
		}
		// onFinish runs once, after the last step has placed the object at to.
		if (onFinish != null) {
			onFinish(this);
		}
	}

	void OnDrawGizmosSelected () {
		float s = 0.01f;
		int c = 1000;
		for (var i=1; i<=c; i++) {
			Gizmos.color = Color.blue;
			Gizmos.DrawSphere(from, s);
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(to, s);
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(p1, s);
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(p2, s);
			Gizmos.color = Color.green;
			Gizmos.DrawLine(
				MathUtils.CalculateBezierPoint((i-1)/(float)c,from,p1,p2,to),
				MathUtils.CalculateBezierPoint(i/(float)c,from,p1,p2,to)
				);
		}
	}
}
