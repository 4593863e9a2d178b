/*
 * Names input codes: actions, plus paired horizontal and vertical axes for stick and D-pad.
 */
using UnityEngine;

public enum Code
{
    Jump,
    Hold,
    Camera,
    Horizontal,
    Vertical,
    D_Pad_Hor,
    D_Pad_Ver,
    RightStick_Hor,
    RightStick_Ver,
}
