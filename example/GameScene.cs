// The game's scene, built in code as Unity would load it: every component of src/ wired to its
// objects, then the whole scene woken at once. The example plays it; the tests reuse it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Builds the whole game scene in code under one root object that stays inactive while every object
/// is made and every serialized reference is filled. It then wakes the scene in a single step, so
/// each component's Awake and Start run with all its references already in place.
/// </summary>
public class GameScene
{
    public readonly GameObject Root = new GameObject("Scene");
    public readonly RectTransform Canvas;
    public readonly RuntimeBuilder RuntimeBuilder;
    public readonly Builder Builder;
    public readonly BuildingsUnLocker Unlocker;
    public readonly LanguageManager LanguageManager;
    public readonly ScoreManager ScoreManager;
    public readonly InventoryManager InventoryManager;
    public readonly Inventory BuildingsInventory, PartsInventory;
    public readonly FadingRect FadingRect;
    public readonly Language English, Russian;
    public readonly GameObject StartGameRect, FinishRect, Notice, ScannedQR, Placement, PolygonPlacement, Camera, Wheel;
    public readonly MaterialFactory Materials = new MaterialFactory();

    public GameScene()
    {
        EngineLoop.Unload();
        Root.SetActive(false);
        Canvas = Ui("Canvas", Root.transform);
        // Gives the canvas a fixed 1280x720 size, which the stretched panels and docked
        // inventories below measure themselves against.
        Canvas.sizeDelta = new Vector2(1280f, 720f);
        GameObject managers = New("Managers", Root.transform);
        ScoreManager = managers.AddComponent<ScoreManager>();
        LanguageManager = managers.AddComponent<LanguageManager>();
        Builder = managers.AddComponent<Builder>();
        RuntimeBuilder = managers.AddComponent<RuntimeBuilder>();
        Unlocker = managers.AddComponent<BuildingsUnLocker>();
        // The strings pair with the marks in NewLanguage by position, so both lists must keep the
        // same order and length (19 each). For example, the second string here, "Free build", is
        // the text for the mark POLYGON.
        English = NewLanguage("English", "Start", "Free build", "English", "Русский", "Restart", "QR code", "Name", "Phone",
            "Build it!", "Part unlocked", "This code is already scanned", "OK", "Foundation", "Scaffold", "Walls", "Roof", "Base", "Column", "Top");
        Russian = NewLanguage("Russian", "Старт", "Свободная стройка", "English", "Русский", "Заново", "QR-код", "Имя", "Телефон",
            "Строй!", "Деталь открыта", "Этот код уже отсканирован", "OK", "Фундамент", "Леса", "Стены", "Крыша", "Основание", "Колонна", "Шпиль");
        // English is the starting language; the two language buttons below switch it through
        // LanguageManager.SetupLanguage.
        LanguageManager.Language = English;

        // The start screen.
        StartGameRect = Stretched("StartGameRect", Canvas).gameObject;
        RectTransform startGrid = Ui("StartGrid", StartGameRect.transform, typeof(GridLayoutGroup));
        RectTransform logo = Ui("Logo", startGrid, typeof(Image), typeof(RotateByValue));
        Button start = NewButton("Start", startGrid, "START");
        Button polygon = NewButton("Polygon", startGrid, "POLYGON");
        RectTransform languageGrid = Ui("LanguageGrid", StartGameRect.transform, typeof(GridLayoutGroup));
        NewButton("English", languageGrid, "ENGLISH").onClick.AddListener(() => LanguageManager.SetupLanguage(English));
        NewButton("Russian", languageGrid, "RUSSIAN").onClick.AddListener(() => LanguageManager.SetupLanguage(Russian));

        // The two inventories: buildings, then the parts of the open building.
        Texture2D blank = new Texture2D(64, 64) { name = "Blank" };
        // Builds the template for the building buttons. Its components are filled here, once,
        // before NewInventory moves it under the inventory content and deactivates it.
        RectTransform buildingButton = Ui("BuildingButton", Canvas, typeof(Button), typeof(PrefabIconTarget), typeof(ScoreTarget), typeof(LockTarget));
        buildingButton.GetComponent<PrefabIconTarget>().IconTarget = Ui("Icon", buildingButton, typeof(Image)).GetComponent<Image>();
        // Passing null for both labels gives these stars no points or time text.
        buildingButton.GetComponent<ScoreTarget>().ScoreSource = NewStars("Stars", buildingButton, null, null);
        RectTransform buildingLock = NewLock(buildingButton);
        buildingLock.gameObject.SetActive(false);
        Set(buildingButton.GetComponent<LockTarget>(), "Target", buildingLock);
        // Lift 0 docks the buildings inventory at the canvas edge. The parts inventory below uses
        // lift 128, so its edge is 120 + 128 = 248.
        BuildingsInventory = NewInventory("BuildingsInventory", Canvas, buildingButton, 0f, out IReplace buildingsReplace);
        RectTransform partButton = Ui("PartButton", Canvas, typeof(Button), typeof(TextureTarget), typeof(LockTarget));
        Set(partButton.GetComponent<TextureTarget>(), "Target", Ui("Picture", partButton, typeof(Image)).GetComponent<Image>());
        Set(partButton.GetComponent<LockTarget>(), "Target", NewLock(partButton));
        PartsInventory = NewInventory("PartsInventory", Canvas, partButton, 128f, out IReplace partsReplace);
        InventoryManager = managers.AddComponent<InventoryManager>();
        // The manager gets both inventories and their replace holders as level 1 and level 2
        // pairs. The part buttons it exposes as ButtonsLevel2 are indexed per building, which is
        // what Program's "part I J" relies on.
        Set(InventoryManager, "InventoryLevel1", BuildingsInventory, "InventoryReplaceLevel1", buildingsReplace,
            "InventoryLevel2", PartsInventory, "InventoryReplaceLevel2", partsReplace);
        BuildingsInventory.SetInventoryAlignment(Inventory.Alignment.Bottom);
        PartsInventory.SetInventoryAlignment(Inventory.Alignment.None);

        // Messages, previews and the finish screen.
        RectTransform fading = Ui("FadingRect", Canvas, typeof(CanvasGroup), typeof(FadingRect));
        // The fade panel starts fully transparent.
        fading.GetComponent<CanvasGroup>().alpha = 0f;
        FadingRect = fading.GetComponent<FadingRect>();
        Set(FadingRect, "CanvasGroup", fading.GetComponent<CanvasGroup>(), "Label", Ui("Label", fading, typeof(Text)).GetComponent<Text>());
        RectTransform scorePreview = Ui("ScorePreview", Canvas, typeof(CanvasGroup));
        RectTransform labelPreview = Ui("LabelPreview", Canvas);
        NewText("Hint", labelPreview, "BUILD_HINT");
        FinishRect = Stretched("FinishRect", Canvas).gameObject;
        RectTransform finishGrid = Ui("FinishGrid", FinishRect.transform, typeof(GridLayoutGroup));
        // The points and time labels start at "0". That text begins with a digit, so NewText gives
        // them no translater.
        ScoreSource finishScore = NewStars("FinishScore", finishGrid, NewText("Points", finishGrid, "0"), NewText("Time", finishGrid, "0"));
        NewText("NameLabel", finishGrid, "NAME");
        InputField username = NewInput("Name", finishGrid);
        NewText("PhoneLabel", finishGrid, "PHONE");
        InputField userphone = NewInput("Phone", finishGrid);
        Button qr = NewButton("QR", finishGrid, "QR");
        Image qrOutput = Ui("QRCodeOutput", finishGrid, typeof(Image)).GetComponent<Image>();
        Button restart = NewButton("Restart", finishGrid, "RESTART");

        // The unlock notices.
        Notice = Ui("Notice", Canvas).gameObject;
        NewText("Title", Notice.transform, "UNLOCKED");
        Image noticeIcon = Ui("Icon", Notice.transform, typeof(Image)).GetComponent<Image>();
        // The notice label starts empty, so it gets no translater either.
        Text noticeLabel = NewText("Label", Notice.transform, "");
        // The notice and the scanned-code message hide only through their own OK buttons.
        NewButton("NoticeOK", Notice.transform, "OK").onClick.AddListener(() => Notice.SetActive(false));
        Notice.SetActive(false);
        ScannedQR = Ui("ScannedQR", Canvas).gameObject;
        NewText("Message", ScannedQR.transform, "ALREADY_SCANNED");
        NewButton("ScannedOK", ScannedQR.transform, "OK").onClick.AddListener(() => ScannedQR.SetActive(false));
        ScannedQR.SetActive(false);

        // The world.
        Placement = New("Placement", Root.transform);
        Transform parent = New("Parent", Placement.transform).transform;
        PolygonPlacement = New("PolygonPlacement", Root.transform);
        PolygonPlacement.SetActive(false);
        Camera = New("Camera", Root.transform, typeof(Controller));
        // Sets the camera controller's private speeds through reflection, the same way the other
        // serialized fields are filled.
        Set(Camera.GetComponent<Controller>(), "MovementSpeed", 0.1f, "MovementSpeedRate", 3f, "RotationSpeed", 2f, "RotationSpeedRateX", 1f, "RotationSpeedRateY", 0.5f);
        Wheel = New("Wheel", Root.transform, typeof(Rigidbody), typeof(ExampleWheelController));
        // The wheel's motion-vector renderer gets its own Standard material. Program.Show reads
        // the _MotionAmount float from this material.
        Renderer motion = New("MotionVectors", Wheel.transform, typeof(Renderer)).GetComponent<Renderer>();
        motion.material = new Material(Shader.Find("Standard"));
        ExampleWheelController wheelController = Wheel.GetComponent<ExampleWheelController>();
        wheelController.acceleration = 20f;
        wheelController.motionVectorRenderer = motion;

        // Prefabs are kept under an inactive holder, out of the running scene.
        Transform prefabs = New("Prefabs", Root.transform).transform;
        // The prefabs holder is inactive, so the building prefabs and the destroy effect made
        // under it never run as part of the scene.
        prefabs.gameObject.SetActive(false);
        // The effect root and its Debris child each carry a DestructionBuildFX. Only the root gets
        // the ground as its CollisionTarget and Initializer set to true. Only Debris has the
        // ParticleSystem whose collision plane Show prints.
        GameObject destroyFX = New("DestroyFX", prefabs, typeof(DestructionBuildFX));
        Transform ground = New("Ground", destroyFX.transform).transform;
        New("Debris", destroyFX.transform, typeof(ParticleSystem), typeof(DestructionBuildFX));
        Set(destroyFX.GetComponent<DestructionBuildFX>(), "CollisionTarget", ground, "Initializer", true);

        Builder.Buildings.Add(NewBuilding(prefabs, "House", 100, 10f, 0, new[] { "FOUNDATION", "SCAFFOLD", "WALLS", "ROOF" }));
        Builder.Building house = Builder.Buildings[0];
        // Replaces the all-zero list that NewBuilding made, keeping one entry per part. Here 1 <<
        // 0 is 1 and 1 << 2 is 4.
        house.RequiredElements = new List<int> { 0, 1 << 0, 1 << 0, 1 << 2 };
        // The index must exist in the list. NewBuilding appends one entry per part, so index 3 is
        // the house's fourth part, ROOF. The value 1 << 1 is 2.
        house.HidingSelfElements[3] = 1 << 1;
        Builder.Buildings.Add(NewBuilding(prefabs, "Tower", 60, 8f, 1, new[] { "BASE", "COLUMN", "TOP" }));
        Builder.Building tower = Builder.Buildings[1];
        // The tower has three parts, so each per-part list here has three entries and index 1 is
        // COLUMN. RequiredPackElements is 1 << 3, which is 8.
        tower.RequiredElements = new List<int> { 0, 1 << 0, 1 << 1 };
        tower.DeactivateElements[1] = true;
        tower.RedirectElements = 1 << 0;
        tower.RequiredPackElements = 1 << 3;

        // RuntimeBuilder receives the input fields' Text components rather than the InputFields
        // themselves.
        Set(RuntimeBuilder, "Placement", Placement, "PolygonPlacement", PolygonPlacement, "StartGameRect", StartGameRect.transform,
            "Builder", Builder, "InventoryManager", InventoryManager, "ScoreManager", ScoreManager, "FinishRect", FinishRect.transform,
            "FinishScore", finishScore, "FadingRect", FadingRect, "FadingDuration", 1f, "FadingPause", 0.5f, "ScorePreview", scorePreview,
            "ScorePreviewStars", NewStars("PreviewStars", scorePreview, null, null), "LabelPreview", labelPreview, "QRCodeOutput", qrOutput,
            "Username", username.textComponent, "Userphone", userphone.textComponent, "Parent", parent, "DestroyFX", destroyFX);
        Set(Unlocker, "Builder", Builder, "RuntimeBuilder", RuntimeBuilder, "Parent", Notice.transform, "BaseIcon", blank,
            "Icon", noticeIcon, "Label", noticeLabel, "UIScannedQR", ScannedQR);

        // Each button hides its own screen first, then hands the run to RuntimeBuilder.
        start.onClick.AddListener(() => { StartGameRect.SetActive(false); RuntimeBuilder.StartBuilding(); });
        polygon.onClick.AddListener(() => { StartGameRect.SetActive(false); RuntimeBuilder.StartPolygon(); });
        restart.onClick.AddListener(() => { FinishRect.SetActive(false); RuntimeBuilder.Restart(); });
        qr.onClick.AddListener(RuntimeBuilder.GenerateQRCode);

        // Orientation: the inventories dock right in portrait and at the bottom in landscape.
        RectTransform orientation = Ui("Orientation", Canvas, typeof(UIOrient), typeof(RotateFirstChildsByValue));
        Set(orientation.GetComponent<RotateFirstChildsByValue>(), "Parent", languageGrid.GetComponent<GridLayoutGroup>());
        Button portrait = NewButton("Portrait", orientation, null);
        Button landscape = NewButton("Landscape", orientation, null);
        // Both orientation buttons stay inactive, so Click can never reach them. Only code that
        // invokes their onClick directly runs these listeners.
        portrait.gameObject.SetActive(false);
        landscape.gameObject.SetActive(false);
        // Each pair maps a button to a dock and an angle: portrait docks the buildings inventory
        // right and turns the logo and the language buttons by 90, while landscape docks it at the
        // bottom with 0. Each foreach iteration has its own variables, so every listener keeps its
        // own pair.
        foreach (var (button, alignment, z) in new[] { (portrait, Inventory.Alignment.Right, 90f), (landscape, Inventory.Alignment.Bottom, 0f) })
            button.onClick.AddListener(() =>
            {
                BuildingsInventory.SetInventoryAlignment(alignment);
                // The layout is recomputed straight after the alignment changes, so the
                // inventories move in the same click.
                InventoryManager.UpdateInventoryLayout();
                logo.GetComponent<RotateByValue>().SetZ(z);
                orientation.GetComponent<RotateFirstChildsByValue>().SetZ(z);
            });
        Set(orientation.GetComponent<UIOrient>(), "ExecutePortrait", portrait, "ExecuteLandscape", landscape,
            "Grid128Need1", startGrid.GetComponent<GridLayoutGroup>(), "Grid128Need2", finishGrid.GetComponent<GridLayoutGroup>());

        Root.SetActive(true);
        // The game shows the finish screen, the score preview and the hint only during or after a
        // run, but wakes them with the scene: the preview stars need their Awake before the first
        // building starts, and RuntimeBuilder.Start collects the finish screen's inputs. So they
        // start open for the scene's first frame and are closed before anything is shown.
        EngineLoop.Step(0f);
        FinishRect.SetActive(false);
        scorePreview.gameObject.SetActive(false);
        labelPreview.gameObject.SetActive(false);
    }

    /// <summary>
    /// The active scene button with that object name, or null.
    /// </summary>
    public Button FindButton(string name)
    {
        // GetComponentsInChildren without its includeInactive flag leaves out inactive buttons. If
        // names repeat, the first match in hierarchy order wins.
        return Array.Find(Root.GetComponentsInChildren<Button>(), b => b.name == name);
    }

    /// <summary>
    /// A click lands, as Unity's event system would, only on an active, interactable button that no
    /// active lock overlay covers. What a listener throws is logged, as Unity does.
    /// </summary>
    public bool Click(Button button)
    {
        // The bool tests use Unity's object check, so a destroyed button counts as missing. A
        // button with no LockTarget can't be covered.
        LockTarget lockTarget = button ? button.GetComponent<LockTarget>() : null;
        if (!button || !button.gameObject.activeInHierarchy || !button.interactable || lockTarget && lockTarget.GetLockTarget().gameObject.activeInHierarchy)
            return false;
        try
        {
            // A listener that throws still counts as a landed click: the exception is logged and
            // true is returned.
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        return true;
    }

    #region Building the scene
    /// <summary>
    /// Parents the object before adding its components, so that nothing wakes before the scene.
    /// </summary>
    static GameObject New(string name, Transform parent, params Type[] components)
    {
        // A RectTransform can only replace the Transform when the GameObject is constructed, so it
        // goes to the constructor and is skipped in the AddComponent loop.
        GameObject g = new GameObject(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
        // The parent is set before any component is added, so the new object is already inactive
        // under Root when components are attached.
        g.transform.parent = parent;
        foreach (Type type in components)
            if (type != typeof(RectTransform)) g.AddComponent(type);
        return g;
    }

    static RectTransform Ui(string name, Transform parent, params Type[] components)
    {
        // The RectTransform is always appended, which makes the cast on the next line valid.
        var types = new List<Type>(components) { typeof(RectTransform) };
        return (RectTransform)New(name, parent, types.ToArray()).transform;
    }

    static RectTransform Stretched(string name, Transform parent)
    {
        // With anchors from 0 to 1 and a zero sizeDelta, the rect fills its parent exactly.
        RectTransform rect = Ui(name, parent);
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;
        return rect;
    }

    /// <summary>
    /// Sets serialized fields, private ones too, as Unity fills them from the scene: name, value,
    /// name, value...
    /// </summary>
    public static void Set(object target, params object[] fields)
    {
        // The fields go in name and value pairs. An odd count runs past the end of the array, and
        // a name that matches no field makes GetField return null. GetField with these flags also
        // does not find private fields declared in base classes.
        for (int i = 0; i < fields.Length; i += 2)
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
    }

    static Language NewLanguage(string name, params string[] strings)
    {
        // The language is created as a ScriptableObject instance, as an asset would be loaded.
        Language language = ScriptableObject.CreateInstance<Language>();
        language.name = name;
        language.Marks.AddRange(new[] { "START", "POLYGON", "ENGLISH", "RUSSIAN", "RESTART", "QR", "NAME", "PHONE", "BUILD_HINT",
            "UNLOCKED", "ALREADY_SCANNED", "OK", "FOUNDATION", "SCAFFOLD", "WALLS", "ROOF", "BASE", "COLUMN", "TOP" });
        language.Strings.AddRange(strings);
        return language;
    }

    /// <summary>
    /// A label whose text is a mark gets a LanguageTranslater.
    /// </summary>
    static Text NewText(string name, Transform parent, string text)
    {
        Text label = Ui(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        // Only text starting with a letter is treated as a mark. "0" and "" get no translater,
        // while mark names such as "OK" or "QR" do.
        if (text.Length > 0 && char.IsLetter(text[0]))
            label.gameObject.AddComponent<LanguageTranslater>();
        return label;
    }

    static Button NewButton(string name, Transform parent, string mark)
    {
        Button button = Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
        // A null mark leaves the button with no Text child at all.
        if (mark != null) NewText("Text", button.transform, mark);
        return button;
    }

    static InputField NewInput(string name, Transform parent)
    {
        InputField input = Ui(name, parent, typeof(InputField)).GetComponent<InputField>();
        // Without its text component the field would have nothing to show, and RuntimeBuilder
        // reads these components.
        input.textComponent = Ui("Text", input.transform, typeof(Text)).GetComponent<Text>();
        return input;
    }

    static RectTransform NewLock(Transform button)
    {
        // The overlay is stretched over its button, and Click and Show judge the lock by whether
        // this object is active.
        RectTransform overlay = Stretched("Lock", button);
        overlay.gameObject.AddComponent<Image>();
        return overlay;
    }

    /// <summary>
    /// Three stars, each a filled image inside its own holder, scaled while it fills.
    /// </summary>
    ScoreSource NewStars(string name, Transform parent, Text points, Text time)
    {
        ScoreSource source = Ui(name, parent, typeof(ScoreSource)).GetComponent<ScoreSource>();
        source.Identity = name;
        var stars = new Image[3];
        for (int i = 0; i < stars.Length; i++)
            stars[i] = Ui("Star", Ui("StarHolder", source.transform), typeof(Image)).GetComponent<Image>();
        Set(source, "ScoreManager", ScoreManager, "ScoreTargets", stars, "ScoreAmountLabel", points, "ScoreAmountPreffix", "",
            "ScoreTimeLabel", time, "ScoreTimePreffix", "", "ScoreFillDirection", ScoreSource.FillDirection.LeftToRight,
            "FillDuration", 1f, "ScaleRate", 1.2f, "ScaleDuration", 0.4f, "ScalePause", 0.1f);
        return source;
    }

    /// <summary>
    /// A panel stretched over the canvas with its scroll rect, viewport, content and scrollbars, and
    /// an inactive button template beside the IReplace holder that copies it. lift keeps the parts
    /// inventory clear of the buildings one.
    /// </summary>
    static Inventory NewInventory(string name, Transform canvas, RectTransform template, float lift, out IReplace replace)
    {
        Inventory inventory = Stretched(name, canvas).gameObject.AddComponent<Inventory>();
        inventory.InventoryTransform = (RectTransform)inventory.transform;
        inventory.ScrollRectTransform = Ui("ScrollRect", inventory.transform, typeof(ScrollRect));
        inventory.ScrollRect = inventory.ScrollRectTransform.GetComponent<ScrollRect>();
        inventory.ViewportTransform = Ui("Viewport", inventory.ScrollRectTransform);
        inventory.ContentTransform = Ui("Content", inventory.ViewportTransform);
        inventory.VerticalScrollbarTransform = Ui("VerticalScrollbar", inventory.ScrollRectTransform, typeof(Scrollbar), typeof(CanvasGroup));
        inventory.VerticalScrollbarHandleTransform = Ui("Handle", inventory.VerticalScrollbarTransform);
        inventory.VerticalScrollbarCanvas = inventory.VerticalScrollbarTransform.GetComponent<CanvasGroup>();
        inventory.VerticalScrollbar = inventory.VerticalScrollbarTransform.GetComponent<Scrollbar>();
        inventory.HorizontalScrollbarTransform = Ui("HorizontalScrollbar", inventory.ScrollRectTransform, typeof(Scrollbar), typeof(CanvasGroup));
        inventory.HorizontalScrollbarHandleTransform = Ui("Handle", inventory.HorizontalScrollbarTransform);
        inventory.HorizontalScrollbarCanvas = inventory.HorizontalScrollbarTransform.GetComponent<CanvasGroup>();
        inventory.HorizontalScrollbar = inventory.HorizontalScrollbarTransform.GetComponent<Scrollbar>();
        // Each inventory item is 120 across. The edge is 120 plus the lift, so the parts inventory
        // docks at 248 and stays clear of the buildings one.
        float size = 120f, edge = size + lift;
        var padding = new Rect(8f, 8f, 8f, 8f);
        // The first entry uses default values. In each of the other four, the edge sits in a
        // different field of the Rect, paired with a scrollbar on the opposite side or the
        // matching axis.
        inventory.InventoryAlignmentData = new[]
        {
            new Inventory.InventoryData(),
            Dock(size, new Rect(0f, 0f, 0f, edge), padding, Inventory.VerticalScrollbarAlignment.None, Inventory.HorizontalScrollbarAlignment.Top),
            Dock(size, new Rect(0f, edge, 0f, 0f), padding, Inventory.VerticalScrollbarAlignment.None, Inventory.HorizontalScrollbarAlignment.Bottom),
            Dock(size, new Rect(0f, 0f, edge, 0f), padding, Inventory.VerticalScrollbarAlignment.Right, Inventory.HorizontalScrollbarAlignment.None),
            Dock(size, new Rect(edge, 0f, 0f, 0f), padding, Inventory.VerticalScrollbarAlignment.Left, Inventory.HorizontalScrollbarAlignment.None)
        };
        // The template becomes an inactive child of the content, so it is never shown itself and
        // only serves as the original the replace holder copies.
        template.parent = inventory.ContentTransform;
        template.sizeDelta = new Vector2(96f, 96f);
        template.gameObject.SetActive(false);
        replace = Ui(name + "Replace", inventory.ContentTransform, typeof(IReplace)).GetComponent<IReplace>();
        // A zero size keeps the replace holder from taking room in the content.
        replace.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        Set(replace, "Inventory", inventory, "Original", template);
        return inventory;
    }

    /// <summary>
    /// One building a prefab under the holder, its parts inside it; the first part stands from the
    /// start. Every part gets a blank placeholder picture and its QR code.
    /// </summary>
    static Builder.Building NewBuilding(Transform prefabs, string label, int scoreValue, float scoreTime, int hidingPackIndex, string[] parts)
    {
        // The icon texture is named after the building, so Describe prints that name instead of
        // decoding it.
        Texture2D icon = new Texture2D(64, 64) { name = label };
        GameObject prefab = New(label, prefabs, typeof(PrefabIcon));
        prefab.GetComponent<PrefabIcon>().Icon = Sprite.Create(icon, new Rect(0f, 0f, icon.width, icon.height), new Vector2(0.5f, 0.5f));
        var building = new Builder.Building
        {
            Label = label, Prefab = prefab, ScoreValue = scoreValue, ScoreTime = scoreTime,
            HidingPackIndex = hidingPackIndex, HidingPackDelay = 0.5f, IsUnlocked = true
        };
        for (int i = 0; i < parts.Length; i++)
        {
            building.Childs.Add(New(parts[i], prefab.transform, typeof(LanguageTranslaterName)));
            // Only the first part starts active and unlocked.
            building.Actives.Add(i == 0);
            building.IsChildsUnlocked.Add(i == 0);
            building.SharedTextures.Add(new Texture2D(64, 64) { name = parts[i] });
            // For example, the label "House" with the part "FOUNDATION" gives the code
            // "house-foundation".
            building.SharedQRCodes.Add(label.ToLowerInvariant() + "-" + parts[i].ToLowerInvariant());
            building.HidingSelfElements.Add(0);
            building.DeactivateElements.Add(false);
            building.RequiredElements.Add(0);
        }
        return building;
    }

    static Inventory.InventoryData Dock(float size, Rect bounds, Rect padding, Inventory.VerticalScrollbarAlignment vertical, Inventory.HorizontalScrollbarAlignment horizontal)
    {
        // Every dock lays out items with ItemConstraints set to 2, 8-unit spacing and 8-unit
        // scrollbars, and differs only in its bounds and scrollbar sides.
        return new Inventory.InventoryData
        {
            Size = size, Bounds = bounds, ViewportPadding = padding, ItemConstraints = 2, ItemSpacing = new Vector2(8f, 8f),
            VScrollbarAlignment = vertical, VScrollSize = 8f, HScrollbarAlignment = horizontal, HScrollSize = 8f
        };
    }
    #endregion
}
