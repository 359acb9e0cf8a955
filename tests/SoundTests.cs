/*
 * Checks the game's audio through Play: the menu track carrying into the map and fading when a
 * board loads, and Music reaching its clip volume without a fade-in. It also covers rising notes
 * during a join, a voice-over that waits for the board to settle, restarting a faded sound, and
 * muting. The second test builds its board with BoardTests.Load and uses the SoundPool found in
 * the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Pop.Tests
{
	/// <summary>Job 25: sound pool, background music across scenes, voice-overs, mute.</summary>
	public class SoundTests
	{
		[Fact]
		public void MenuMusicCarriesOnToTheMapThenFadesToTheGameTrack()
		{
			Play.Start();
			PlayerPrefs.SetInt("plays", 1);
			Play.Do("wait 6");
			AudioSource menu = GameObject.Find("music_menu_bgm").GetComponent<AudioSource>();
			Assert.True(menu.isPlaying);
			Play.Do("tap PlayButton");
			Play.WaitFor("Map");
			Play.Do("wait 1");
			// Assert.Same proves the map keeps the menu's source rather than making a new one.
			Assert.Same(menu, GameObject.Find("music_menu_bgm").GetComponent<AudioSource>());
			Assert.Equal(1f, menu.volume);

			BoardTests.Load("y", "y y", "y y");
			Assert.True(menu.volume < 1f);
			Play.Do("wait 1");
			// Unity's overloaded == makes a destroyed object equal null, so this checks the faded
			// source was destroyed.
			Assert.True(menu == null);
			AudioSource game = GameObject.Find("music_game_bgm").GetComponent<AudioSource>();
			Assert.True(game.isPlaying);
			Assert.Equal(1f, game.volume);

			// Without a fade-in a track plays at its clip volume, at once or after its delay.
			Music direct = new Music();
			// The two tracks differ only in the fourth argument, 0 here and 0.1 below. Both must
			// end at the 0.4 clip volume.
			direct.Init(new AudioClip("jingle", 5f), 0f, 0.5f, 0f, 0.4f, false);
			Assert.Equal(0.4f, direct.source.volume);
			Music delayed = new Music();
			delayed.Init(new AudioClip("jingle", 5f), 0f, 0.5f, 0.1f, 0.4f, false);
			// Update is called by hand five times to carry the delayed track past its delay.
			for (int frame = 0; frame < 5; frame++)
				delayed.Update();
			Assert.True(delayed.source.isPlaying);
			Assert.Equal(0.4f, delayed.source.volume);
		}

		[Fact]
		public void JoinsPlayRisingNotesABoardClearPlaysItsVoiceOverAndMutingSilencesEffects()
		{
			Play.Boot();
			BoardTests.Load("y", "y y", "y y");
			SoundPool pool = Play.Find<SoundPool>();
			// The drag closes a loop over the four dots. Each join must add the next note, so the
			// first three one-shots follow the sequence.
			Play.Do("drag 0,0 1,0 1,1 0,1 0,0");
			string[] notes = { "POP_NoteSequence_A_01", "POP_NoteSequence_A_02", "POP_NoteSequence_A_03" };
			for (int i = 0; i < notes.Length; i++)
				Assert.Equal(notes[i], pool.audio.oneShots[i].name);

			// The voice-over waits for the board to settle.
			VoiceOver boardClear = GameObject.Find("VO_FlavourBoardClear").GetComponent<VoiceOver>();
			Play.Do("wait 1");
			Assert.False(boardClear.sprite.enabled);
			Play.Do("wait 1.8");
			Assert.True(boardClear.sprite.enabled);
			Assert.True(boardClear.audio.isPlaying);
			Play.Do("wait 1");
			Assert.False(boardClear.sprite.enabled);

			// A fade-out on a source that an earlier fade left quiet starts at full volume.
			pool.FadeOutSound("POP_Lightning_Long", 0.2f, 1.2f);
			Play.Do("wait 1.2");
			// The second call comes after the first fade's 1.2 seconds have run, so the source
			// begins it quiet.
			pool.FadeOutSound("POP_Lightning_Long", 0.2f, 1.2f);
			Assert.Equal(1f, Object.FindObjectsOfType<AudioSource>().Single(s => s.isPlaying && s.clip.name == "POP_Lightning_Long").volume);

			Play.Do("tap BackButton", "tap QuitSettingsButton", "wait 0.1", "tap SoundButton");
			// The sound button must mute both the pool's source and the stored setting.
			Assert.True(pool.audio.mute);
			Assert.True(StateManager.IsSoundMute());
		}
	}
}
