// Stand-in for VoxelBusters' native plug-in's tweet composer (VoxelBusters.NativePlugins). Not the service: a
// plain stand-in that prints the message and answers DONE, unless a test asks for CANCELLED.
using System;

namespace VoxelBusters.Utility { }

namespace VoxelBusters.NativePlugins
{
    public enum eTwitterComposerResult { CANCELLED, DONE }

    public sealed class Twitter
    {
        /// <summary>What the next composer answers; a test may set it.</summary>
        internal static eTwitterComposerResult nextResult = eTwitterComposerResult.DONE;

        public void ShowTweetComposerWithMessage(string message, Action<eTwitterComposerResult> onCompletion)
        {
            UnityEngine.PlayerLoop.Log("Twitter: " + message + " -> " + nextResult);
            onCompletion?.Invoke(nextResult);
        }
    }

    public static class NPBinding
    {
        public static Twitter Twitter { get; } = new Twitter();
    }
}
