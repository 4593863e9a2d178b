using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

internal enum Fade
{
    /// <summary>
    /// fadeIN is 0, so an uninitialized Fade field means fading in.
    /// </summary>
    fadeIN, fadeOut
}
