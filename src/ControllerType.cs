/// <summary>
/// Input device that drives a Player.
/// </summary>
public enum ControllerType
{
	Keyboard
}
