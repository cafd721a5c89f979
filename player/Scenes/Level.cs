// The level scenes 1.1 ... 1.20: one board builder serves every level.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void Level()
    {
    }
}
