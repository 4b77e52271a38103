/*
 * Tests for Storage, Times, Telretor.Math random helpers and the Sound and Music states. Each test
 * that touches prefs first points PlayerPrefs at its own temp file. Assigning the same path again
 * stands in for a reload, after which the tests check which values survived.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Telretor;
using Xunit;

namespace Game.Tests
{
	public class ServicesTests
	{
		/// <summary>
		/// A random file name gives each test empty prefs, so keys never leak between tests.
		/// </summary>
		private static string NewPrefs()
		{
			string path = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName() + ".json");
			PlayerPrefs.path = path;
			return path;
		}

		[Fact]
		public void StorageKeepsOnlySavedValuesAcrossReload()
		{
			string path = NewPrefs();
			Storage.SetInt("test.saved", 7);
			Storage.Save();
			Storage.SetInt("test.unsaved", 5);
			Assert.Equal(5, Storage.GetInt("test.unsaved"));

			// After the reload, the saved key reads back 7. The unsaved key and a never-set key
			// both read 0.
			PlayerPrefs.path = path;
			Assert.Equal(7, Storage.GetInt("test.saved"));
			Assert.Equal(0, PlayerPrefs.GetInt("test.unsaved"));
			Assert.Equal(0, Storage.GetInt("test.missing"));
		}

		[Theory]
		[InlineData(0, true)]
		[InlineData(60, false)]
		public void HoursElapsedSinceStoredTime(int later, bool elapsed)
		{
			NewPrefs();
			// The stored time is exactly 24 hours ago plus later seconds. With later 0 the check
			// passes, so the boundary is inclusive; with 60 it fails.
			Storage.SetInt("test.time", Times.Now() - Times.Hours(24) + later);
			Assert.Equal(elapsed, Times.HoursElapsedSince("test.time", 24));
		}

		[Fact]
		public void CountdownPartsOfTimeLeft()
		{
			// The deadline is 1h 2m 30s ahead, so Decorate gives "01" and "02". Seconds may tick
			// down to 29 while the test runs.
			int deadline = Times.Now() + Times.Hours(1) + Times.Minutes(2) + 30;
			Assert.Equal("01", Times.Decorate(Times.HoursLeft(deadline)));
			Assert.Equal("02", Times.Decorate(Times.MinutesLeft(deadline)));
			Assert.InRange(Times.SecondsLeft(deadline), 29, 30);
			int past = Times.Now() - 5;
			// For a past deadline, the three parts must sum to 0.
			Assert.Equal(0, Times.HoursLeft(past) + Times.MinutesLeft(past) + Times.SecondsLeft(past));
		}

		[Fact]
		public void RandomRangesAndChances()
		{
			HashSet<int> seen = new HashSet<int>();
			for(int i = 0; i < 1000; i++)
			{
				// Both integer bounds are inclusive: over 1000 draws, all three values -1, 0 and 1
				// must appear. The double overload is given reversed bounds.
				int n = Telretor.Math.Random(-1, 1);
				Assert.InRange(n, -1, 1);
				seen.Add(n);
				Assert.InRange(Telretor.Math.Random(4d, -4d), -4f, 4f);
				Assert.False(Telretor.Math.Probably(0));
				Assert.True(Telretor.Math.Probably(100));
			}
			Assert.Equal(3, seen.Count);
		}

		[Fact]
		public void SoundAndMusicStatesToggleAndPersist()
		{
			string path = NewPrefs();
			Assert.Equal(Sound.State.ENABLED, Sound.state);
			Assert.Equal(Music.State.ENABLED, Music.state);
			Sound.ChangeState();
			Music.ChangeState();

			// Both toggled states still read DISABLED after the reload.
			PlayerPrefs.path = path;
			Assert.Equal(Sound.State.DISABLED, Sound.state);
			Assert.Equal(Music.State.DISABLED, Music.state);

			AudioSource source = new GameObject("audio").AddComponent<AudioSource>();
			source.volume = 1;
			// While disabled, Play leaves the volume at 1. Once Sound is enabled again, it sets
			// the volume to 0.3.
			Sound.Play(source, 0.3, 1);
			Music.Play(source, 0.3, 1);
			Assert.Equal(1f, source.volume);

			Sound.ChangeState();
			Assert.Equal(Sound.State.ENABLED, Sound.state);
			Sound.Play(source, 0.3, 1);
			Assert.Equal(0.3f, source.volume);
		}
	}
}
