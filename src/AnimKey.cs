/// <summary>
/// Names animation keys grouped by character; NONE is 0, so it is the default.
/// </summary>
public enum AnimKey
{
    NONE, 
    //----- Greta -----
    Hold, 
    Kill,
    Pull,
    Push,
    Walk,
    Off,
    On,
    
    //----- Fumira ------
    Jump,
    Fall,
    Ladders,
    Idle,

    //----- Common -----
    DoorIn,
    DoorOut
}
