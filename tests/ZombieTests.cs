using UnityEngine;
using Xunit;

public class ZombieTests
{
    /// <summary>
    /// Measures only the horizontal distance in x and z from the camera rail's position, so FRED's
    /// height while falling or landing does not count toward how close he has walked.
    /// </summary>
    static float Distance(Zombie zombie)
    {
        Vector3 d = zombie.transform.position - CameraRail.GetPosition();
        return Mathf.Sqrt(d.x * d.x + d.z * d.z);
    }

    static string Animation(Zombie zombie) { return zombie.zombieAnimation.playing; }

    /// <summary>The level with FRED spawned and landed.</summary>
    static Level WithFred()
    {
        // Spawns the zombies at spawn point index 1 and runs two seconds of game time, which the
        // tests rely on being enough for FRED to land.
        Level level = Fresh.Level();
        level.points[1].SpawnZombies();
        Fresh.Run(2);
        return level;
    }

    [Fact]
    public void ZombieFallsWalksUpAndAttacks()
    {
        Level level = WithFred();
        // This narrow height band is how the test tells that FRED has come to rest after his fall.
        Assert.InRange(level.fred.transform.position.y, 1.85f, 1.9f);
        float far = Distance(level.fred);
        Fresh.Run(1);
        // One second of walking must close the gap by more than one unit.
        Assert.True(Distance(level.fred) < far - 1);

        Assert.True(Fresh.RunUntil(() => Animation(level.fred) == "WalkAttack", 15));
        Combo.AddCombo(8);
        // Waits at most 0.7 s for the first hit effect, counting from the moment the attack
        // animation is seen.
        Assert.True(Fresh.RunUntil(() => Fresh.Count(level, "effectHit") == 1, 0.7f));
        TextMesh combo = level.combo.GetComponent<TextMesh>();
        Assert.Equal("COMBO 06", combo.text);
        Assert.Equal(new Color(1, 0.25f, 0, 1), combo.renderer.material.GetColor("_Color"));
        // Slightly more than one second lets two more hits land despite frame timing, for three in
        // all.
        Fresh.Run(1.01f);
        Assert.Equal(3, Fresh.Count(level, "effectHit"));
    }

    [Fact]
    public void LimbsWoundThenBreakIntoGoreAndTheZombieHopsThenCrawls()
    {
        Level level = WithFred();
        Zombie fred = level.fred;

        // The torso takes wounds; a second cut within 0.2 s does nothing.
        BodyPart torso = fred.torso;
        Renderer torsoGore = torso.transform.GetChild(0).renderer;
        torso.Cut(torso.transform.position);
        torso.Cut(torso.transform.position);
        Assert.Equal(2, torso.health);
        Assert.Equal(1, Fresh.Count(level, "effectBlood"));
        Assert.Equal("wounded", torso.renderer.material.mainTexture.name);
        // A 0.25 s wait is past the 0.2 s window, so the next cut counts.
        Fresh.Run(0.25f);
        torso.Cut(torso.transform.position);
        // The badly wounded texture is checked on the torso's gore child, not on the torso's own
        // renderer.
        Assert.Equal("badly wounded", torsoGore.material.mainTexture.name);
        Assert.True(torso.gameObject.active);

        // The last point breaks a limb into visible gore pieces and adds to the combo.
        Transform gore = fred.leftLeg.transform.GetChild(0);
        fred.leftLeg.Cut(fred.leftLeg.transform.position);
        Assert.False(fred.leftLeg.gameObject.active);
        Assert.True(gore.gameObject.active);
        Assert.NotNull(gore.rigidbody);
        Assert.Equal(LayerMask.NameToLayer("Ground"), gore.gameObject.layer);
        Assert.Equal(1, Combo.GetCombo());
        Assert.Equal("HopRight", Animation(fred));

        // Waits up to 15 s for the hop to change, then checks that it changed into the hopping
        // attack.
        Assert.True(Fresh.RunUntil(() => Animation(fred) != "HopRight", 15));
        Assert.Equal("HopRightAttack", Animation(fred));
        // Losing the second leg switches FRED to crawling and hides his shadow projector.
        fred.rightLeg.Cut(fred.rightLeg.transform.position);
        Assert.Equal("CrawlAttack", Animation(fred));
        Assert.True(fred.isCrawling);
        Assert.False(fred.shadowProjector.gameObject.active);
    }

    [Fact]
    public void LosingEnoughPartsOrTheTorsoKills()
    {
        Level level = WithFred();
        Zombie fred = level.fred;

        // Past two parts lost, each part lost costs the torso a point; the last one breaks it.
        BodyPart[] dependants = fred.torso.dependants;
        foreach (BodyPart part in new[] { fred.leftLeg, fred.rightLeg, dependants[1] }) part.Cut(part.transform.position);
        Assert.Equal(2, fred.torso.health);
        Assert.True(fred.gameObject.active);
        // These two further losses drain the torso's remaining points, which kills FRED.
        foreach (BodyPart part in new[] { dependants[0], dependants[2] }) part.Cut(part.transform.position);
        Assert.False(fred.gameObject.active);
        Assert.Equal(new[] { "FRED", "250" }, Fresh.Shown());
        // Two projectors are still found after FRED dies.
        Assert.Equal(2, Object.FindObjectsOfType(typeof(Projector)).Length);
        Assert.Equal(1, Fresh.Count(level, "effectDismember"));
        // After three seconds the score counter shows the 250 points zero-padded to six digits.
        Fresh.Run(3);
        Assert.Equal("000250", level.score.GetComponent<TextMesh>().text);

        // Restarted and killed again, it scores its own 50 points times the combo then.
        fred.Restart();
        Combo.AddCombo(1);
        fred.Death();
        // The combo is read after Death, so the expected points use whatever combo is in effect
        // then.
        Assert.Equal(new[] { "FRED", (50 * Combo.GetCombo()).ToString() }, Fresh.Shown());

        // Breaking the torso breaks its dependants and kills.
        level.cupboard.Collapse();
        Fresh.Run(2);
        Zombie bob = level.bob;
        // Each cut is followed by 0.25 s, beyond the 0.2 s wound window, so all three cuts count
        // against BOB's torso.
        for (int i = 0; i < 3; i++)
        {
            bob.torso.Cut(bob.torso.transform.position);
            Fresh.Run(0.25f);
        }
        Assert.False(bob.gameObject.active);
        Assert.All(bob.torso.dependants, part => Assert.True(part.IsCut()));
    }

    [Fact]
    public void GorePieceFreezesFlickersAndHides()
    {
        Level level = WithFred();
        BodyPart leg = level.fred.leftLeg;
        Transform gore = leg.transform.GetChild(0);
        leg.Cut(leg.transform.position);

        float cut = Time.time;
        Fresh.RunUntil(() => gore.rigidbody == null, 8);
        float frozen = Time.time;
        // The piece must freeze, losing its rigidbody, between about 2 and 6 s after the cut, with
        // 0.05 s allowed either side.
        Assert.InRange(frozen - cut, 1.95f, 6.05f);
        int flickers = 0;
        bool shown = true;
        Fresh.RunUntil(() =>
        {
            // Each change in the renderer's enabled state counts as one flicker, until the piece
            // is deactivated.
            if (gore.renderer.enabled != shown) { shown = !shown; flickers++; }
            return !gore.gameObject.active;
        }, 2);
        Assert.False(gore.gameObject.active);
        // The piece hides about one second after it freezes, and must flicker at least eight times
        // in between.
        Assert.InRange(Time.time - frozen, 0.95f, 1.05f);
        Assert.True(flickers >= 8);
    }
}
