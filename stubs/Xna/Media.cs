// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Media): the player makes no sound; a song
// plays for its duration as frames pass.
using System;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaState { Stopped, Playing }

    public sealed class Song : IDisposable
    {
        internal Song(TimeSpan duration) { Duration = duration; }

        public TimeSpan Duration { get; private set; }

        public void Dispose() { }
    }

    public static class MediaPlayer
    {
        static Song song;
        static TimeSpan position;

        public static bool IsRepeating { get; set; }
        public static float Volume { get; set; } = 1;
        public static MediaState State { get; private set; }

        public static event EventHandler<EventArgs> MediaStateChanged;

        public static void Play(Song song)
        {
            MediaPlayer.song = song;
            position = TimeSpan.Zero;
            SetState(MediaState.Playing);
        }

        public static void Stop() { SetState(MediaState.Stopped); }

        /// <summary>Moves the song on by one frame; at its end it starts again or stops.</summary>
        internal static void Advance(TimeSpan elapsed)
        {
            if (State == MediaState.Playing)
            {
                position += elapsed;
                if (position >= song.Duration)
                {
                    if (IsRepeating)
                        position = TimeSpan.Zero;
                    else
                        SetState(MediaState.Stopped);
                }
            }
        }

        static void SetState(MediaState state)
        {
            if (State != state)
            {
                State = state;
                if (MediaStateChanged != null)
                    MediaStateChanged(null, EventArgs.Empty);
            }
        }
    }
}
