/*
 * Drives the example through its main features as a player or caller would. Each test starts from
 * the freshly loaded scene, clicks buttons, presses keys or calls the public API, then advances
 * the frame loop by set times and asserts on the scene tree, scores and UI. The waits follow the
 * game's timings: about 2.1 seconds after a start or a finished building for the next building and
 * its label fade, about 3.2 seconds after the last building for the finish screen, and 0.6 to 1.6
 * seconds for score fills to settle.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of ../shared/JOBS.md, started as the player or a caller starts it.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void BuildModeRunPlacesPartsAndHandsOverToTheNextBuilding()
    {
        StartRun();

        // The run has two buildings with four and three parts; icons and part pictures are
        // compared by texture name.
        Assert.Equal(new[] { "House", "Tower" }, Scene.InventoryManager.ButtonsLevel1.Select(b => b.GetComponent<PrefabIconTarget>().IconTarget.sprite.texture.name));
        Assert.Equal(new[] { 4, 3 }, Scene.InventoryManager.ButtonsLevel2.Select(parts => parts.Count));
        Assert.Equal("COLUMN", PartButton(1, 1).GetComponentsInChildren<Image>(true).First(i => i.name == "Picture").sprite.texture.name);
        Assert.Equal("House", Scene.FadingRect.GetComponentsInChildren<Text>()[0].text);
        Assert.Equal("Placement(Parent(House(Foundation)))", World);

        // Clicking the house opens its part buttons. Place unlocks each part by its code before
        // clicking it, because a locked part refuses the click.
        Assert.True(Scene.Click(BuildingButton(0)));
        Assert.True(PartButton(0, 1).gameObject.activeInHierarchy);
        Assert.True(Place(0, 1));
        Assert.True(Place(0, 2));
        Assert.True(Place(0, 3));
        // Once the roof is placed, the house is complete: its parts regroup under it and the
        // foundation moves up a level.
        Assert.Equal("Placement(Parent(House(Walls, Roof), Foundation))", World);

        // After the 2.1 second hand-over the house is gone and the tower starts with a base and a
        // foundation. Placing the column then takes the foundation's place.
        Play(2.1f);
        Assert.Equal("Placement(Parent(Tower(Base, Foundation)))", World);
        Assert.True(Place(1, 1));
        Assert.Equal("Placement(Parent(Tower(Base, Column)))", World);
    }

    [Fact]
    public void ScoreOfABuildingFillsItsButtonAndThePreview()
    {
        StartRun();
        Place(0, 2);
        Place(0, 3);
        // The 1.6 seconds let the animated fill reach its value.
        Play(1.6f);

        // Walls and roof, out of the house's four parts, give 75 points. Over three stars that is
        // 2.25 stars, so two stars fill completely and the third shows 0.25.
        Assert.Equal(75, Stars(0).GetScoreValue());
        Assert.Equal(75f, Scene.RuntimeBuilder.ScorePreviewStars.GetFillPercent());
        Assert.Equal(new[] { 1f, 1f, 0.25f }, Stars(0).GetComponentsInChildren<Image>().Select(i => i.fillAmount));
    }

    [Fact]
    public void FinishShowsThePercentageOfEveryStartedBuilding()
    {
        StartRun();
        Place(0, 2);
        Place(0, 3);
        Play(2.1f);
        Place(1, 1);
        Place(1, 2);
        Play(3.2f);

        Assert.True(Scene.FinishRect.activeSelf);
        // 135 points of the 160 that a full run yields give 135 / 160 * 100 = 84.375 percent,
        // compared to three decimals. The time shows as two pairs of digits.
        Assert.Equal(135f / 160f * 100f, Scene.RuntimeBuilder.FinishScore.GetFillPercent(), 3);
        Assert.Equal("135", Shown(Scene.FinishRect, "Points"));
        Assert.Matches(@"^\d\d:\d\d$", Shown(Scene.FinishRect, "Time"));
        // Finishing clears every building from the placement parent.
        Assert.Equal("Placement(Parent)", World);
    }

    [Fact]
    public void PolygonModeBuildsUnlockedWithoutScoreAndReturnsToTheStart()
    {
        // The Polygon start puts the house under its own placement root and keeps the score
        // preview invisible.
        StartRun("Polygon");

        Assert.Equal("PolygonPlacement(House(Foundation))", Program.Tree(Scene.PolygonPlacement.transform));
        Assert.Equal(0f, Scene.RuntimeBuilder.ScorePreview.GetComponent<CanvasGroup>().alpha);
        Scene.Click(BuildingButton(0));
        // No Place call is needed here: in this mode the scaffold can be clicked without unlocking
        // its code.
        Assert.True(Scene.Click(PartButton(0, 1)));

        // N completes each building in turn. After the second one the run returns to the start
        // screen instead of showing the finish screen.
        Press(KeyCode.N);
        Play(2.1f);
        Press(KeyCode.N);
        Play(2.1f);
        Assert.True(Scene.StartGameRect.activeSelf);
        Assert.False(Scene.FinishRect.activeSelf);
    }

    [Fact]
    public void RestartResetsScoresLocksAgainAndStartsOver()
    {
        // Only the walls are placed before N finishes both buildings, so the restart has both a
        // score and an unlocked part to undo.
        StartRun();
        Place(0, 2);
        Press(KeyCode.N);
        Play(2.1f);
        Press(KeyCode.N);
        Play(3.2f);

        // Restart hides the finish screen, sets the house score to zero and locks the walls again.
        // The foundation, placed from the start, stays unlocked.
        Click("Restart");
        Assert.False(Scene.FinishRect.activeSelf);
        Assert.Equal(0, Stars(0).GetScoreValue());
        Assert.False(Scene.Builder.Buildings[0].IsChildsUnlocked[2]);
        Assert.True(Locked(PartButton(0, 2)));
        Assert.False(Locked(PartButton(0, 0)));
        // After the start delay the house is back to its bare foundation.
        Play(2.1f);
        Assert.Equal("Placement(Parent(House(Foundation)))", World);
    }

    [Fact]
    public void KeyNCountsEveryPartAndMovesOn()
    {
        StartRun();
        // N counts every part of the house as placed, which gives its full 100 points once the 0.6
        // second fill is done.
        Press(KeyCode.N);
        Play(0.6f);
        Assert.Equal(100, Stars(0).GetScoreValue());

        Play(1.5f);
        Assert.Equal("Placement(Parent(Tower(Base, Foundation)))", World);
        // A second N, on the tower, ends the run.
        Press(KeyCode.N);
        Play(2.1f);
        Assert.True(Scene.FinishRect.activeSelf);
    }

    [Fact]
    public void ResultQRCodeReadsBackAndLocksTheInputs()
    {
        StartRun();
        Press(KeyCode.N);
        Play(2.1f);
        Press(KeyCode.N);
        Play(3.2f);
        // The finish screen's two input fields take a name and a number. The code written from
        // them carries both, together with the 160 points of a full run and the time.
        InputField[] inputs = Scene.FinishRect.GetComponentsInChildren<InputField>();
        inputs[0].text = "Alice";
        inputs[1].text = "555";

        Click("QR");

        Image output = Scene.RuntimeBuilder.QRCodeOutput;
        Assert.Matches(@"^Alice, 555: 160, \d\d:\d\d$", QuickResponseCode.ReadQRCode(output.sprite.texture));
        // Once the code is written, no input is interactable.
        Assert.All(inputs, input => Assert.False(input.interactable));
    }

    [Fact]
    public void QRCodeWrittenReadsBackToTheSameText()
    {
        // A texture written from text reads back to the same text through both readers.
        Texture2D code = QuickResponseCode.WriteQRCode("house-roof");

        Assert.Equal("house-roof", QuickResponseCode.ReadQRCode(code));
        Assert.Equal("house-roof", QuickResponseCode.ReadUnreadableQRCode(code));
    }

    [Fact]
    public void UnlockingByCodeHidesTheLockAndNotifies()
    {
        StartRun();
        // There are seven codes, one per part: four for the house and three for the tower.
        Assert.Equal(7, Scene.Unlocker.GetAllQRCodes().Length);

        // SetBuildingState returns 1 when the code names a part. With its last argument true it
        // also shows the notice with the part's name and picture.
        Assert.Equal(1, Scene.Unlocker.SetBuildingState("house-walls", true, true));
        Assert.False(Locked(PartButton(0, 2)));
        Assert.True(Scene.Notice.activeSelf);
        Assert.Equal("Walls", Shown(Scene.Notice, "Label"));
        Assert.Same(Scene.Builder.Buildings[0].SharedTextures[2], Scene.Notice.GetComponentsInChildren<Image>()[0].sprite.texture);
        // GetBuildingState answers 1 for unlocked and 0 for locked; the scaffold, house part 1, is
        // still locked.
        Assert.Equal(1, Scene.Unlocker.GetBuildingState("house-walls"));
        Assert.Equal(0, Scene.Unlocker.GetBuildingState(0, 1));

        // U unlocks a part of its own choosing, so the test reads which part it was from the
        // notice's picture before checking that part's state.
        Scene.Notice.SetActive(false);
        Press(KeyCode.U);
        Assert.True(Scene.Notice.activeSelf);
        int part = Scene.Builder.Buildings[0].SharedTextures.IndexOf(Scene.Notice.GetComponentsInChildren<Image>()[0].sprite.texture);
        Assert.Equal(1, Scene.Unlocker.GetBuildingState(0, part));
        // QRCodeAlreadyScanned shows its own panel.
        Scene.Unlocker.QRCodeAlreadyScanned();
        Assert.True(Scene.ScannedQR.activeSelf);
    }

    [Fact]
    public void LanguageButtonsTranslateLabelsAndPartNames()
    {
        // Russian relabels the start button. Part names in the world tree follow the language too,
        // and switching back to English restores them.
        Click("Russian");
        Assert.Equal("Старт", Scene.FindButton("Start").GetComponentsInChildren<Text>()[0].text);

        StartRun();
        Assert.Equal("Placement(Parent(House(Фундамент)))", World);
        // GetNameOfGb maps a mark to its text in the current language.
        Assert.Equal("Стены", LanguageManager.GetNameOfGb("WALLS"));

        Scene.LanguageManager.SetupLanguage(Scene.English);
        Assert.Equal("Placement(Parent(House(Foundation)))", World);
        Assert.Equal("Build it!", Shown(Scene.Root, "Hint"));
    }

    [Fact]
    public void InventoryDocksToTheChosenEdge()
    {
        StartRun();
        Inventory inventory = Scene.BuildingsInventory;

        // When docked right, the scroll view anchors to the right edge as a strip 120 wide and the
        // inventory gives up 120 on its right. Only the vertical scrollbar shows, and the buttons
        // stack downwards 104 apart.
        inventory.SetInventoryAlignment(Inventory.Alignment.Right);

        Assert.Equal(new Vector2(1f, 0f), inventory.ScrollRectTransform.anchorMin);
        Assert.Equal(new Vector2(0f, 0.5f), inventory.ScrollRectTransform.pivot);
        Assert.Equal(new Vector2(120f, 0f), inventory.ScrollRectTransform.sizeDelta);
        Assert.Equal(new Vector2(-120f, 0f), inventory.InventoryTransform.offsetMax);
        Assert.Equal(1f, inventory.VerticalScrollbarCanvas.alpha);
        Assert.Equal(0f, inventory.HorizontalScrollbarCanvas.alpha);
        Assert.Equal(new Vector2(0f, -104f), ((RectTransform)BuildingButton(1).transform).anchoredPosition);
        Assert.Equal(704.1f, inventory.ContentTransform.rect.height, 3);

        // None hides the scroll view.
        inventory.SetInventoryAlignment(Inventory.Alignment.None);
        Assert.False(inventory.ScrollRect.gameObject.activeSelf);
    }

    [Fact]
    public void FadingRectFadesInHoldsFadesOutThenCallsBack()
    {
        int calls = 0;
        CanvasGroup group = Scene.FadingRect.GetComponent<CanvasGroup>();

        // At 0.25 seconds the alpha is about 0.5 and by 0.75 seconds it is nearly 1. At 1.55
        // seconds in total it is back to zero, and the callback has run once, only after the
        // fade-out ended.
        Scene.FadingRect.StartFading(1f, 0.5f, () => calls++);
        Play(0.25f);
        Assert.Equal(0.5f, group.alpha, 1);
        Play(0.5f);
        Assert.True(group.alpha > 0.95f);
        Assert.Equal(0, calls);
        Play(0.8f);
        Assert.Equal(0f, group.alpha, 3);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void ScoreManagerFillsCopiesAndResetsGroups()
    {
        ScoreManager manager = Scene.ScoreManager;
        ScoreSource preview = Scene.RuntimeBuilder.ScorePreviewStars, finish = Scene.RuntimeBuilder.FinishScore;

        // SetIdentityTo moves the preview into a named group. A Fill on that group with the last
        // argument true sets the value at once and writes the points to the group's Points label.
        preview.SetIdentityTo("FinishScore");
        manager.Fill("FinishScore", 30f, 5, 2f, true);
        Assert.Equal(30f, preview.GetFillPercent());
        Assert.Equal("5", Shown(Scene.FinishRect, "Points"));

        preview.SetIdentityTo("Preview");
        // With false the fill animates, so 1.1 seconds pass before the value is read. The finish
        // score, still in the other group, keeps 30.
        manager.Fill("Preview", 40f, 8, 3f, false);
        Play(1.1f);
        Assert.Equal(40f, preview.GetFillPercent());
        Assert.Equal(30f, finish.GetFillPercent());

        // Copy takes the Preview group's percent and points into FinishScore.
        manager.Copy("FinishScore", "Preview");
        Assert.Equal(40f, finish.GetFillPercent());
        Assert.Equal("8", Shown(Scene.FinishRect, "Points"));

        manager.Reset("Preview");
        Assert.Equal(0, preview.GetScoreValue());
        // Remove drops one source but leaves the group name indexed. RemoveAt drops the name, and
        // Clear drops every group.
        manager.Remove(preview);
        Assert.Equal(-1, manager.IndexOf(preview));
        Assert.NotEqual(-1, manager.IndexOf("Preview"));
        manager.RemoveAt("Preview");
        Assert.Equal(-1, manager.IndexOf("Preview"));
        manager.Clear();
        Assert.Equal(-1, manager.IndexOf("FinishScore"));
    }

    [Fact]
    public void CameraMovesAlongItsOwnAxesAndTurns()
    {
        Transform camera = Scene.Camera.transform;
        // Holding W for ten frames moves the camera 1 along z, 0.1 a frame. With left shift, one
        // more frame adds 0.3, three times that step.
        Input.SetKey(KeyCode.W, true);
        EngineLoop.Play(10 * Frame);
        Assert.Equal(1f, camera.position.z, 3);
        Input.SetKey(KeyCode.LeftShift, true);
        EngineLoop.Step(Frame);
        Assert.Equal(1.3f, camera.position.z, 3);
        Input.SetKey(KeyCode.W, false);

        // With the right mouse button held, two frames of these axis values turn the camera to
        // pitch 20 and yaw 90.
        Input.SetMouseButton(1, true);
        Input.SetAxis("Mouse X", 22.5f);
        Input.SetAxis("Mouse Y", -10f);
        EngineLoop.Play(2 * Frame);
        Assert.Equal(new Vector3(20f, 90f, 0f), camera.eulerAngles);

        Input.SetMouseButton(1, false);
        Input.SetKey(KeyCode.D, true);
        EngineLoop.Step(Frame);
        Assert.Equal(0f, camera.position.x, 3);
        Assert.Equal(1f, camera.position.z, 3);
    }

    [Fact]
    public void OrientationChangesDockingGridsAndRotation()
    {
        Transform english = Scene.FindButton("English").transform;
        GridLayoutGroup startGrid = Scene.StartGameRect.GetComponentsInChildren<GridLayoutGroup>()[0];

        // Portrait docks the inventory right, rotates the language button and the start grid's
        // rotating items by 90 degrees and drops the grid's left padding. V switches back to the
        // bottom, unrotated layout with padding 128.
        Input.deviceOrientation = DeviceOrientation.Portrait;
        EngineLoop.Step(Frame);
        Assert.Equal(Inventory.Alignment.Right, Scene.BuildingsInventory.InventoryAlignment);
        Assert.Equal(90f, english.eulerAngles.z);
        Assert.Equal(90f, startGrid.GetComponentsInChildren<RotateByValue>()[0].transform.eulerAngles.z);
        Assert.Equal(0, startGrid.padding.left);

        Press(KeyCode.V);
        Assert.Equal(Inventory.Alignment.Bottom, Scene.BuildingsInventory.InventoryAlignment);
        Assert.Equal(0f, english.eulerAngles.z);
        Assert.Equal(128, startGrid.padding.left);
    }

    [Fact]
    public void DestructionEffectSharesTheInitializersPlane()
    {
        // Within 0.6 seconds after N there are two effect objects, one with a particle system and
        // one without. The particles' collision plane is the shared DBFX.CollisionTarget, parented
        // under the one without particles.
        StartRun();
        Press(KeyCode.N);
        Play(0.6f);

        DestructionBuildFX[] effects = UnityEngine.Object.FindObjectsOfType<DestructionBuildFX>();
        Transform plane = effects.Single(e => e.GetComponent<ParticleSystem>()).GetComponent<ParticleSystem>().collision.GetPlane(0);
        Assert.Same(DBFX.CollisionTarget, plane);
        Assert.Same(effects.Single(e => !e.GetComponent<ParticleSystem>()).transform, plane.parent);

        // Within 1.8 more seconds every effect object is destroyed.
        Play(1.8f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<DestructionBuildFX>());
    }

    [Fact]
    public void WheelSpinsAndSetsItsMotionAmount()
    {
        Material material = Scene.Wheel.GetComponent<ExampleWheelController>().motionVectorRenderer.material;
        // With the up arrow held, angular velocity about x reaches -10 after half a second of 0.05
        // steps and stops at -100 after ten more seconds. _MotionAmount follows, to 0.1 and then a
        // cap of 0.25.
        Input.SetKey(KeyCode.UpArrow, true);

        EngineLoop.Play(0.5f, 0.05f);
        Assert.Equal(-10f, Scene.Wheel.GetComponent<Rigidbody>().angularVelocity.x, 3);
        Assert.Equal(0.1f, material.GetFloat("_MotionAmount"), 3);

        EngineLoop.Play(10f, 0.05f);
        Assert.Equal(-100f, Scene.Wheel.GetComponent<Rigidbody>().angularVelocity.x, 3);
        Assert.Equal(0.25f, material.GetFloat("_MotionAmount"));
    }

    [Fact]
    public void MaterialFactoryNamesMaterialsAndDisposesThem()
    {
        // The factory names materials with the prefix PostFX - and marks them DontSave. Dispose
        // destroys them at the end of the next frame, so the old reference then compares equal to
        // null and Get builds a new material.
        var factory = new MaterialFactory();
        Material material = factory.Get("Unlit/Color");
        Assert.Equal("PostFX - Color", material.name);
        Assert.Equal(HideFlags.DontSave, material.hideFlags);

        factory.Dispose();
        EngineLoop.Step(Frame);
        Assert.True(material == null);
        Assert.NotSame(material, factory.Get("Unlit/Color"));
    }
}
