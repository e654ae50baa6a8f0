/*
 * Exercises MusicController's timed track changes and SoundManager's named channels. The first
 * test loads the concert, counts the static OnBounce, OnBehave and OnMusicChanged events, and
 * presses the MusicTest keys. The other tests build a Sounds scene whose SoundManager holds a
 * music channel and an ambiant channel. They then check playing, replacing, one-shots, settings
 * and the AmbiantTest keys.
 */
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class MusicTests : EngineTest
{
    [Fact]
    public void MusicTestKeysSwitchTracksAtTheChecks()
    {
        LoadConcert();
        Make("MusicTest", null, null, typeof(MusicTest));
        MusicController music = GameObject.Find("MusicController").GetComponent<MusicController>();
        int bounces = 0, behaves = 0;
        MusicController.OnBounce += () => bounces++;
        MusicController.OnBehave += () => behaves++;

        // Intro: delay 0.5, then a bounce every 0.5 s and behaviours on the rhythm 1, 0.5.
        Engine.Run(1.24f);
        Assert.Equal("Intro", Channel("music").clip.name);
        Assert.True(Channel("music").loop);
        Assert.Equal(2, bounces);
        Assert.Equal(2, behaves);

        // Time is 1.24 + 0.1 = 1.34 s after the hold. After 2.6 s more it is 3.94 s and the track
        // is still Intro. After 0.2 s more it is 4.14 s, so the switch to Idle lands on the check
        // at 4 s.
        Hold("z", 0.1f);
        Engine.Run(2.6f);
        Assert.Equal("Intro", Channel("music").clip.name);
        Engine.Run(0.2f);
        Assert.Equal("Idle", Channel("music").clip.name);

        // Later requests wait for the 8 s checks; unknown and empty names change nothing.
        Hold("r", 0.1f);
        music.SetMusic("Nope");
        music.SetMusic("");
        // From 4.24 s this run goes to 11.84 s, and the track is still Idle. The next 0.4 s reach
        // 12.24 s, past the check at 12 s, which comes 8 s after the one at 4 s.
        Engine.Run(7.6f);
        Assert.Equal("Idle", Channel("music").clip.name);
        Engine.Run(0.4f);
        Assert.Equal("Pogo", Channel("music").clip.name);

        // A forced track keeps one check every 8 s.
        int checks = 0;
        MusicController.OnMusicChanged += () => checks++;
        // Forcing a track switches it at once, without waiting for a check. The unknown name
        // forced next plays nothing during the following 8.2 s.
        music.ForceMusic("Outro");
        Assert.Equal("Outro", Channel("music").clip.name);
        music.ForceMusic("Nope");
        Assert.DoesNotContain("plays", Output(() => Engine.Run(8.2f)));
        Assert.Equal(2, checks);
    }

    private static SoundManager LoadSounds()
    {
        Load("Sounds", () =>
        {
            SoundManager sounds = Make("SoundManager", null, "SoundManager", typeof(SoundManager)).GetComponent<SoundManager>();
            sounds.audioSourcesStore.dictionary.Add("music", new AudioMixerGroup("music"));
            sounds.audioSourcesStore.dictionary.Add("ambiant", new AudioMixerGroup("ambiant"));
            Engine.Set(Make("AmbiantController", null, null, typeof(AmbiantController)).GetComponent<AmbiantController>(), "ambiantClip", new AudioClip("Crowd"));
            Make("AmbiantTest", null, null, typeof(AmbiantTest));
        });
        return GameObject.Find("SoundManager").GetComponent<SoundManager>();
    }

    [Fact]
    public void SoundChannelsPlayReplaceOrOneShotAndIgnoreUnknownNames()
    {
        SoundManager sounds = LoadSounds();
        AudioSource music = Channel("music");

        sounds.PlaySound("music", new AudioClip("Song"), true, true);
        Assert.Equal("Song", music.clip.name);
        Assert.True(music.isPlaying && music.loop);
        // Without the two flags, the clip only goes out as a one-shot: it is logged, but the
        // channel's clip stays Song.
        Assert.Contains("[music] plays Cheer", Output(() => sounds.PlaySound("music", new AudioClip("Cheer"))));
        Assert.Equal("Song", music.clip.name);

        sounds.Stop("music");
        sounds.Play("music");
        // Play after Stop does not resume the channel; only Restart does.
        Assert.False(music.isPlaying);
        sounds.Restart("music");
        Assert.True(music.isPlaying);

        sounds.setVolume("music", 0.5f);
        sounds.setPitch("music", 2);
        sounds.setPriority("music", 7);
        Assert.Equal((0.5f, 2f, 7), (sounds.getVolume("music"), sounds.getPitch("music"), sounds.getPriority("music")));

        sounds.setVolume("nope", 0.1f);
        sounds.PlaySound("nope", new AudioClip("Lost"), true);
        string warning = Output(() => Assert.Equal((-1f, -1f, -1), (sounds.getVolume("nope"), sounds.getPitch("nope"), sounds.getPriority("nope"))));
        // Expects three warnings, one for each getter read inside Output; the setter and PlaySound
        // calls on the unknown name ran before Output started capturing.
        Assert.Equal(3, warning.Split("Warning: Trying to access SoundManager : nope but it does not exists...").Length - 1);
        // The setter on the unknown name left both real channels alone: music keeps its 0.5 volume
        // and ambiant keeps its 1.
        Assert.Equal((0.5f, 1f), (music.volume, Channel("ambiant").volume));
    }

    [Fact]
    public void AmbiantTestKeysStartAndStopTheAmbiance()
    {
        LoadSounds();
        AudioSource ambiant = Channel("ambiant");

        Hold("a", 0.1f);
        Assert.True(ambiant.isPlaying && ambiant.loop);
        Assert.Equal("Crowd", ambiant.clip.name);
        Hold("e", 0.1f);
        Assert.False(ambiant.isPlaying);
    }
}
