/*
 * Adds a Playable extension method that sets the given time twice in succession.
 */
using UnityEngine;
using UnityEngine.Playables;

public static class CustomPlayableExtensions
{
    public static void ResetTime(this Playable playable, float time)
    {
        playable.SetTime(time);
        playable.SetTime(time);
    }
}
