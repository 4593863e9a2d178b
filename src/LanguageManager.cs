/*
 * Holds one global language flag in static state, which defaults to false.
 */
using UnityEngine;

/// <summary>
/// とりめいったら一番上に書いてねーん
/// </summary>
public static class LanguageManager
{
    private static bool        language=false;

    //trueで一個目
    public static void Set(bool flag)
    {
        language = flag;
    }
    
    public static bool Get()
    {
        return language;
    }

}
