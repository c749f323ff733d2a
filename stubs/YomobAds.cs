// Stand-in for the Yomob ad network SDK, which can't be reached here: a test ad is always ready and, when
// shown, closes on the next frame as watched to the end; a test's own call to SkipNext makes the next one
// close as skipped.
using System;
using UnityEngine;

namespace Yomob
{
    public static class YomobAds
    {
        static bool skipNext;

        public static bool IsReady(string placement) => true;

        public static void Show(string placement, Action<bool> onClosed)
        {
            bool watched = !skipNext;
            skipNext = false;
            Debug.Log($"Ad {placement} shown");
            Engine.NextFrame(() => onClosed(watched));
        }

        public static void SkipNext() => skipNext = true;
    }
}
