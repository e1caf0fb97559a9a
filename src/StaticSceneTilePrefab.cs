using UnityEngine;


public class StaticSceneTilePrefab : MonoBehaviour 
{	
	#if UNITY_EDITOR
	public bool showInSceneView;
	#endif
}
