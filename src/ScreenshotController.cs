/*
 * Keeps a snapshot of the game view taken when play enters the traffic-accident state, for UI
 * textures that attach to it. OnEnable creates a square RenderTexture whose side is the shorter
 * screen side. Once per crash, Update starts takeScreenshot_impl, which renders Camera.main into
 * it with a 1.3x zoom. The texture property returns the Texture2D copy if one exists and the
 * RenderTexture otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenshotController : SingletonMonoBehaviour<ScreenshotController> {

	public const float WAIT_SECONDS = 0.05f;

	public Texture texture {
		get {
			// Unity's null check also treats a destroyed texture as null, so after Detach destroys
			// the copy the RenderTexture is returned again.
			if (_texture2D != null)
				return _texture2D;
			return _canvas;
		}
	}

	private bool _crashed;
	private RenderTexture _canvas;
	private Texture2D _texture2D;
	private List<UITexture> _uiTextures = new List<UITexture>();

	public void Attach ( UITexture uiTexture ) {
		// Nulls and duplicates are ignored; a newly attached UI texture shows the current texture
		// at once.
		if (uiTexture != null && !_uiTextures.Contains(uiTexture)) {
			_uiTextures.Add(uiTexture);
			uiTexture.mainTexture = texture;
		}
	}

	public void Detach ( UITexture uiTexture ) {
		if (uiTexture != null)
			_uiTextures.Remove(uiTexture);
		// Only the copy is destroyed here; the RenderTexture lives until OnDisable.
		if (_uiTextures.Count == 0 && _texture2D != null) {
			DestroyImmediate(_texture2D);
		}
	}

	protected override void OnEnable () {
		base.OnEnable();
		var size = Mathf.Min(Screen.width,Screen.height);
		_canvas = new RenderTexture(size, size, 24, RenderTextureFormat.ARGB32);
	}

	protected override void OnDisable () {
		DestroyImmediate(_canvas);
		if (_texture2D != null)
			DestroyImmediate(_texture2D);
		base.OnDisable();
	}

	/// <summary>
	/// Copies the canvas into a Texture2D once and repoints every attached UI texture to that copy.
	/// </summary>
	private void CreateTexture2D () {
		if (_texture2D == null) {
			Debug.Log("Move content from RenderTexture to Texture2D");
			_texture2D = new Texture2D(_canvas.width, _canvas.height, TextureFormat.RGB24, false);
			// ReadPixels reads from RenderTexture.active, so the previous target is saved and
			// restored around it.
			var rt = RenderTexture.active;
			RenderTexture.active = _canvas;
			_texture2D.ReadPixels(new Rect(0, 0, _canvas.width, _canvas.height), 0, 0);
			_texture2D.Apply();
			RenderTexture.active = rt;
			for (int i=0; i<_uiTextures.Count; i++) {
				if (_uiTextures[i] != null) {
					_uiTextures[i].mainTexture = _texture2D;
				}
			}
		}
	}
	
	private IEnumerator takeScreenshot_impl () {
		yield return new WaitForSeconds(WAIT_SECONDS);
		yield return new WaitForEndOfFrame();
		var camera = Camera.main;
		if (camera == null) {
			Debug.Log("No active camera is found");
			yield break;
		}
		var prevRT = camera.targetTexture;
		camera.targetTexture = _canvas;
		// Scaling x and y by 1.3 magnifies the view about its centre; ResetProjectionMatrix below
		// returns the camera to its automatic projection.
		camera.projectionMatrix = camera.projectionMatrix * Matrix4x4.Scale(new Vector3(1.3f, 1.3f, 1f));
		camera.Render();
		camera.targetTexture = prevRT;
		camera.ResetProjectionMatrix();
		Debug.Log("screenshoted!");
	}

	void Update () {
		// _crashed limits the capture to one per accident; returning to PlayingGame re-arms it.
		if (GamePlay.state == GamePlay.State.PlayingTrafficAccidentEffect
		    && !_crashed) {
			_crashed = true;
			StartCoroutine(takeScreenshot_impl());
		}
		if (GamePlay.state == GamePlay.State.PlayingGame) {
			_crashed = false;
		}
	}
}
