/*
 * Collects the names of the game's scenes as string constants in one static class with no other
 * behaviour.
 */
using UnityEngine;

public static class SceneName
{    
    public const string LAUNCH_SCREEN = "Launch_Screen";

    public const string INTRO_LEVEL_0 = "Intro_Level_0";
    public const string INTRO = "Intro";
    public const string FINAL = "Final";
    public const string LEVEL_0 = "Level_0";
    public const string INTRO_LEVEL_1 = "Intro_Level_1";
}
