using UnityEngine;

/// <summary>
/// Parent of the car cameras; finds them by screen even while they are switched off.
/// </summary>
public class CarCameraUIHolder : SingletonMonoBehaviour<CarCameraUIHolder> {

	private CarCameraUI[] _cameras;

	/// <summary>
	/// Null when there is no holder or no camera for the screen.
	/// </summary>
	public static CarCameraUI Get( CarCameraUI.ScreenType type ) {
		if ( instance == null )
			return null;
		if ( instance._cameras == null )
			instance._cameras = instance.GetComponentsInChildren< CarCameraUI >( true );
		foreach ( CarCameraUI carCamera in instance._cameras ) {
			if ( carCamera != null && carCamera.screenType == type )
				return carCamera;
		}
		return null;
	}
}
