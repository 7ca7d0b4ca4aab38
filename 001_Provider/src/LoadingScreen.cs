/*
 * Holds a static level name, menu by default, that lasts across scene changes.
 */
using UnityEngine;

public static class LoadingScreen {
    public static string levelName = "menu";
}
