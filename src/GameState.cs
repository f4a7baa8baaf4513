/// <summary>
/// Game phases; movement, physics and spawning run only in Running.
/// </summary>
public enum GameState
{
    Ready = 0,
    Running = 1,
    EndSuccess = 2,
    EndFail = 3,
    Pause = 4,
}
