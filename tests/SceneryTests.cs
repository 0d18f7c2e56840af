/*
 * Checks the scenery scripts on a fresh level: the crate breaks only in reach, only once, and
 * scores; the combo and score counters; sound effects, muting and stage music; the light's dimming
 * and return; and strike lines and points texts that fade and destroy themselves.
 */
using UnityEngine;
using Xunit;

public class SceneryTests
{
    /// <summary>
    /// Reads the text shown by a HUD object's TextMesh, such as the combo or the six-digit score.
    /// </summary>
    static string Text(GameObject hud) { return hud.GetComponent<TextMesh>().text; }

    [Fact]
    public void BreakableBreaksOnceWithinReachAndScores()
    {
        Level level = Fresh.Level();
        Breakable crate = level.crate;
        crate.Cut(crate.transform.position);
        Assert.False(crate.broken);

        // In reach while the camera walks to the point that waits for the crate.
        Fresh.Run(3);
        // Each piece must fly away from where the camera stood at the cut: its velocity has a
        // positive dot product with the offset from there.
        Vector3 camera = CameraRail.GetPosition();
        crate.Cut(crate.transform.position);
        Assert.True(crate.broken);
        for (int i = 0; i < crate.transform.childCount; i++)
        {
            Transform piece = crate.transform.GetChild(i);
            Assert.NotNull(((MeshCollider)piece.GetComponent(typeof(MeshCollider))).sharedMesh);
            Assert.True(Vector3Dot(piece.rigidbody.velocity, piece.position - camera) > 0);
            Assert.Equal("crate damage", piece.renderer.material.mainTexture.name);
        }
        Assert.Equal(2, Object.FindObjectsOfType(typeof(StrikeLine)).Length);
        Assert.Equal(1, Fresh.Count(level, "effectWoodenSmash"));
        Assert.Equal("COMBO 01", Text(level.combo));
        Assert.Equal(new[] { "CRATE", "30" }, Fresh.Shown());
        Assert.True(level.fred.gameObject.active);

        // Cutting an already broken crate adds nothing; after the count-up the score stands at the
        // crate's 30.
        crate.Cut(crate.transform.position);
        Fresh.Run(3);
        Assert.Equal("000030", Text(level.score));

        level.cupboard.Collapse();
        Assert.True(level.bob.gameObject.active);
    }

    static float Vector3Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

    [Fact]
    public void ComboPadsDropsWithoutHitsAndStopsAtZero()
    {
        Level level = Fresh.Level();
        Combo.AddCombo(7);
        Assert.Equal("COMBO 07", Text(level.combo));
        // After 0.76 s without a hit the combo drops by one, from 07 to 06; adding 6 gives 12, and
        // 12 s without hits bring it down to 00, not below.
        Fresh.Run(0.76f);
        Assert.Equal("COMBO 06", Text(level.combo));
        Combo.AddCombo(6);
        Assert.Equal("COMBO 12", Text(level.combo));
        Fresh.Run(12);
        Assert.Equal("COMBO 00", Text(level.combo));
    }

    [Fact]
    public void ScoreCountsUpInStepsByTheGap()
    {
        Level level = Fresh.Level();
        Score.AddScore(3000);
        // Run(0.05) steps three frames (0, 1/60 and 2/60 are all below 0.05 minus half a frame),
        // so 150 means 50 points a frame for this gap of 3000.
        Fresh.Run(0.05f);
        Assert.Equal("000150", Text(level.score));
        Fresh.Run(5);
        Assert.Equal("003000", Text(level.score));
    }

    [Fact]
    public void SoundPlaysEffectsAndStageMusic()
    {
        Level level = Fresh.Level();
        AudioSource music = System.Array.Find(level.sound.GetComponentsInChildren<AudioSource>(true), s => s.loop);
        Assert.True(music.isPlaying);
        Assert.Equal("musicStage", music.clip.name);

        // At volume 1 the effect plays at 0.3; the play at volume 0 and the one while sound is off
        // add no clip, which leaves one cut counted.
        Sound.PlaySound(SoundType.Cut, 1);
        AudioSource effects = (AudioSource)level.sound.GetComponent(typeof(AudioSource));
        Assert.Contains(effects.played[0].name, new[] { "effectCut1", "effectCut2" });
        Assert.Equal(0.3f, effects.lastOneShotVolume, 5);
        Sound.PlaySound(SoundType.Cut, 0);
        Sound.SoundOff();
        Sound.PlaySound(SoundType.Cut, 1);
        Sound.SoundOn();
        Assert.Equal(1, Fresh.Count(level, "effectCut"));

        Sound.ChangeStageMusic(level.sound.effectHit1);
        Assert.Same(level.sound.effectHit1, music.clip);
        Assert.True(music.isPlaying);
        Sound.StopAllMusic();
        Assert.False(music.isPlaying);
        Sound.ChangeStageMusic(level.sound.musicStage);
        Sound.ClearStageMusic();
        Assert.False(music.isPlaying);
        Assert.Null(music.clip);

        // A sound object that already carries an audio source adds its own three and plays.
        GameObject carrier = new GameObject("sound with a source");
        carrier.AddComponent<AudioSource>();
        Sound second = carrier.AddComponent<Sound>();
        second.effectCut1 = second.effectCut2 = level.sound.effectCut1;
        // Run(Fresh.Frame) steps exactly one frame, which gives the new Sound its Start before it
        // plays.
        Fresh.Run(Fresh.Frame);
        Sound.PlaySound(SoundType.Cut, 1);
        Assert.Equal(4, carrier.GetComponentsInChildren<AudioSource>(true).Length);
        Assert.Contains(carrier.GetComponentsInChildren<AudioSource>(true), s => s.played.Count == 1);
    }

    [Fact]
    public void LightGoesDarkComesBackAndRestsAtFullIntensity()
    {
        Level level = Fresh.Level();
        bool dark = false, back = false, rest = false;
        // Checks each frame, for up to 60 s, that the intensity reaches 0, then rises above 0,
        // then reaches exactly 1, in that order.
        Fresh.RunUntil(() =>
        {
            float intensity = level.light.intensity;
            dark |= intensity == 0;
            back |= dark && intensity > 0;
            rest |= back && intensity == 1;
            return rest;
        }, 60);
        Assert.True(rest);
    }

    [Fact]
    public void StrikeLinesAndPointsTextsAnimateAndDestroyThemselves()
    {
        Level level = Fresh.Level();
        StrikeLine line = (StrikeLine)Object.Instantiate(level.crate.strikePrefab);
        PointsText text = (PointsText)Object.Instantiate(level.crate.breakTextPrefab);
        text.SetText("CRATE");
        text.SetScale(0.1f);
        Assert.Equal(new[] { "CRATE" }, Fresh.Shown());
        Assert.Equal(new Vector3(0.1f, 0.1f, 0.1f), text.transform.localScale);

        // After 0.15 s the line is partly faded and larger and the text has risen; at 0.65 s only
        // the line is gone, and at 1.05 s the text is gone too.
        Fresh.Run(0.15f);
        float alpha = line.renderer.material.GetColor("_TintColor").a;
        Assert.InRange(alpha, 0.01f, 0.9f);
        Assert.True(line.transform.localScale.x > line.startLocalScale.x);
        Assert.True(text.transform.position.y > 0);
        Fresh.Run(0.5f);
        Assert.True(line == null);
        Assert.False(text == null);
        Fresh.Run(0.4f);
        Assert.True(text == null);
    }
}
