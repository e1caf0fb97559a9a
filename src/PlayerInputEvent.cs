/// <summary>
/// Player input actions; None is declared last, so the default value 0 is MoveLeft.
/// </summary>
public enum PlayerInputEvent
{
	MoveLeft,
	MoveRight,
	SpeedUp,
	SlowDown,
	None
}
