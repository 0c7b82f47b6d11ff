#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;
#endregion
namespace RotorMania
{
	/// <summary>
	/// Plays the sounds and the music at the volumes of the Sound and Music options
	/// </summary>
	public sealed class SoundProxy
	{
		/// <summary>
		/// Hears when a track has played to its end
		/// </summary>
		public interface IMediaListener
		{
			void OnTrackStopped();
		}

		/// <summary>
		/// How much FadeTrack lowers the music each call
		/// </summary>
		static readonly float FadeStep = 0.005f;

		/// <summary>
		/// The sounds have a content manager of their own, since the states unload the shared one
		/// </summary>
		static readonly ContentManager content = new ContentManager(new GameServiceContainer(), "Content");

		static readonly List<IMediaListener> listeners = new List<IMediaListener>();

		/// <summary>
		/// Set while the game itself stops a track, which is no track ending
		/// </summary>
		static bool stopping;

		static SoundProxy()
		{
			MediaPlayer.MediaStateChanged += MediaPlayer_MediaStateChanged;
		}

		/// <summary>
		/// Plays the sound effect Audio\name
		/// </summary>
		public static void PlaySound(string name)
		{
			content.Load<SoundEffect>("Audio\\" + name).Play(GetVolume(MainOptions.SoundOption), 0, 0);
		}

		public static void PlayTrack(Song song)
		{
			SetMusicVolume();
			MediaPlayer.Play(song);
		}

		public static void StopTrack()
		{
			stopping = true;
			MediaPlayer.Stop();
			stopping = false;
		}

		public static void RepeatTrack(bool repeat)
		{
			MediaPlayer.IsRepeating = repeat;
		}

		public static void SetMusicVolume()
		{
			MediaPlayer.Volume = GetVolume(MainOptions.MusicOption);
		}

		/// <summary>
		/// Lowers the music a step
		/// </summary>
		public static void FadeTrack()
		{
			MediaPlayer.Volume = Math.Max(0, MediaPlayer.Volume - FadeStep);
		}

		public static void AddTrackListener(IMediaListener listener)
		{
			listeners.Add(listener);
		}

		public static void RemoveTrackListeners()
		{
			listeners.Clear();
		}

		/// <summary>
		/// The volume, 0 to 1, of a LevelSwitch option, which runs from 0 to 10
		/// </summary>
		static float GetVolume(string option)
		{
			return (int)(Options.LevelSwitch)MainOptions.Instance[option].Value / 10f;
		}

		static void MediaPlayer_MediaStateChanged(object sender, EventArgs e)
		{
			if (MediaPlayer.State == MediaState.Stopped && !stopping)
			{
				foreach (IMediaListener listener in listeners.ToArray())
				{
					listener.OnTrackStopped();
				}
			}
		}
	}
}
