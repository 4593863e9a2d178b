// Stand-in for the SimpleAnimation add-on component (Unity's public SimpleAnimation package, global namespace):
// nothing is animated; it remembers whether it plays.
using UnityEngine;

public class SimpleAnimation : MonoBehaviour
{
    public AnimationClip clip;

    public bool isPlaying { get; private set; }

    public bool Play(string stateName)
    {
        isPlaying = true;
        return true;
    }

    public void Stop() => isPlaying = false;
}
