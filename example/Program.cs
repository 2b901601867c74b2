// The start: plays the host's part for the game's scripts on the engine stand-in. It builds what a
// scene would hold, sets the inspector fields, runs frames, delivers a click and the trigger events
// that physics would, and prints what the stand-ins drew, played and answered.
using System;
using System.Threading;
using PathFindingSupport;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Runs frames until done, or for a few seconds at most.
    /// </summary>
    static void FramesUntil(Func<bool> done)
    {
        // The condition is checked before each frame, so a condition that is already true runs no
        // frame; otherwise the loop stops after 1000 frames whether or not the condition came
        // true.
        for (int i = 0; i < 1000 && !done(); i++)
        {
            Host.RunFrame();
            // The pause lets real time pass between frames for work that runs outside them, such
            // as path searches on PathFinderService's worker thread; 1000 frames of at least 2 ms
            // make the cap a few seconds.
            Thread.Sleep(2);
        }
    }

    /// <summary>
    /// A blank placeholder for a 1x1 plane: 3x3 vertices on x and z, facing up.
    /// </summary>
    static Mesh MakePlane()
    {
        Vector3[] vertices = new Vector3[9];
        Vector4[] tangents = new Vector4[9];
        for (int i = 0; i < 9; i++)
        {
            // Vertex i sits at column i % 3 and row i / 3, in steps of 0.5 centred on the origin:
            // i = 5 gives x 0.5, z 0, and i = 8 gives the corner (0.5, 0, 0.5).
            vertices[i] = new Vector3(i % 3 * 0.5f - 0.5f, 0, i / 3 * 0.5f - 0.5f);
            tangents[i] = new Vector4(1, 0, 0, -1);
        }
        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.tangents = tangents;
        // Four quads of two triangles each, sharing the quad's diagonal between vertex i + 1 and
        // vertex i + 3, where i is the quad's lowest index: the first quad is 0,3,1 and 1,3,4.
        mesh.triangles = new int[] { 0, 3, 1, 1, 3, 4, 1, 4, 2, 2, 4, 5, 3, 6, 4, 4, 6, 7, 4, 7, 5, 5, 7, 8 };
        return mesh;
    }

    public static void Main()
    {
        // A returning player: the GIID the server issued on an earlier run is stored.
        PlayerPrefs.SetString("GIID", "1000");

        // GameConfig.instance finds its component by searching the scene on first use, so which
        // object it hangs on does not matter.
        GameObject services = new GameObject("Services");
        GameConfig config = services.AddComponent<GameConfig>();
        services.AddComponent<Player>();
        BalanceEngine balance = services.AddComponent<BalanceEngine>();
        VersionCheck versionCheck = services.AddComponent<VersionCheck>();
        versionCheck.doCheck = true;
        services.AddComponent<PauseState>();

        GameObject clampObject = new GameObject("Frame cap");
        // The component is added while the object is inactive, as a scene would hold it, so
        // fpsTarget is already set when the component wakes on activation below.
        clampObject.active = false;
        FPSClamp clamp = clampObject.AddComponent<FPSClamp>();
        clamp.fpsTarget = 100;
        clampObject.active = true;

        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        Camera camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<SkipFogLayer>();
        RenderSettings.fog = true;

        GameObject audioTemplate = new GameObject("Audio Source");
        audioTemplate.AddComponent<AudioSource>();
        SoundFactory sounds = new GameObject("Sounds").AddComponent<SoundFactory>();
        sounds.audioSourceTemplate = audioTemplate;
        sounds.soundDefs = new Sound[] {
            new Sound { sound = new AudioClip("theme", 90f), isMusic = true, isContinuous = true, startOnWake = true, chainSound = "" },
            new Sound { sound = new AudioClip("arrow", 0.3f), chainSound = "" }
        };

        GameObject gui = new GameObject("GUI");
        GUIComponentManager manager = gui.AddComponent<GUIComponentManager>();
        manager.doTwoPassLayouting = true;
        DebugEnableRTSUnits debugButton = gui.AddComponent<DebugEnableRTSUnits>();
        debugButton.layoutInfo.xSize = 120;
        debugButton.layoutInfo.ySize = 40;
        ReminderGUI reminder = gui.AddComponent<ReminderGUI>();
        reminder.layoutInfo.xSize = 200;
        reminder.layoutInfo.ySize = 60;
        reminder.layoutInfo.verticalAlignment = VerticalAlignment.Bottom;
        reminder.layoutInfo.horizontalAlignment = HorizontalAlignment.Right;

        GameObject gridObject = new GameObject("Grid");
        // Inactive for the same reason: GridManager.Awake builds the static grid from xCells and
        // yCells, so both must be 5 before it runs, or it would build the default 10 by 10 grid.
        gridObject.active = false;
        GridManager gridManager = gridObject.AddComponent<GridManager>();
        gridManager.xCells = 5;
        gridManager.yCells = 5;
        gridObject.active = true;
        // This works only after activation, once Awake has built GridManager.grid. Indices run row
        // by row over 5 columns, so node 7 is column 2, row 1, between node 2 (column 2, row 0)
        // and node 12 (column 2, row 2).
        GridManager.grid.GetNode(7).walkable = false;

        GameObject orc = new GameObject("Orc");
        orc.tag = "Units";
        // With the default cell size 10 and a zero origin, node 2's midpoint is ((2 + 0.5) * 10,
        // 0, 0.5 * 10) = (25, 0, 5); node 12's midpoint is (25, 0, 25).
        orc.transform.position = GridManager.grid.GetNode(2).MidPnt;
        RTSUnit unit = orc.AddComponent<RTSUnit>();
        // A disabled unit answers IsActive with false, whatever the pause state.
        unit.enabled = false;
        // Index 0 is Attr.MovementRate, so ValueAsFloat(Attr.MovementRate) gives 20; with values
        // left null it would give 0.
        unit.attributes.values = new float[] { 20f };
        SimplePathFollower follower = orc.AddComponent<SimplePathFollower>();
        follower.SetTarget(GridManager.grid.GetNode(12), false);
        // Handed to the watch tower below as the other party of the trigger event.
        Collider orcCollider = orc.AddComponent<Collider>();

        TargetSetManager targets = new GameObject("Watch tower").AddComponent<TargetSetManager>();
        // Matches the tag set on the orc above.
        targets.targetTag = "Units";
        targets.AddOnAddCallback(e => Console.WriteLine("Watch tower targets " + e.name));

        GameObject tree = new GameObject("Tree");
        // The template is itself a scene object named "Tree", so the tree count below includes it
        // along with the copies.
        tree.transform.position = new Vector3(0, 0, 60);
        Replicate forest = new GameObject("Forest").AddComponent<Replicate>();
        forest.template = tree;
        forest.copies = 6;
        forest.xCount = 3;
        forest.xIncr = 5;
        forest.yIncr = 5;

        GameObject ground = new GameObject("Ground");
        ground.AddComponent<MeshFilter>().mesh = MakePlane();
        ground.AddComponent<PlaneMutator>();

        GameObject water = new GameObject("Water");
        water.AddComponent<Renderer>();
        water.AddComponent<Waves>();
        GameObject causticsObject = new GameObject("Caustics");
        causticsObject.AddComponent<Renderer>();
        causticsObject.AddComponent<Caustics>();

        Console.WriteLine("== Starting: version check and balance update");
        // GetPref parses the stored text, so it gives -1 until a whole number is stored under
        // "bi"; the wait also needs the version check to have set newestVersion.
        FramesUntil(() => versionCheck.newestVersion != "" && config.GetPref("bi", -1) > -1);
        Console.WriteLine("Newest version " + versionCheck.newestVersion + ", GIID " + versionCheck.giid + ", download " + versionCheck.downloadUrl);
        Console.WriteLine("Balance data " + config.GetPref("bi", -1) + ": " + config.GetPrefAsString("bd", ""));
        Console.WriteLine("Camera rendered with fog " + camera.fogAtLastRender + "; scene fog " + RenderSettings.fog);

        Console.WriteLine("== The screen");
        foreach (DrawnControl c in GUI.drawn)
        {
            Console.WriteLine(c);
        }

        Console.WriteLine("== Clicking Optimize; the orc walks from node 2 around blocked node 7 to node 12");
        Rect button = debugButton.layoutInfo.LayoutRect;
        // Clicks the centre of the rectangle the layout gave the button, so the click lands inside
        // the button wherever the layout placed it.
        Host.Click(new Vector2(button.x + button.width / 2, button.y + button.height / 2));
        Vector3 last = orc.transform.position;
        int stillFrames = 0;
        // stillFrames returns to 0 whenever the orc moves, so the wait ends only after 61 frames
        // in a row without movement, or at FramesUntil's cap; a short halt does not end it.
        FramesUntil(() =>
        {
            stillFrames = orc.transform.position == last ? stillFrames + 1 : 0;
            last = orc.transform.position;
            return stillFrames > 60;
        });
        // Find takes the first drawn Button. The distance is measured to node 12's midpoint, which
        // is (25, 0, 25) here.
        Console.WriteLine("Button now reads " + GUI.drawn.Find(c => c.control == "Button").text + "; orc stopped at " + orc.transform.position
            + ", " + Mathf.Sqrt((orc.transform.position - GridManager.grid.GetNode(12).MidPnt).sqrMagnitude).ToString("0.0") + " from its target");
        // Delivers the trigger event that physics would send, with the orc's collider as the other
        // party.
        targets.gameObject.SendMessage("OnTriggerEnter", orcCollider);
        Console.WriteLine("Watch tower holds " + targets.GetTargets().Count + " target(s), version " + targets.TargetSetVersion);

        Console.WriteLine("== Sounds: two arrows at once, then a pause");
        sounds.StartSound("arrow", Vector3.zero);
        sounds.StartSound("arrow", Vector3.zero);
        // One frame with both arrows started runs before the pause begins.
        Host.RunFrame();
        PauseState.SetPaused(true);
        Host.RunFrame();
        PauseState.SetPaused(false);
        // Stored as "0", and any callbacks registered on "pm" are called with false.
        config.SetPref("pm", false);
        Console.WriteLine("Paused for " + PauseState.PauseTime().ToString("0.00") + " s of game time");

        Console.WriteLine("== The rest of the scene");
        // Counts every Transform whose name starts with "Tree", the template included.
        Console.WriteLine("Trees: " + Array.FindAll(UnityEngine.Object.FindObjectsOfType(typeof(Transform)), t => t.name.StartsWith("Tree")).Length);
        // Prints the y values of all nine vertices, in MakePlane's order, after PlaneMutator has
        // had its frames.
        Console.WriteLine("Ground edge heights: " + string.Join(", ", Array.ConvertAll(ground.GetComponent<MeshFilter>().mesh.vertices, v => v.y.ToString("0.00"))));
        Console.WriteLine("Waves offset " + water.GetComponent<Renderer>().material.mainTextureOffset + ", caustics scale " + causticsObject.GetComponent<Renderer>().material.mainTextureScale);
        Console.WriteLine("Frame cap slept " + clamp.numSleeps + " times, " + clamp.sleepTime + " ms");

        Console.WriteLine("== Balance report and licence");
        // BalanceEngine is set up statically before NotifyServer runs. The data version is the
        // "bi" value, read as above, and is -1 if none was stored.
        BalanceEngine.PlayerCanAccess(BEComponent.Archer);
        BalanceEngine.PlayerHasSelected(BEComponent.Wall);
        BalanceEngine.SetDataVersion(config.GetPref("bi", -1));
        BalanceEngine.SetSuccessMetric(0.75);
        balance.NotifyServer();
        versionCheck.SubmitLicense("player@example.com");
        // Waits for the licence answer, up to FramesUntil's cap.
        FramesUntil(() => versionCheck.GetLicensingResponse() != null);
        Console.WriteLine("Licence: " + versionCheck.GetLicensingResponse().isOk + ", " + versionCheck.GetLicensingResponse().msg);
        // ReminderGUI shows the same seconds as minutes and seconds (125 as 2:05) and draws
        // nothing once the game is properly licensed.
        Console.WriteLine("Demo time left " + versionCheck.RemainingDemoTime() + " s; buy at " + versionCheck.buyUrl);
    }
}
