using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : Fresh
{
    [Fact]
    public void DraggingAimsFacesTheAimAndReleasingJumpsTowardIt()
    {
        Level();
        Vector2 at = stickman.transform.position;
        Host.Pointer(at, true);
        Host.Pointer(at + new Vector2(1.2f, 1.6f), true);
        Host.Frames(1);
        Assert.True(stickman.tapCircle.gameObject.activeSelf && stickman.line.gameObject.activeSelf);
        // The tap circle sits exactly at the drag offset from the stickman, with no clamping below
        // three units.
        Assert.True(new Vector2(1.2f, 1.6f) == stickman.tapCircle.position - stickman.transform.position);
        // A drag to the right leaves a negative x scale, which the test reads as facing the aim.
        Assert.True(stickman.transform.localScale.x < 0);
        Host.Release();
        // The offset (1.2, 1.6) has length 2, so its direction is (0.6, 0.8), and 2·150·Δt scales
        // it back. The launch velocity is therefore the held offset times 150·Δt.
        Assert.True(new Vector2(0.6f, 0.8f) * (2 * 150 * Time.deltaTime) == stickman.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(stickman.jumpSound, stickman.fastAudio.played.Single());
        Assert.True(State("Stickman_FrontFlip") && !stickman.grounded && !stickman.tapCircle.gameObject.activeSelf);
    }

    [Fact]
    public void AimOnlyStartsNearTheStickmanAndIsHeldAtThreeUnits()
    {
        Level();
        Vector2 at = stickman.transform.position;
        // A press 3.5 units to the left is too far from the stickman, so no aim starts.
        Host.Pointer(at + new Vector2(-3.5f, 0), true);
        Assert.False(stickman.tapCircle.gameObject.activeSelf);
        Host.Release();
        Host.Pointer(at, true);
        Host.Pointer(at + new Vector2(0, 6), true);
        // A 6-unit drag is held to 3 units along the same direction.
        Assert.True(new Vector2(0, 3) == stickman.tapCircle.localPosition);
        Host.Release();
        // The clamped offset of 3 times 150·Δt gives 450·Δt, matching the rule checked in the
        // first test.
        Assert.True(new Vector2(0, 450 * Time.deltaTime) == stickman.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void LandingLateInTheFlipGroundsAndTheCameraFollows()
    {
        Level();
        Jump();
        // The default 0.9 s in the air counts as late in the flip, so the stickman is grounded
        // rather than killed.
        Land();
        Assert.True(stickman.grounded && State("Stickman_Idle"));
        Assert.Equal(3.5f, stickman.transform.position.y);
        Host.Seconds(2);
        // After two seconds the camera sits 2 units above the stickman's landing height of 3.5.
        // The check uses two decimal places.
        Assert.Equal(5.5f, Camera.main.transform.position.y, 2);
    }

    [Fact]
    public void LandingEarlyInTheFlipKills()
    {
        Level();
        Jump();
        // Touching down after only 0.5 s counts as early and kills, yet the height still ends at
        // 3.5.
        Land(after: 0.5f);
        Assert.True(stickman.dead && !stickman.grounded && State("Stickman_HeadCollision") && ui.deadWin.activeSelf);
        Assert.Equal(3.5f, stickman.transform.position.y);
    }

    [Fact]
    public void TheDeadZoneKillsAndStopsInputAndCulling()
    {
        Level();
        Host.Collide(Obj("Legs"), Obj("DeadZone"), new Vector2(0, 1), new Vector2(0, -5));
        Assert.True(stickman.dead && ui.deadWin.activeSelf);
        // Once dead, a press on the stickman no longer opens the aim circle.
        Host.Pointer(stickman.transform.position, true);
        Assert.False(stickman.tapCircle.gameObject.activeSelf);
        var far = Obj("Platform_0");
        // Platform_0 is moved to y 40, far from view, and stays active a second later, so culling
        // has stopped.
        far.transform.position = new Vector3(0, 40, 0);
        Host.Seconds(1);
        Assert.True(far.activeSelf);
    }

    /// <summary>
    /// The two cases are a head touching a platform's top (normal up) and legs struck from below
    /// (normal down).
    /// </summary>
    [Theory]
    [InlineData("Head", 1)]
    [InlineData("Legs", -1)]
    public void AHeadOnAPlatformOrLegsHitFromBelowKill(string part, int normalY)
    {
        Level();
        Jump();
        // After 0.3 s the stickman is mid-jump, not grounded.
        Host.Seconds(0.3f);
        Host.Collide(Obj(part), Obj("Platform_1"), new Vector2(0, normalY), new Vector2(2, 3));
        Assert.True(stickman.dead && stickman.GetComponent<Animator>().GetBool("HeadCollision") && ui.deadWin.activeSelf);
        Assert.False(stickman.grounded);
    }

    [Fact]
    public void ACrystalIsCountedShownAndRemoved()
    {
        Level();
        Host.Trigger(Obj("Legs"), Obj("Crystal"));
        Host.Frames(1);
        // Obj returns null once the crystal is gone. The frame step above lets its removal take
        // effect.
        Assert.Equal(("1", true, null), (stickman.crystalCountText.text, ui.crystalsPanel.activeSelf, Obj("Crystal")));
        Assert.Equal(stickman.smashCrystal, stickman.fastAudio.played.Single());
    }

    [Fact]
    public void ThePortalEndsTheLevelAndCreditsItsCrystals()
    {
        // Five crystals are already saved, so collecting one more in level 3 should total six.
        PlayerPrefs.SetInt("Crystal", 5);
        Level(3);
        Host.Trigger(Obj("Legs"), Obj("Crystal"));
        Host.Trigger(Obj("Legs"), Obj("Portal"));
        Assert.Equal(stickman.portalSound, stickman.fastAudio.played.Last());
        Assert.False(stickman.GetComponent<Rigidbody2D>().simulated);
        Host.Seconds(0.5f);
        // Half a second into the portal the stickman has risen above y 9, but the end window is
        // not yet shown.
        Assert.True(stickman.transform.position.y > 9 && !ui.endLevelWin.activeSelf);
        Host.Seconds(0.6f);
        Assert.Equal((true, "1", false), (ui.endLevelWin.activeSelf, ui.crystalCountText.text, stickman.gameObject.activeSelf));
        // The score of 100 matches the single credited crystal, and Level_3 stores that count of
        // 1.
        Assert.Equal((6, 100, 1), (PlayerPrefs.GetInt("Crystal"), PlayerPrefs.GetInt("Score"), PlayerPrefs.GetInt("Level_3")));
    }

    [Fact]
    public void TheTutorialHintGoesOnReleaseAndTheLevelCredits20NotItsOwnCount()
    {
        // Level 0 shows the "arm" hint until the first release.
        Level(0);
        Assert.True(Obj("arm").activeSelf);
        Jump();
        Host.Frames(1);
        Assert.Null(Obj("arm"));
        Host.Trigger(Obj("Legs"), Obj("Crystal"));
        Host.Trigger(Obj("Legs"), Obj("Portal"));
        Host.Seconds(1.1f);
        // Level 0 credits 20 crystals, and 2000 points, even though only one was collected.
        Assert.Equal(("20", 20, 2000, 20), (ui.crystalCountText.text, PlayerPrefs.GetInt("Crystal"), PlayerPrefs.GetInt("Score"), PlayerPrefs.GetInt("Level_0")));
    }

    [Fact]
    public void ACloudStrikesABodyWithABoltThatReachesItThenHides()
    {
        Level();
        var cloud = Find<CloudScript>("Cloud");
        Host.Trigger(Obj("Head"), Obj("Cloud"));
        Assert.True(stickman.dead && ui.deadWin.activeSelf && cloud.electro.gameObject.activeSelf);
        Assert.Equal(stickman.electroClip, stickman.fastAudio.played.Single());
        Assert.All(stickman.bodyCollisions, c => Assert.False(c.enabled));
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, stickman.GetComponent<Rigidbody2D>().constraints);
        Vector3 bolt = default;
        // This steps up to 30 frames while the bolt is visible, keeping its last shown position
        // before it hides.
        for (int i = 0; i < 30 && cloud.electro.gameObject.activeSelf; i++) {
            bolt = cloud.electro.position;
            Host.Frames(1);
        }
        // The bolt's last visible position is within 0.3 units of the head it struck.
        Assert.True(Vector2.Distance(bolt, Obj("Head").transform.position) < 0.3f);
        Assert.Equal((false, new Vector2(0, 0)), (cloud.electro.gameObject.activeSelf, (Vector2)cloud.electro.localPosition));
        Host.Seconds(0.5f);
        // Half a second later the body is free again except for rotation.
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, stickman.GetComponent<Rigidbody2D>().constraints);
    }

    [Fact]
    public void TheElectricPlatformSwitchesEveryActionTimeAndItsBoltKills()
    {
        Level();
        var platform = Find<ElectricPlatform>("ElectricPlatform");
        // Whether the bolt moves within the next 1.5 s, longer than one wait and crossing.
        Func<bool> moving = () => {
            var x = platform.electro.localPosition.x;
            // 75 frames make the 1.5 s of the comment above, at the 50 fps the FPS test reports.
            for (int i = 0; i < 75; i++) {
                Host.Frames(1);
                if (x != platform.electro.localPosition.x) return true;
            }
            return false;
        };
        Assert.True(moving() && platform.collider.enabled);
        // After a further 4.1 s the bolt stands still and the collider is off. The 3.5 s after
        // that brings both back.
        Host.Seconds(4.1f);
        Assert.False(moving() || platform.collider.enabled);
        Host.Seconds(3.5f);
        Assert.True(moving() && platform.collider.enabled);
        Host.Collide(Obj("Head"), Obj("Bolt"), new Vector2(1, 0), platform.electro.position);
        Assert.True(stickman.dead && ui.deadWin.activeSelf);
        Assert.All(stickman.bodyCollisions, c => Assert.False(c.enabled));
    }

    [Fact]
    public void ASpringPlatformTouchedBeforeGroundingGetsFrequencyOne()
    {
        Level();
        var spring = Find<SpringJoint2D>("SpringPlatform");
        Host.Collide(Obj("Legs"), Obj("SpringPlatform"), new Vector2(0, 1), spring.transform.position);
        // A contact before the stickman has ever been grounded leaves the spring at frequency 0.
        Assert.Equal(0, spring.frequency);
        Jump();
        Land("SpringPlatform");
        // A jump that lands on the spring platform sets its frequency to 1.
        Assert.Equal(1, spring.frequency);
    }

    [Fact]
    public void TheBackgroundTakesTheSavedColour()
    {
        PlayerPrefs.SetInt("Color", 2);
        Level();
        // The saved index 2 selects palette entry 2 for the camera's background.
        Assert.Equal(Scenes.palette[2], Find<CameraMovement>("Main Camera").backGrounds.color);
    }

    [Fact]
    public void RandomModeFadesToANewColourOnEveryFourthLanding()
    {
        PlayerPrefs.SetInt("RandomColor", 1);
        PlayerPrefs.SetInt("Color", 4);
        PlayerPrefs.SetInt("Color_4", 1);
        Level();
        var background = Find<CameraMovement>("Main Camera").backGrounds;
        var start = background.color;
        // Three landings and a second of waiting leave the colour unchanged.
        Landings(3);
        Host.Seconds(1);
        Assert.Equal(start, background.color);
        Landings(1);
        Host.Frames(3);
        // Three frames after the fourth landing the colour is partway, neither the start colour
        // nor palette entry 4.
        Assert.True(background.color != start && background.color != Scenes.palette[4]);
        Host.Seconds(3);
        // Within three more seconds the fade ends exactly on palette entry 4.
        Assert.True(Scenes.palette[4] == background.color);
    }

    [Fact]
    public void FarPlatformsAndBackgroundsAreHiddenEveryHalfSecond()
    {
        Level();
        var render = Find<ObjectRender>("Main Camera");
        // Of the four platforms, only the last starts hidden, and only the first background is
        // shown.
        Assert.Equal(new[] { true, true, true, false }, render.platforms.Select(p => p.gameObject.activeSelf));
        Assert.Equal(new[] { true, false }, render.backGrounds.Select(b => b.gameObject.activeSelf));
        render.transform.position = new Vector3(0, 13, -10);
        Host.Frames(10);
        // Ten frames after moving the camera to y 13, nothing has changed yet, since the check
        // runs only every half second.
        Assert.True(render.platforms[0].gameObject.activeSelf);
        Host.Seconds(0.5f);
        Assert.Equal(new[] { false, false, false, true }, render.platforms.Select(p => p.gameObject.activeSelf));
        Assert.Equal(new[] { true, false }, render.backGrounds.Select(b => b.gameObject.activeSelf));
        render.transform.position = new Vector3(0, 20, -10);
        Host.Seconds(0.5f);
        // With the camera at y 20 the second background is shown and the first hidden.
        Assert.Equal(new[] { false, true }, render.backGrounds.Select(b => b.gameObject.activeSelf));
    }

    [Fact]
    public void TheRotatorSpinsAtItsSpeed()
    {
        Level();
        var saw = Find<Rotator>("Saw");
        // Atan2(−up.x, up.y) gives the z rotation in degrees, counter-clockwise positive.
        Func<double> angle = () => Math.Atan2(-saw.transform.up.x, saw.transform.up.y) * 180 / Math.PI;
        var before = angle();
        Host.Seconds(1);
        // One second adds exactly rotationSpeed degrees, so the speed is in degrees per second.
        Assert.Equal(before + saw.rotationSpeed, angle(), 2);
    }

    [Fact]
    public void FpsShowsTheFrameRateOnceASecond()
    {
        Level();
        // Before a full second has passed the label still reads 0.
        Assert.Equal("FPS = 0", GUILayout.labels.Single());
        Host.Seconds(1.1f);
        Assert.Equal("FPS = 50", GUILayout.labels.Single());
    }

    [Fact]
    public void TheSpikeSystemSwitchesItsAnimatorState()
    {
        Level();
        var spikes = Find<SpikeSystemController>("SpikeSystem");
        var anim = spikes.GetComponent<Animator>();
        // Each call switches the animator to its named state at once, with no wait.
        spikes.GoToWarning();
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("SpikeSystem_Warning"));
        spikes.GoToAtack();
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("SpikeSystem_Atack"));
        spikes.GoToIdle();
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("SpikeSystem_GoIdle"));
    }

    [Fact]
    public void OneGameMusicIsKeptAcrossLevelsAndSilentWhenSoundIsOff()
    {
        PlayerPrefs.SetInt("Sound", 0);
        Level(1);
        var music = Obj("BackGroundMusicGame");
        Level(2);
        // The music object from level 1 is the same one that level 2's manager holds.
        Assert.Same(music, Find<MusicManagerGame>("MusicManager").musicObject);
        Assert.False(music.GetComponent<AudioSource>().enabled);
    }

    [Fact]
    public void TheStickmanWearsTheChosenHead()
    {
        PlayerPrefs.SetInt("Stickman", 2);
        Level();
        // The saved index 2 picks the third sprite in heads as the head's sprite.
        Assert.Same(stickman.heads[2], stickman.head.sprite);
    }
}
