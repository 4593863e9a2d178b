// Stand-in for the SimpleAnimation add-on component (Unity's public SimpleAnimation package, global namespace):
// nothing is animated; it remembers what it was asked to play.
using UnityEngine;

public class SimpleAnimation : MonoBehaviour
{
    public AnimationClip clip;
    public string playingState;   // stand-in: the last name given to Play

    public bool isPlaying { get; private set; }

    public bool Play(string stateName)
    {
        playingState = stateName;
        isPlaying = true;
        return true;
    }

    public void Stop() => isPlaying = false;
}
