/*
 * Pairs one texture shown by a display with the seconds it has been on screen. The default
 * viewable uses a fixed ID, which IsDefault compares against, while ad viewables use their
 * campaign ID. AreSimilar compares IDs only.
 */
using UnityEngine;

namespace Torlara.Runtime.Display.Data
{
    internal class Viewable
    {
        private static string DEFAULT_ID = "devAssignedTexture";

        string id;
        float duration;

        Texture2D texture;

        /// <summary>
        /// The texture-only constructor marks the editor's own texture as the default viewable.
        /// </summary>
        internal Viewable(Texture2D texture) : this(DEFAULT_ID, texture) { }

        internal Viewable(string campaignID, Texture2D texture)
        {
            id = campaignID;
            this.texture = texture;
            duration = 0;
        }

        internal bool AreSimilar(Viewable other)
        {
            return other.id == id;
        }

        internal void IncrementDuration (float deltaDuration)
        {
            duration += deltaDuration;
        }

        internal bool IsDefault { get { return id == DEFAULT_ID; } }
        internal string ID { get { return id; } }
        internal float Duration { get { return duration; } }
        internal Texture2D Texture { get { return texture; } }
    }
}
