/*
 * Builds sound, pause, frame-cap, mesh-bevel, replication, texture-scroll and fog components in a
 * freshly reset scene and drives them with Host.RunFrame. Each test checks either the lines
 * written to Debug.lines or the state the component leaves behind. The constructor resets the
 * scene and adds a GameConfig, which the music-preference test writes to. AddSounds builds a main
 * camera, an AudioSource template and five sound definitions, then runs one frame so wake-time
 * music is already playing when a test starts. Sounds started between frames are checked only
 * after the next RunFrame.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Sound and music, pause, frame cap, plane bevel, replication, water and fog.
/// </summary>
public class EffectsTests
{
    /// <summary>
    /// xUnit builds a new test-class instance for each fact, so every test gets its own GameConfig.
    /// </summary>
    private GameConfig config;

    public EffectsTests()
    {
        // Reset must run first. It clears Host state and Debug.lines and loads level 0 through a
        // new PauseState, so log assertions see only this test's lines.
        Scene.Reset();
        config = new GameObject("Config").AddComponent<GameConfig>();
    }

    private SoundFactory AddSounds()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        GameObject audioTemplate = new GameObject("Audio Source");
        audioTemplate.AddComponent<AudioSource>();
        SoundFactory sounds = new GameObject("Sounds").AddComponent<SoundFactory>();
        // The factory is given a GameObject that holds an AudioSource, not a source itself.
        sounds.audioSourceTemplate = audioTemplate;
        // Five definitions. Theme is looped music that starts on wake. Arrow chains into thud with
        // chainAfter 0.04. March is continuous and one-at-a-time. Horn is one-at-a-time but not
        // continuous.
        sounds.soundDefs = new Sound[] {
            new Sound { sound = new AudioClip("theme", 90f), isMusic = true, isContinuous = true, startOnWake = true, chainSound = "" },
            new Sound { sound = new AudioClip("arrow", 0.1f), chainSound = "thud", chainAfter = 0.04f },
            new Sound { sound = new AudioClip("thud", 0.1f), chainSound = "" },
            new Sound { sound = new AudioClip("march", 1f), isOneAtATime = true, isContinuous = true, chainSound = "" },
            new Sound { sound = new AudioClip("horn", 5f), isOneAtATime = true, chainSound = "" }
        };
        // One frame lets the startOnWake theme begin, which the first test then finds in the log.
        Host.RunFrame();
        return sounds;
    }

    [Fact]
    public void EffectsPlayLouderWhenOverlappingAndChain()
    {
        SoundFactory sounds = AddSounds();
        Assert.True(Scene.Logged("[audio] play theme volume 0.50 looped"));

        // Two arrows and two horns are requested in the same frame. The overlapping arrows are
        // expected as a one-shot logged louder, at 0.60. Horn, being one-at-a-time, is played only
        // once.
        sounds.StartSound("arrow", Vector3.zero);
        sounds.StartSound("arrow", Vector3.zero);
        sounds.StartSound("horn", Vector3.zero);
        sounds.StartSound("horn", Vector3.zero);
        sounds.StartSound("march", Vector3.zero);
        Host.RunFrame();
        Assert.True(Scene.Logged("[audio] one-shot arrow volume 0.60"));
        Assert.Single(Debug.lines, l => l.StartsWith("[audio] play horn"));
        Assert.True(Scene.Logged("[audio] play march volume 0.55 looped"));

        // A second start of march delays its stop. It is still playing one frame later and is
        // logged as stopped only after two more frames.
        sounds.StartSound("march", Vector3.zero);
        Host.RunFrame();
        Assert.False(Scene.Logged("[audio] stop march"));
        Host.RunFrame();
        Host.RunFrame();
        Assert.True(Scene.Logged("[audio] stop march"));
        // By now the arrow's chained thud has played, logged at 0.55.
        Assert.True(Scene.Logged("[audio] one-shot thud volume 0.55"));
    }

    [Fact]
    public void StopSoundAndTheMusicPreferenceStopSounds()
    {
        SoundFactory sounds = AddSounds();
        sounds.StartSound("horn", Vector3.zero);
        Host.RunFrame();
        // The stop of the playing one-at-a-time horn is logged by the next frame.
        sounds.StopSound("horn", Vector3.zero);
        Host.RunFrame();
        Assert.True(Scene.Logged("[audio] stop horn"));

        // Turning pm off stops the theme at once, with no frame in between, and leaves the factory
        // component enabled.
        config.SetPref("pm", false);
        Assert.True(Scene.Logged("[audio] stop theme"));
        Assert.True(sounds.enabled);
    }

    [Fact]
    public void SoundsPauseWithTheGame()
    {
        SoundFactory sounds = AddSounds();
        sounds.StartSound("horn", Vector3.zero);
        Host.RunFrame();
        // Pausing stops the horn but leaves the theme music playing. Unpausing replays the horn,
        // so "play horn" appears twice in the log.
        PauseState.SetPaused(true);
        Assert.True(Scene.Logged("[audio] stop horn"));
        Assert.False(Scene.Logged("[audio] stop theme"));
        PauseState.SetPaused(false);
        Assert.Equal(2, Debug.lines.FindAll(l => l.StartsWith("[audio] play horn")).Count);
    }

    [Fact]
    public void PauseCallsBackAndCountsPausedTime()
    {
        PauseState pause = new GameObject("Pause").AddComponent<PauseState>();
        string heard = "";
        // The callback receives paused and meta-paused. Registering it reports the current state
        // once, then each change reports again: registration, pause, meta on, meta off and unpause
        // give the five entries expected below.
        PauseState.AddPauseCallback((p, m) => heard += p + "/" + m + " ");
        PauseState.SetPaused(true);
        Host.RunFrame();
        PauseState.SetMetaPaused(true);
        Host.RunFrame();
        PauseState.SetMetaPaused(false);
        Host.RunFrame();
        // While the game is still paused PauseTime reads 0. The three paused frames are credited
        // only when SetPaused(false) ends the pause.
        Assert.Equal(0f, PauseState.PauseTime());
        PauseState.SetPaused(false);
        Assert.Equal(3 * Time.deltaTime, PauseState.PauseTime(), 4);
        Assert.Equal("False/False True/False True/True True/False False/False ", heard);

        // After a level load the game is not paused and PauseTime is 0. The last callback heard is
        // the meta-pause itself, so the load reports no further change.
        PauseState.SetMetaPaused(true);
        pause.OnLevelWasLoaded(1);
        Assert.False(PauseState.IsPaused());
        Assert.Equal(0f, PauseState.PauseTime());
        Assert.EndsWith("False/True ", heard);
    }

    [Fact]
    public void FrameCapSleepsOnlyShortWaits()
    {
        GameObject clampObject = new GameObject("Frame cap");
        // The object is inactive while fpsTarget is set, so the target is in place before the
        // component starts.
        clampObject.active = false;
        FPSClamp clamp = clampObject.AddComponent<FPSClamp>();
        clamp.fpsTarget = 50;
        clampObject.active = true;
        // At 50 fps a frame lasts 20 ms. The single frame is expected to sleep once, for 10 to 20
        // ms, and real time must advance at least 10 ms.
        float before = Time.realtimeSinceStartup;
        Host.RunFrame();
        Assert.Equal(1, clamp.numSleeps);
        Assert.InRange(clamp.sleepTime, 10, 20);
        Assert.True(Time.realtimeSinceStartup - before >= 0.01f);

        // At 5 fps a frame lasts 200 ms. Re-enabling the component and running a frame is expected
        // to leave numSleeps at 1.
        clamp.fpsTarget = 5;
        clamp.enabled = false;
        clamp.enabled = true;
        Host.RunFrame();
        Assert.Equal(1, clamp.numSleeps);
    }

    [Fact]
    public void PlaneMutatorBevelsTheEdges()
    {
        // Builds a 3 by 3 vertex grid on the XZ plane from -0.5 to 0.5 in steps of 0.5. For i=4,
        // both i%3 and i/3 equal 1, which gives (0,0,0), the only interior vertex; the other eight
        // lie on the edge.
        Vector3[] vertices = new Vector3[9];
        Vector4[] tangents = new Vector4[9];
        for (int i = 0; i < 9; i++)
        {
            vertices[i] = new Vector3(i % 3 * 0.5f - 0.5f, 0, i / 3 * 0.5f - 0.5f);
            // Tangent w alternates -1 and 1 by index, so the later check can tell whether each w
            // is kept.
            tangents[i] = new Vector4(1, 0, 0, i % 2 == 0 ? -1 : 1);
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.tangents = tangents;
        // Eight triangles, two for each of the grid's four quads.
        mesh.triangles = new int[] { 0, 3, 1, 1, 3, 4, 1, 4, 2, 2, 4, 5, 3, 6, 4, 4, 6, 7, 4, 7, 5, 5, 7, 8 };
        GameObject ground = new GameObject("Ground");
        ground.AddComponent<MeshFilter>().mesh = mesh;
        PlaneMutator mutator = ground.AddComponent<PlaneMutator>();
        // Edge vertices are expected to end up with y between -0.5 and -0.1, while the centre
        // vertex is left unchanged.
        mutator.bevelYMin = -0.5f;
        mutator.bevelYMax = -0.1f;
        Host.RunFrame();

        Vector3[] bevelled = mesh.vertices;
        Vector3[] normals = mesh.normals;
        Vector4[] newTangents = mesh.tangents;
        Assert.Equal(vertices[4], bevelled[4]);
        for (int i = 0; i < 9; i++)
        {
            if (i != 4)
            {
                Assert.InRange(bevelled[i].y, -0.5f, -0.1f);
            }
            // Each resulting normal points upward and is orthogonal to its new tangent to four
            // decimals.
            Assert.True(normals[i].y > 0);
            Assert.Equal(0f, Vector3.Dot(normals[i], newTangents[i]), 4);
            Assert.Equal(tangents[i].w, newTangents[i].w);
        }
    }

    [Fact]
    public void ReplicateLaysOutCopiesInRows()
    {
        GameObject tree = new GameObject("Tree");
        tree.transform.position = new Vector3(1, 2, 3);
        Replicate forest = new GameObject("Forest").AddComponent<Replicate>();
        forest.template = tree;
        // With 5 copies, 3 per row, xIncr 10 and yIncr 20, the template counts as the first copy,
        // so four clones are made. Copies 1 and 2 sit at x+10 and x+20; copies 3 and 4 start a new
        // row 20 higher, at x+0 and x+10. From (1,2,3) that gives the four positions asserted
        // below.
        forest.copies = 5;
        forest.xCount = 3;
        forest.xIncr = 10;
        forest.yIncr = 20;
        Host.RunFrame();

        Object[] all = Object.FindObjectsOfType(typeof(Transform));
        // Clones are picked out by the "Tree(Clone)" name, and the assertion also expects them in
        // creation order.
        Vector3[] clones = System.Array.ConvertAll(System.Array.FindAll(all, t => t.name == "Tree(Clone)"), t => ((Transform)t).position);
        Assert.Equal(new[] { new Vector3(11, 2, 3), new Vector3(21, 2, 3), new Vector3(1, 22, 3), new Vector3(11, 22, 3) }, clones);
    }

    [Fact]
    public void WaterScrollsItsTextures()
    {
        Renderer water = new GameObject("Water").AddComponent<Renderer>();
        // Update is called directly, once, without a frame. The asserted offsets and scales are
        // the values after that single call.
        water.gameObject.AddComponent<Waves>().Update();
        Renderer caustics = new GameObject("Caustics").AddComponent<Renderer>();
        caustics.gameObject.AddComponent<Caustics>().Update();

        Assert.Equal(new Vector2(-1.25f, -1.125f), water.material.mainTextureOffset);
        Assert.Equal(new Vector2(1.125f, 1f), water.material.mainTextureScale);
        Assert.Equal(new Vector2(-0.5625f, -2f), caustics.material.mainTextureOffset);
        Assert.Equal(new Vector2(1.125f, 1f), caustics.material.mainTextureScale);
    }

    [Fact]
    public void FogIsOffWhileTheCameraRenders()
    {
        GameObject cameraObject = new GameObject("Camera");
        Camera camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<SkipFogLayer>();
        // With scene fog on, the camera is expected to render without fog, and RenderSettings.fog
        // must be true again afterwards.
        RenderSettings.fog = true;
        Host.RunFrame();
        Assert.False(camera.fogAtLastRender);
        Assert.True(RenderSettings.fog);
    }
}
