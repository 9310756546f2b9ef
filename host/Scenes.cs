// The host (plays Unity's part, not Unity's code): scenes 0 and 1 as the Unity scenes would hold
// them, built in code. One GameObject per scene script with every field it reads set. Each root is
// built inactive and activated once complete, so Awake sees the fields; roots and components are
// created in the order the scripts' start-up needs (Start runs in component creation order):
// LevelCamera before DemoScenario, GroupComp before GameInput, Map before any unit.
// UI names are unique within a scene; they are what `click`, `enter`, `type` and `screen` use.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds, in code, either scene 0 (the main menu with its options lists) or scene 1 (the game
    /// level, its manager objects, the HUD canvas and finally DemoScenario). Root and CanvasRoot
    /// create every top-level object inactive and append it to the shared roots list. Build runs
    /// the chosen builder, activates that list in order and then empties it. Everything else hangs
    /// below a root through Node, Panel, Label and Btn, which place rectangles in canvas units and
    /// wire button actions. Script fields are set after their components are added, which works
    /// because nothing wakes before activation. Scene 1 calls Prefabs.Build first so the theme and
    /// AssetManifest can point at its prefabs.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Holds the roots of the scene being built, in creation order, which is the order Build
        /// activates them in. It is filled only during Build and emptied at its start and end, so a
        /// builder that throws leaves entries that the next Build drops without activating.
        /// </summary>
        static readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>
        /// Builds scene 0 or 1; any other index throws ArgumentException before any object is
        /// created, because the list was just cleared.
        /// </summary>
        public static void Build(int index)
        {
            roots.Clear();
            if (index == 0) BuildMenu();
            else if (index == 1) BuildGame();
            else throw new System.ArgumentException("no scene " + index);
            // Activate in creation order: every Awake runs now, with its fields already set.
            foreach (GameObject root in roots) root.SetActive(true);
            // Emptied again so the static list keeps no references to the finished scene's
            // objects.
            roots.Clear();
        }

        // ---- scene 0: main menu ------------------------------------------------------------------

        static void BuildMenu()
        {
            // Tagged MainCamera, the tag Camera.main looks for.
            GameObject camera = Root("MenuCamera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();

            Transform canvas = CanvasRoot().transform;
            // The menu column is 200 by 320 at (540, 200); the hidden options panel sits to its
            // right at (880, 200).
            GameObject menuPanel = Panel("MainMenu", canvas, 540, 200, 200, 320);
            MainMenu menu = menuPanel.AddComponent<MainMenu>();
            Label("Title", menuPanel.transform, 0, 140, "Main Menu");
            // Made before the buttons because the Options and Back lambdas capture it.
            GameObject options = Panel("OptionsPanel", canvas, 880, 200, 300, 400, false);
            Btn("StartButton", menuPanel.transform, 0, 90, "Start", menu.StartGame);
            Button optionsButton = Btn("OptionsButton", menuPanel.transform, 0, 50, "Options", menu.OptionsClicked);
            // A second listener, which runs after menu.OptionsClicked (added first) and shows the
            // options panel.
            optionsButton.onClick.AddListener(() => options.SetActive(true));
            Btn("LowQualityButton", menuPanel.transform, 0, 10, "Low", menu.LowQuality);
            Btn("MediumQualityButton", menuPanel.transform, 0, -30, "Medium", menu.MediumQuality);
            Btn("HighQualityButton", menuPanel.transform, 0, -70, "High", menu.HighQuality);
            Btn("ExitButton", menuPanel.transform, 0, -130, "Exit", menu.ExitClicked);

            // The options: a list of resolutions and one of monitors, filled from templates by the
            // managers' Start when the panel is first shown. The templates sit active under an
            // inactive holder, so their copies come out active and are never shown themselves.
            Label("ResolutionTitle", options.transform, 0, 170, "Resolution");
            // The lists are plain 260-wide panels that the managers receive as their dropdown
            // field, wide enough for the 240-wide entries.
            GameObject resolutions = Panel("ResolutionList", options.transform, 0, 90, 260, 140);
            Label("MonitorTitle", options.transform, 0, 0, "Monitor");
            GameObject monitors = Panel("MonitorList", options.transform, 0, -70, 260, 100);
            Btn("OptionsBackButton", options.transform, 0, -170, "Back", () => options.SetActive(false));
            GameObject templates = Node("EntryTemplates", options.transform, false);
            GameObject resolutionTemplate = Entry("OptionsResolutionEntry", templates.transform);
            // Each template's button calls the OnClicked method of the entry script on the same
            // object.
            resolutionTemplate.GetComponent<Button>().onClick.AddListener(resolutionTemplate.AddComponent<OptionsResolutionEntry>().OnClicked);
            GameObject monitorTemplate = Entry("OptionsMonitorEntry", templates.transform);
            monitorTemplate.GetComponent<Button>().onClick.AddListener(monitorTemplate.AddComponent<OptionsMonitorEntry>().OnClicked);
            // The managers sit under the hidden options panel, so they also stay asleep until it
            // is shown; each gets its template and the list to fill.
            var resolutionManager = Node("OptionsResolutionManager", options.transform).AddComponent<OptionsResolutionManager>();
            resolutionManager.template = resolutionTemplate;
            resolutionManager.dropdown = resolutions;
            var monitorManager = Node("OptionsMonitorManager", options.transform).AddComponent<OptionsMonitorManager>();
            monitorManager.template = monitorTemplate;
            monitorManager.dropdown = monitors;

            // Created last, so their Awake runs after those of the camera, canvas and menu
            // scripts.
            Root("EventSystem").AddComponent<EventSystem>();
            Root("LoadScene").AddComponent<LoadScene>();
        }

        /// <summary>
        /// A list entry: a 240 by 26 panel with its own Image and Button and an empty text child
        /// called Label. Only the two templates use it.
        /// </summary>
        static GameObject Entry(string name, Transform parent)
        {
            GameObject go = Panel(name, parent, 0, 0, 240, 26);
            go.AddComponent<Image>().sprite = Prefabs.MakeSprite("ListEntry");
            go.AddComponent<Button>();
            Label("Label", go.transform, 0, 0, string.Empty);
            return go;
        }

        // ---- scene 1: the game -------------------------------------------------------------------

        static void BuildGame()
        {
            // The prefabs are built first, so the theme and manifest can be pointed at finished
            // prefab objects.
            Prefabs p = Prefabs.Build();

            // Folders, cameras and light.
            GameObject level = Root("Level");
            // The cameras live under Level, the first root, so LevelCamera's component is created
            // long before that of DemoScenario, the last root.
            GameObject cameraFolder = Node("Cameras", level.transform);
            GameObject mainCamera = Node("MainCamera", cameraFolder.transform);
            mainCamera.tag = "MainCamera";
            // Straight down at the zoom height LevelCamera eases to: screen up is world +z.
            mainCamera.transform.position = new Vector3(1000, 90, 1000);
            mainCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
            Camera camera = mainCamera.AddComponent<Camera>();
            // A 60-degree vertical field of view seen from 90 units above y = 0 covers about 104
            // units of ground from the top to the bottom of the screen.
            camera.fieldOfView = 60f;
            mainCamera.AddComponent<LevelCamera>();
            // The fog and background cameras get only the same downward rotation; their positions
            // stay at the origin here.
            Camera fowCamera = Node("FOWCamera", cameraFolder.transform).AddComponent<Camera>();
            fowCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
            Camera backgroundCamera = Node("BackgroundCamera", cameraFolder.transform).AddComponent<Camera>();
            backgroundCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
            // One folder per owner under Units (MapPlayer, Player and EnemyPlayer); the manifest
            // receives each one below.
            GameObject units = Node("Units", level.transform);
            GameObject mapPlayer = Node("MapPlayer", units.transform);
            GameObject player = Node("Player", units.transform);
            GameObject enemyPlayer = Node("EnemyPlayer", units.transform);
            GameObject world = Node("WorldObjects", level.transform);
            GameObject background = Node("BackgroundObjects", world.transform);
            GameObject foreground = Node("ForegroundObjects", world.transform);
            GameObject active = Node("ActiveObjects", world.transform);
            GameObject lights = Node("Lights", level.transform);
            // A directional light. Its colour, intensity and rotation values are stored on
            // BloodTheme, not set here.
            Light zoneLight = Node("ZoneLight", lights.transform).AddComponent<Light>();
            zoneLight.type = LightType.Directional;
            GameObject bounds = Node("Bounds", level.transform);
            GameObject themes = Node("Themes", level.transform);
            BloodTheme theme = Node("BloodTheme", themes.transform).AddComponent<BloodTheme>();
            // The theme gets colours, fog and light values plus prefab references and scenery
            // counts.
            SetTheme(theme, p);

            // The component exists from here on, but its fields are filled only near the end of
            // BuildGame. That is fine because no Awake runs before Build activates the roots.
            AssetManifest assets = Root("AssetManifest").AddComponent<AssetManifest>();
            FOW fow = Root("FOW").AddComponent<FOW>();
            // The same material object goes to fow.mat and to the renderer, so a change made
            // through fow.mat shows on the renderer.
            fow.mat = new Material(Shader.Find("FogOfWar")) { name = "FogOfWar" };
            fow.mat.SetFloat("_Amount", 1f);
            fow.gameObject.AddComponent<MeshRenderer>().sharedMaterial = fow.mat;

            SoundManager sound = Root("SoundManager").AddComponent<SoundManager>();
            // The source is added to the manager's own object and does not play on awake; each
            // sound field gets its own clip, named after the field.
            sound.source = sound.gameObject.AddComponent<AudioSource>();
            sound.source.playOnAwake = false;
            sound.PartySelect = Clip("PartySelect");
            sound.UnitSelect = Clip("UnitSelect");
            sound.AttackConfirm = Clip("AttackConfirm");
            sound.DigestionConfirm = Clip("DigestionConfirm");
            sound.MoveConfirm = Clip("MoveConfirm");
            sound.AbilityConfirm = Clip("AbilityConfirm");
            sound.Error = Clip("Error");
            sound.ControlGroupSet = Clip("ControlGroupSet");

            PositionMarker marker = Root("PositionMarker").AddComponent<PositionMarker>();
            // The visible marker is a child node of the PositionMarker root and uses an unlit
            // material.
            marker.marker = Node("Marker", marker.transform);
            marker.marker.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit")) { name = "PositionMarker" };

            CursorManager cursors = Root("CursorManager").AddComponent<CursorManager>();
            // Each cursor is a blank 1-by-1 texture named after its role.
            cursors.Digest = Prefabs.MakeTexture("Digest");
            cursors.Enemy = Prefabs.MakeTexture("Enemy");
            cursors.Normal = Prefabs.MakeTexture("Normal");
            cursors.World = Prefabs.MakeTexture("World");

            DebugResources debugResources = Root("DebugResources").AddComponent<DebugResources>();
            debugResources.CureSquare = Prefabs.MakeSprite("CureSquare");
            debugResources.CureLogo = Prefabs.MakeSprite("CureLogo");
            debugResources.SmallIcon = Prefabs.MakeSprite("SmallIcon");

            // The canvas root follows the manager roots and comes before the GameInput and
            // DemoScenario roots, which puts GroupComp and Map ahead of both.
            GameObject canvas = CanvasRoot();
            Hud(canvas, p, assets);

            Root("UnitPositionManager").AddComponent<UnitPositionManager>();
            Root("VisibilityManager").AddComponent<VisibilityManager>();
            Root("Hover").AddComponent<Hover>();
            // Created after the canvas root, so GroupComp comes first in creation order.
            Root("GameInput").AddComponent<GameInput>();
            Root("ControlGroups").AddComponent<ControlGroups>();
            Root("LoadScene").AddComponent<LoadScene>();
            Root("EventSystem").AddComponent<EventSystem>();

            // Manifest wiring covers the folders, cameras and light, then the prefab references;
            // Hud has already set the map icon folders and the camera icon.
            assets.LevelFolder = level;
            assets.CameraFolder = cameraFolder;
            assets.UnitsFolder = units;
            assets.MapPlayerFolder = mapPlayer;
            assets.PlayerFolder = player;
            assets.EnemyPlayerFolder = enemyPlayer;
            assets.WorldObjectsFolder = world;
            assets.BackgroundObjectsFolder = background;
            assets.ForegroundObjectsFolder = foreground;
            assets.ActiveObjectsFolder = active;
            assets.LightsFolder = lights;
            assets.BoundsFolder = bounds;
            assets.ThemesFolder = themes;
            assets.MainCamera = camera;
            assets.FOWCamera = fowCamera;
            assets.BackgroudCamera = backgroundCamera;
            assets.ZoneLight = zoneLight;
            assets.FOWPlane = p.FOWPlane;
            assets.Colonizer = p.Colonizer;
            assets.Soldier = p.Soldier;
            assets.ColonizerCloudObject = p.ColonizerCloud;
            assets.FowIcon = p.FowIcon;
            assets.UnitIcon = p.UnitIcon;
            // A GUISkin whose box style draws a blank texture, given to the manifest as
            // selectionSkin.
            var skin = new GUISkin { name = "SelectionSkin" };
            skin.box.normal.background = Prefabs.MakeTexture("SelectionBox");
            assets.selectionSkin = skin;

            // Last: its Start generates the level and spawns the units.
            Root("DemoScenario").AddComponent<DemoScenario>().bloodtheme = theme;
        }

        /// <summary>
        /// Fills BloodTheme's colour, fog and light values, its region, cell, unit and scenery
        /// prefab fields, and its scenery counts.
        /// </summary>
        static void SetTheme(BloodTheme t, Prefabs p)
        {
            t.backgroundColor = new Color(0.30f, 0.02f, 0.04f);
            t.fogColor = new Color(0.40f, 0.04f, 0.05f);
            // Fog starts at 90 units, the main camera's height, and is full at 400.
            t.fogStartDistance = 90f;
            t.fogEndDistance = 400f;
            t.lightColor = new Color(1f, 0.85f, 0.8f);
            t.lightIntensity = 1.2f;
            t.lightRotation = 60f;
            // Region fields map to prefabs by role: damage 1 and 2 are Arsenic and Alcohol,
            // mutagens 1 to 3 are Sulphur, Calcium and Magnesium, and nutrients 1 and 2 are
            // Glucose and Protein.
            t.damageRegion1 = p.Arsenic;
            t.damageRegion2 = p.Alcohol;
            t.mutagenRegion1 = p.Sulphur;
            t.mutagenRegion2 = p.Calcium;
            t.mutagenRegion3 = p.Magnesium;
            t.hotRegion = p.HotRegion;
            t.coldRegion = p.ColdRegion;
            // resourceCell is the blood cell unit prefab. predatorUnit is the soldier prefab, the
            // same object the manifest gets as Soldier.
            t.resourceCell = p.BloodCell;
            t.nutrientRegion1 = p.Glucose;
            t.nutrientRegion2 = p.Protein;
            t.predatorUnit = p.Soldier;
            t.plateletDoodad = p.PlateletDoodad;
            t.bloodCellDoodad = p.BloodCellDoodad;
            t.backgroundPlane = p.BackgroundPlane;
            t.plateletAO = p.PlateletAO;
            // The counts are 25 platelet and 12 blood cell doodads, 40 and 20 more in the BG
            // fields, and 15 for plateletAO.
            t.plateletDoodadCount = 25;
            t.bloodCellDoodadCount = 12;
            t.plateletDoodadBGCount = 40;
            t.bloodCellDoodadBGCount = 20;
            t.plateletAOCount = 15;
        }

        // The game's UI, in drawing order (later is on top).
        static void Hud(GameObject canvasObject, Prefabs p, AssetManifest assets)
        {
            Transform canvas = canvasObject.transform;
            // CombatCanvas sits on the canvas object itself and gets that object's Canvas and
            // RectTransform.
            CombatCanvas combat = canvasObject.AddComponent<CombatCanvas>();
            combat.canvas = canvasObject.GetComponent<Canvas>();
            combat.rectTransform = canvasObject.GetComponent<RectTransform>();

            // Group panel first: GroupComp must start before GameInput empties the selection.
            GroupComp group = Panel("GroupComp", canvas, 1100, 60, 160, 90).AddComponent<GroupComp>();
            // The header starts empty and both counts start at 0.
            group.groupHeader = Label("GroupHeader", group.transform, 0, 30, string.Empty);
            Label("ColonizerLabel", group.transform, -30, 5, "Colonizers");
            group.colonizer = Label("ColonizerCount", group.transform, 50, 5, "0");
            Label("SoldierLabel", group.transform, -30, -20, "Soldiers");
            group.soldier = Label("SoldierCount", group.transform, 50, -20, "0");

            // Minimap: 200 x 200 at (10, 10) from the bottom left; one map pixel per canvas unit.
            GameObject frame = Panel("MapFrame", canvas, 10, 10, 200, 200);
            frame.AddComponent<Image>().sprite = Prefabs.MakeSprite("MapFrame");
            // The map fills the frame exactly (same size, offset 0), and the frame's RectTransform
            // is passed to it as the parent rect.
            GameObject mapObject = Panel("Map", frame.transform, 0, 0, 200, 200);
            mapObject.AddComponent<Image>().sprite = Prefabs.MakeSprite("MapBackground");
            Map map = mapObject.AddComponent<Map>();
            map.parentMapRectTransform = frame.GetComponent<RectTransform>();
            // The fog icon folder is made before the unit icon folder, so unit icons draw over fog
            // icons; both folders cover the whole map.
            assets.MapFowIconFolder = Panel("MapFowIcons", mapObject.transform, 0, 0, 200, 200);
            assets.MapUnitIconFolder = Panel("MapUnitIcons", mapObject.transform, 0, 0, 200, 200);
            // Made after both icon folders, so the 10 by 10 camera marker draws above every icon.
            GameObject cameraIcon = Panel("CameraIcon", mapObject.transform, 0, 0, 10, 10);
            Image cameraImage = cameraIcon.AddComponent<Image>();
            cameraImage.sprite = Prefabs.MakeSprite("CameraIcon");
            cameraImage.color = new Color(1f, 1f, 1f, 0.5f);
            assets.CameraIcon = cameraIcon;
            map.localCameraIcon = cameraIcon.GetComponent<RectTransform>();
            EventTrigger trigger = mapObject.AddComponent<EventTrigger>();
            // Each entry calls a parameterless Map method; On drops the event data.
            On(trigger, EventTriggerType.PointerEnter, map.OnMouseOver);
            On(trigger, EventTriggerType.PointerExit, map.OnMouseOut);
            On(trigger, EventTriggerType.PointerDown, map.OnMouseDown);
            On(trigger, EventTriggerType.PointerUp, map.OnMouseUp);

            // The host status panel is 260 by 50, placed at (10, 690) near the top left, with two
            // label rows 22 apart.
            GameObject hostPanel = Panel("HostStatus", canvas, 10, 690, 260, 50);
            HostStatus host = hostPanel.AddComponent<HostStatus>();
            Label("HostHealthLabel", hostPanel.transform, -60, 10, "Host health");
            host.healthAmount = Label("HealthAmount", hostPanel.transform, 60, 10, string.Empty);
            Label("PathogenLabel", hostPanel.transform, -60, -12, "Pathogens");
            host.pathogenAmount = Label("PathogenAmount", hostPanel.transform, 60, -12, string.Empty);
            BasicMouseOverDetails hostDetails = hostPanel.AddComponent<BasicMouseOverDetails>();
            hostDetails.title = "Host Status";
            hostDetails.details = "The health of the host is the share of its blood cells still alive; pathogens is the share of enemy units still alive. Clear the pathogens before the time runs out.";
            // lockUserInteractions is set on this details hover, as it is on the ability hovers.
            hostDetails.lockUserInteractions = true;

            // The timer's text is a label child that fills its 120 by 30 panel.
            CountdownTimer timer = Panel("CountdownTimer", canvas, 640, 700, 120, 30).AddComponent<CountdownTimer>();
            timer.text = Label("CountdownText", timer.transform, 0, 0, string.Empty);

            GameObject envPanel = Panel("EnvironmentalHover", canvas, 1180, 400, 180, 220);
            EnvironmentalHover env = envPanel.AddComponent<EnvironmentalHover>();
            // The environment labels run 20 apart, from y 90 down to -30, for the seven chemicals;
            // temperature follows at -60 and position at -90.
            env.n1 = Label("GlucoseLabel", envPanel.transform, 0, 90, string.Empty);
            env.n2 = Label("ProteinLabel", envPanel.transform, 0, 70, string.Empty);
            env.m1 = Label("SulphurLabel", envPanel.transform, 0, 50, string.Empty);
            env.m2 = Label("CalciumLabel", envPanel.transform, 0, 30, string.Empty);
            env.m3 = Label("MagnesiumLabel", envPanel.transform, 0, 10, string.Empty);
            env.d1 = Label("ArsenicLabel", envPanel.transform, 0, -10, string.Empty);
            env.d2 = Label("AlcoholLabel", envPanel.transform, 0, -30, string.Empty);
            env.temperature = Label("TemperatureLabel", envPanel.transform, 0, -60, string.Empty);
            env.position = Label("PositionLabel", envPanel.transform, 0, -90, string.Empty);

            FpsDisplay fps = Panel("FpsDisplay", canvas, 1220, 700, 110, 20).AddComponent<FpsDisplay>();
            // The FPS text is on the panel object itself, not on a child label.
            fps.t = fps.gameObject.AddComponent<Text>();

            // The ability bar is built before the hover, pause, win/lose and console panels, so
            // those draw over it.
            DetailsMenu details = AbilityBar(canvas);
            HoverPanel(canvas);

            DeleteMeGuiTest guiTest = Panel("DeleteMeGuiTest", canvas, 0, 0, 1, 1).AddComponent<DeleteMeGuiTest>();
            guiTest.r = guiTest.GetComponent<RectTransform>();
            // guiTest gets its own RectTransform and the canvas's Canvas.
            guiTest.c = canvasObject.GetComponent<Canvas>();

            // Created with no click action; PauseMenu adds MenuButton's ShowMenuOptions to it.
            Button menuButton = Btn("MenuButton", canvas, 1230, 670, "Menu", null, 80, 26);
            PauseMenu(canvas, menuButton);
            WinLoseScreens(canvas);
            // The pause menu, win/lose screens and console come last, so under the drawing-order
            // rule the console is on top of everything.
            ConsolePanel(canvas);
        }

        // The ability buttons (AbilityManager), their toggles, and the details panels their hover
        // shows. The buttons start active so that their Awake runs; GameInput's first empty
        // selection hides them.
        static DetailsMenu AbilityBar(Transform canvas)
        {
            // All the details panels stack in one 320 by 180 spot and start hidden.
            GameObject detailsObject = Panel("DetailsMenu", canvas, 1100, 260, 320, 180);
            DetailsMenu details = detailsObject.AddComponent<DetailsMenu>();
            Transform d = detailsObject.transform;
            // Each call writes the cost Text straight into DetailsMenu's field through out and
            // returns the panel's RectTransform.
            details.colonizingEnzymeDetails = Details(d, "ColonizingEnzyme", "Colonizing Enzyme",
                "The colonizer releases a cloud that grows while it keeps feeding it. Enemies inside are hurt every second; allies inside are marked.",
                "Nutrients", out details.colonizingEnzymeAmount);
            details.injectosomesDetails = Details(d, "Injectosomes", "Injectosomes",
                "The soldier grows barbs in its empty slots. The barbs arm when an enemy comes within reach and strike what they touch.",
                "Sulphur", out details.injectosomesAmount1, "InjectosomesAmount1");
            // Injectosomes has two costs: Sulphur at y -40, named InjectosomesAmount1, and
            // Nutrients at -60, added here.
            details.injectosomesAmount2 = Cost(details.injectosomesDetails.transform, "InjectosomesAmount2", "Nutrients", -60);
            details.morphSoldierDetails = Details(d, "MorphSoldier", "Morph to Soldier",
                "The colonizer slowly turns into a soldier, keeping its stores.", "Sulphur", out details.morphSoldierAmount);
            details.morphColonizerDetails = Details(d, "MorphColonizer", "Morph to Colonizer",
                "The soldier slowly turns into a colonizer, keeping its stores.", "Sulphur", out details.morphColonizerAmount);
            details.colonizerFissionDetails = Details(d, "ColonizerFission", "Colonizer Fission",
                "The colonizer splits in two; both halves share its stores.", "Nutrients", out details.colonizerFissionAmount);
            details.soldierFissionDetails = Details(d, "SoldierFission", "Soldier Fission",
                "The soldier splits in two; both halves share its stores.", "Nutrients", out details.soldierFissionAmount);
            GameObject basic = Panel("BasicDetails", d, 0, 0, 320, 180, false);
            details.basicDetails = basic.GetComponent<RectTransform>();
            details.basicTitle = Label("BasicTitle", basic.transform, 0, 70, string.Empty);
            details.basicBody = Label("BasicBody", basic.transform, 0, 0, string.Empty, 300, 120);

            // The bar is 500 by 90 at (640, 50), bottom centre; its six buttons sit 80 apart, from
            // x -200 to 200.
            GameObject bar = Panel("AbilityBar", canvas, 640, 50, 500, 90);
            AbilityManager manager = bar.AddComponent<AbilityManager>();
            // isBuild is false for the cloud and spear abilities and true for the four fission and
            // morph ones.
            manager.cloudAbility = Ability<ColonizerCloudAbility>(bar.transform, "ColonizerCloudAbility", -200, false, details.colonizingEnzymeDetails);
            manager.GrowSpikeAbility = Ability<SoldierSpearAbility>(bar.transform, "SoldierSpearAbility", -120, false, details.injectosomesDetails);
            manager.FissionSoldierAbility = Ability<FissionSoldierAbility>(bar.transform, "FissionSoldierAbility", -40, true, details.soldierFissionDetails);
            manager.FissionColonizerAbility = Ability<FissionColonizerAbility>(bar.transform, "FissionColonizerAbility", 40, true, details.colonizerFissionDetails);
            manager.MorphSoldierAbility = Ability<SoldierMorphAbility>(bar.transform, "SoldierMorphAbility", 120, true, details.morphSoldierDetails);
            manager.MorphColonizerAbility = Ability<ColonizerMorphAbility>(bar.transform, "ColonizerMorphAbility", 200, true, details.morphColonizerDetails);

            GameObject toggles = Panel("ToggleGroup", bar.transform, -300, 0, 90, 70);
            ToggleGroup group = toggles.AddComponent<ToggleGroup>();
            // allowSwitchOff false keeps one of the two mode toggles on at all times.
            group.allowSwitchOff = false;
            manager.ToggleGroup = toggles;
            manager.AbilityToggle = ModeToggle(toggles.transform, "AbilityToggle", "Abilities", 18, false, group);
            manager.BuildToggle = ModeToggle(toggles.transform, "BuildToggle", "Build", -18, true, group);
            return details;
        }

        /// <summary>
        /// Builds a hidden details panel with a title, body text up to 300 by 80, and one cost row
        /// at y -40. amountName overrides the default name (key + Amount), as for
        /// InjectosomesAmount1.
        /// </summary>
        static RectTransform Details(Transform parent, string key, string title, string body, string costName, out Text amount, string amountName = null)
        {
            GameObject panel = Panel(key + "Details", parent, 0, 0, 320, 180, false);
            Label(key + "Title", panel.transform, 0, 70, title);
            Label(key + "Body", panel.transform, 0, 20, body, 300, 80);
            amount = Cost(panel.transform, amountName ?? key + "Amount", costName, -40);
            return panel.GetComponent<RectTransform>();
        }

        /// <summary>
        /// A cost row: a fixed label (costName followed by a colon) at x -60, and the empty value
        /// Text at x 60, which is returned.
        /// </summary>
        static Text Cost(Transform panel, string name, string costName, float y)
        {
            Label(name + "Label", panel, -60, y, costName + ":");
            return Label(name, panel, 60, y, string.Empty);
        }

        /// <summary>
        /// Builds an ability button: an icon Image and a Button, a hidden highlight, a visible
        /// 60%-black blackout, the ability script of type T, and a hover link to a details panel.
        /// </summary>
        static T Ability<T>(Transform bar, string name, float x, bool isBuild, RectTransform detailsPanel) where T : AbilityButton
        {
            GameObject go = Panel(name, bar, x, 0, 72, 72);
            go.AddComponent<Image>().sprite = Prefabs.MakeSprite(name + "Icon");
            Button button = go.AddComponent<Button>();
            Image highlight = Panel(name + "Highlight", go.transform, 0, 0, 72, 72, false).AddComponent<Image>();
            highlight.sprite = Prefabs.MakeSprite("AbilityHighlight");
            Image blackout = Panel(name + "Blackout", go.transform, 0, 0, 72, 72).AddComponent<Image>();
            blackout.sprite = Prefabs.MakeSprite("AbilityBlackout");
            blackout.color = new Color(0f, 0f, 0f, 0.6f);
            T ability = go.AddComponent<T>();
            ability.isBuild = isBuild;
            ability.highlight = highlight;
            ability.blackout = blackout;
            // The amount label is 24 by 24 at (24, -24), in the lower right of the 72 by 72
            // button.
            ability.amount = Label(name + "Amount", go.transform, 24, -24, string.Empty, 24, 24);
            ability.growSize = 90f;
            // Clicking the button calls the ability's CastClosest.
            button.onClick.AddListener(ability.CastClosest);
            ShowAbilityOnHover hover = go.AddComponent<ShowAbilityOnHover>();
            hover.whichAbility = detailsPanel;
            hover.lockUserInteractions = true;
            return ability;
        }

        /// <summary>
        /// A mode toggle with its AbilityBuildToggle script, placed in the shared ToggleGroup.
        /// </summary>
        static Toggle ModeToggle(Transform parent, string name, string label, float y, bool on, ToggleGroup group)
        {
            GameObject go = Panel(name, parent, 0, y, 90, 30);
            go.AddComponent<Image>().sprite = Prefabs.MakeSprite("ToggleBackground");
            Toggle toggle = go.AddComponent<Toggle>();
            Label(name + "Label", go.transform, 10, 0, label);
            AbilityBuildToggle script = go.AddComponent<AbilityBuildToggle>();
            // isBuild comes from the object name, so renaming BuildToggle changes the script's
            // mode.
            script.isBuild = name == "BuildToggle";
            toggle.isOn = on;
            toggle.group = group;
            // The listener is added after isOn is set, so the start value does not call
            // OnValueChange; the new value v is not passed on.
            toggle.onValueChanged.AddListener(v => script.OnValueChange());
            return toggle;
        }

        // The unit panel shown under the mouse.
        static void HoverPanel(Transform canvas)
        {
            GameObject panel = Panel("HoverMenu", canvas, 1100, 140, 300, 150);
            HoverMenu menu = panel.AddComponent<HoverMenu>();
            menu.UnitName = Label("UnitName", panel.transform, 0, 60, string.Empty);
            menu.Owner = Label("Owner", panel.transform, 0, 38, string.Empty);
            // A 200 by 14 health bar below the name and owner labels.
            GameObject hp = Panel("HP", panel.transform, 0, 16, 200, 14);
            hp.AddComponent<Image>().sprite = Prefabs.MakeSprite("HealthBar");
            menu.HP = hp.AddComponent<Slider>();
            // Starts full: value 1 on the slider's default range of 0 to 1.
            menu.HP.value = 1f;
            // The HP text belongs to the bar, so it hides with it for units that are not the player's.
            menu.HPDetails = Label("HPDetails", hp.transform, 0, -20, string.Empty);
            // The resource labels run 16 apart, from y -24 to -72.
            menu.nurtientAmount = Label("NutrientAmount", panel.transform, 0, -24, string.Empty);
            menu.mutagen1Amount = Label("Mutagen1Amount", panel.transform, 0, -40, string.Empty);
            menu.mutagen2Amount = Label("Mutagen2Amount", panel.transform, 0, -56, string.Empty);
            menu.mutagen3Amount = Label("Mutagen3Amount", panel.transform, 0, -72, string.Empty);
        }

        // Escape's pause menu; the Menu button opens it too.
        static void PauseMenu(Transform canvas, Button menuButton)
        {
            // The script goes on the Menu button made in Hud, and that button's click opens the
            // pause menu through it.
            MenuButton menu = menuButton.gameObject.AddComponent<MenuButton>();
            menuButton.onClick.AddListener(menu.ShowMenuOptions);
            // A full 1280 by 720 dimmer at the canvas centre, hidden until the menu uses it.
            menu.Blackout = Panel("PauseBlackout", canvas, 640, 360, 1280, 720, false);
            Image dim = menu.Blackout.AddComponent<Image>();
            dim.color = new Color(0f, 0f, 0f, 0.6f);

            menu.Menus = Panel("PauseMenu", canvas, 640, 360, 240, 260, false);
            Label("PauseTitle", menu.Menus.transform, 0, 100, "Paused");
            Btn("PauseOptionsButton", menu.Menus.transform, 0, 50, "Options", menu.OptionsPressed);
            Btn("PauseKeybindingsButton", menu.Menus.transform, 0, 10, "Key Bindings", menu.KeybindingPressed);
            Btn("PauseSurrenderButton", menu.Menus.transform, 0, -30, "Surrender", menu.SurrenderPressed);
            Btn("PauseReturnButton", menu.Menus.transform, 0, -70, "Return", menu.ReturnPressed);

            menu.Options = Panel("PauseOptions", canvas, 640, 360, 240, 260, false);
            Label("PauseOptionsTitle", menu.Options.transform, 0, 100, "Quality");
            Btn("PauseLowQualityButton", menu.Options.transform, 0, 50, "Low", menu.LowQuality);
            Btn("PauseMediumQualityButton", menu.Options.transform, 0, 10, "Medium", menu.MediumQuality);
            Btn("PauseHighQualityButton", menu.Options.transform, 0, -30, "High", menu.HighQuality);
            // Back runs HideMenuOptions and then ShowMenuOptions, in the order they were added;
            // the key bindings Back button below does the same.
            Btn("PauseOptionsBackButton", menu.Options.transform, 0, -90, "Back", menu.HideMenuOptions).onClick.AddListener(menu.ShowMenuOptions);

            menu.Keybindings = Panel("PauseKeybindings", canvas, 640, 360, 420, 360, false);
            Label("KeybindingsTitle", menu.Keybindings.transform, 0, 150, "Key Bindings");
            string[] bindings = {
                "Left click: select a unit; double click: all of its type on screen; drag: box select",
                "Right click: move, attack or digest",
                "Ctrl + 0-9: store a control group; 0-9: recall it, twice: centre on it",
                "Tab: next ability; Shift + Tab: build or ability mode",
                "Space: cast on the closest unit; Shift + Space: cast on all",
                "Mouse at the screen edge: scroll; wheel: zoom",
                "Escape: this menu; `: debug console",
            };
            for (int i = 0; i < bindings.Length; i++) {
                // Rows are 30 apart, starting at y 110; the seventh and last row (i = 6) sits at
                // -70, above the Back button at -150.
                Label("Keybinding" + (i + 1), menu.Keybindings.transform, 0, 110 - i * 30, bindings[i], 400, 26);
            }
            Btn("PauseKeybindingsBackButton", menu.Keybindings.transform, 0, -150, "Back", menu.HideMenuOptions).onClick.AddListener(menu.ShowMenuOptions);
        }

        static void WinLoseScreens(Transform canvas)
        {
            // The holder is active so WinLose wakes with the scene; its blackout and both screens
            // start hidden.
            GameObject holder = Panel("WinLose", canvas, 640, 360, 1280, 720);
            WinLose winLose = holder.AddComponent<WinLose>();
            GameObject blackout = Panel("Blackout", holder.transform, 0, 0, 1280, 720, false);
            blackout.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.7f);
            winLose.Blackout = blackout.GetComponent<RectTransform>();

            GameObject win = Panel("WinScreen", holder.transform, 0, 0, 500, 300, false);
            winLose.WinScreen = win.GetComponent<RectTransform>();
            Label("WinTitle", win.transform, 0, 110, "You win!");
            Label("WinMessage", win.transform, 0, 75, "Every pathogen in the host is destroyed.", 460, 30);
            winLose.WinEmail = Panel("WinEmail", win.transform, 0, 10, 460, 70);
            Label("WinEmailPrompt", winLose.WinEmail.transform, 0, 20, "Enter your email address for a promotion:", 440, 24);
            GameObject field = Panel("EmailField", winLose.WinEmail.transform, 0, -12, 300, 28);
            field.AddComponent<Image>().sprite = Prefabs.MakeSprite("InputBackground");
            InputField email = field.AddComponent<InputField>();
            winLose.WinEmailText = Label("WinEmailText", field.transform, 0, 0, string.Empty, 290, 24);
            // The field draws through WinEmailText, the same Text that WinLose keeps as
            // WinEmailText.
            email.textComponent = winLose.WinEmailText;
            // WinButton is the Submit button's object.
            winLose.WinButton = Btn("SubmitButton", win.transform, 0, -50, "Submit", winLose.OnSubmitEmailClicked).gameObject;
            winLose.confirmationText = Label("ConfirmationText", win.transform, 0, -10, "Thank you! Your address has been sent.", 440, 30).gameObject;
            winLose.confirmationText.SetActive(false);
            Btn("WinBackButton", win.transform, 0, -110, "Main Menu", winLose.BackToMainMenu);

            GameObject lose = Panel("LoseScreen", holder.transform, 0, 0, 500, 300, false);
            winLose.LoseScreen = lose.GetComponent<RectTransform>();
            Label("LoseTitle", lose.transform, 0, 110, "You lose!");
            Label("LoseMessage", lose.transform, 0, 60, "The infection could not be stopped.", 460, 30);
            Btn("LoseBackButton", lose.transform, 0, -110, "Main Menu", winLose.BackToMainMenu);
        }

        static void ConsolePanel(Transform canvas)
        {
            // The console is 1280 by 320, centred at y 560, so it spans y 400 to 720, the top of
            // the 720-high canvas. It is active at start and has a CanvasGroup for the console
            // script.
            GameObject panel = Panel("DebugConsole", canvas, 640, 560, 1280, 320);
            DebugConsole console = panel.AddComponent<DebugConsole>();
            console.canvasGroup = panel.AddComponent<CanvasGroup>();
            panel.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.8f);
            console.outputField = Label("ConsoleOutput", panel.transform, 0, 20, string.Empty, 1260, 270);
            GameObject input = Panel("ConsoleInput", panel.transform, 0, -145, 1260, 26);
            input.AddComponent<Image>().sprite = Prefabs.MakeSprite("InputBackground");
            console.inputField = input.AddComponent<InputField>();
            console.inputField.textComponent = Label("ConsoleInputText", input.transform, 0, 0, string.Empty, 1250, 24);
        }

        // ---- building blocks ---------------------------------------------------------------------

        // A scene root, inactive until the whole scene is built.
        static GameObject Root(string name)
        {
            // Root objects are inactive from creation and registered for Build to activate;
            // children added later wake with them.
            var go = new GameObject(name);
            go.SetActive(false);
            roots.Add(go);
            return go;
        }

        /// <summary>
        /// Adds a child that keeps its local placement. It is active unless told otherwise, and an
        /// inactive node stays inactive when its root is activated.
        /// </summary>
        static GameObject Node(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            if (!active) go.SetActive(false);
            return go;
        }

        static GameObject CanvasRoot()
        {
            // Works like Root, but adds a RectTransform and a Canvas, sized 1280 by 720 and
            // centred at (640, 360).
            var go = new GameObject("Canvas", typeof(RectTransform));
            go.SetActive(false);
            roots.Add(go);
            go.AddComponent<Canvas>();
            RectTransform r = go.GetComponent<RectTransform>();
            r.sizeDelta = new Vector2(1280, 720);
            r.anchoredPosition = new Vector2(640, 360);
            r.localPosition = new Vector3(640, 360, 0);
            return go;
        }

        // A UI rectangle: position and size in canvas units (1 unit = 1 pixel at scale 1).
        static GameObject Panel(string name, Transform parent, float x, float y, float w, float h, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            RectTransform r = go.GetComponent<RectTransform>();
            r.anchoredPosition = new Vector2(x, y);
            r.localPosition = new Vector3(x, y, 0);
            r.sizeDelta = new Vector2(w, h);
            // Hidden panels are made inactive only after placement, and children can still be
            // added under them.
            if (!active) go.SetActive(false);
            return go;
        }

        static Text Label(string name, Transform parent, float x, float y, string text, float w = 200, float h = 24)
        {
            // Defaults to 200 by 24; the text lives on its own panel object.
            Text t = Panel(name, parent, x, y, w, h).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// Builds a button: an Image with the shared Button sprite, the Button itself, an optional
        /// click action, and a label of the same size.
        /// </summary>
        static Button Btn(string name, Transform parent, float x, float y, string label, UnityAction onClick, float w = 180, float h = 30)
        {
            GameObject go = Panel(name, parent, x, y, w, h);
            go.AddComponent<Image>().sprite = Prefabs.MakeSprite("Button");
            Button b = go.AddComponent<Button>();
            if (onClick != null) b.onClick.AddListener(onClick);
            Label(name + "Text", go.transform, 0, 0, label, w, h);
            return b;
        }

        static void On(EventTrigger trigger, EventTriggerType id, UnityAction action)
        {
            var entry = new EventTrigger.Entry { eventID = id };
            // The event data is dropped, so any parameterless action can serve as an EventTrigger
            // entry.
            entry.callback.AddListener(data => action());
            trigger.triggers.Add(entry);
        }

        static AudioClip Clip(string name)
        {
            // 4410 samples, one channel, 44100 Hz: a 0.1-second clip, not streamed, with no data
            // written into it.
            return AudioClip.Create(name, 4410, 1, 44100, false);
        }
    }
}
