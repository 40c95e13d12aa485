/// <summary>
/// Current player's input mode; SetBusy temporarily replaces a mode with BUSY.
/// </summary>
public enum PlayerStates
{
    NONE,
    MOVE,
    SHOOT,
    TACKLE,
    PASS,
    BUSY
}
