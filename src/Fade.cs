using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

internal enum Fade
{
    /// <summary>
    /// fadeIn is 0, so an uninitialized Fade field means fading in.
    /// </summary>
    fadeIn, fadeOut
}
