/// <summary>
/// The stages of a touch, from Idle through Began, Stationary and Moving to Ended.
/// </summary>
public enum TouchState
{
    Idle,
    Began,
    Stationary,
    Moving,
    Ended
}
