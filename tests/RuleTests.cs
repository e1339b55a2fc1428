/*
 * Pins down the rules the main flows depend on: which part buttons may be clicked, when the next
 * building takes over, how late or overflowing scores are capped, and what out-of-range unlock
 * requests return. It also covers how the language, inventory, fading, code and material helpers
 * treat odd input. Several tests change a building's settings before StartRun, so that the run
 * picks them up.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules, branches and error paths the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void PartButtonEnablesWhenItsNeedsStandAndItIsNotPlaced()
    {
        // The foundation is placed from the start, so its button is off. The scaffold's button is
        // on, but its click fails while the part is locked. The roof waits for the walls.
        StartRun();
        Scene.Click(BuildingButton(0));

        Assert.False(PartButton(0, 0).interactable);
        Assert.True(PartButton(0, 1).interactable);
        Assert.False(PartButton(0, 3).interactable);
        Assert.False(Scene.Click(PartButton(0, 1)));

        // Placing the walls turns off their own button and enables the roof.
        Assert.True(Place(0, 2));
        Assert.False(PartButton(0, 2).interactable);
        Assert.True(PartButton(0, 3).interactable);
    }

    [Fact]
    public void HandOverWaitsForTheRequiredPartsOfTheNextBuilding()
    {
        StartRun();
        // Without the roof the house is not complete: even after 2.5 seconds it stays and the
        // tower button stays off. The roof then hands over at once.
        Place(0, 1);
        Place(0, 2);
        Play(2.5f);
        Assert.Equal("Placement(Parent(House(Foundation, Scaffold, Walls)))", World);
        Assert.False(BuildingButton(1).interactable);

        Place(0, 3);
        Assert.Equal("Placement(Parent(House(Walls, Roof), Foundation))", World);
    }

    [Fact]
    public void BuildingWithHidingPackIndexZeroFollowsNothing()
    {
        // With the tower's HidingPackIndex at 0, nothing follows the house. Finishing the house
        // leads to the finish screen, where the score counts only the house, 100 percent.
        Scene.Builder.Buildings[1].HidingPackIndex = 0;
        StartRun();
        Place(0, 1);
        Place(0, 2);
        Place(0, 3);
        Play(3.2f);

        Assert.True(Scene.FinishRect.activeSelf);
        Assert.Equal(100f, Scene.RuntimeBuilder.FinishScore.GetFillPercent());
    }

    [Fact]
    public void LateScoreFallsLinearlyDownToTenPercentOfScoreValue()
    {
        // Score times of 1 and 0.1 seconds; the real-time sleeps push each building past its time,
        // so the score follows wall-clock time, not the frame loop.
        Scene.Builder.Buildings[0].ScoreTime = 1f;
        Scene.Builder.Buildings[1].ScoreTime = 0.1f;
        StartRun();
        Thread.Sleep(1300);
        Press(KeyCode.N);
        Play(0.6f);
        // Being 1.3 seconds past a 1 second time gives a reduced score, strictly between the floor
        // and the full 100.
        Assert.InRange(Stars(0).GetScoreValue(), 11, 99);

        Play(1.5f);
        Thread.Sleep(500);
        Press(KeyCode.N);
        Play(0.6f);
        // Half a second past 0.1 seconds is far beyond, so the tower gets its floor: 10 percent of
        // 60 is 6. Its fill percent shows 0.
        Assert.Equal(6, Stars(1).GetScoreValue());
        Assert.Equal(0f, Stars(1).GetFillPercent());
    }

    [Fact]
    public void UnlockerGivesNoResultForUnknownCodesIndicesAndCodesPastTheParts()
    {
        StartRun();
        // Adds a code beyond the house's four parts, to test an index past the parts.
        Scene.Builder.Buildings[0].SharedQRCodes.Add("house-extra");

        // 2 means no result. An unknown code, a code past the parts, building 2 of two, part 4 of
        // four, building -1 and tower part 3 all give it, and none of them shows the notice.
        Assert.Equal(2, Scene.Unlocker.GetBuildingState("nothing"));
        Assert.Equal(2, Scene.Unlocker.SetBuildingState("nothing", true, true));
        Assert.Equal(2, Scene.Unlocker.SetBuildingState("house-extra", true, false));
        Assert.Equal(2, Scene.Unlocker.GetBuildingState(2, 0));
        Assert.Equal(2, Scene.Unlocker.GetBuildingState(0, 4));
        Assert.Equal(2, Scene.Unlocker.SetBuildingState(-1, 0, true, true));
        Assert.Equal(2, Scene.Unlocker.SetBuildingState(1, 3, true, true));
        Assert.False(Scene.Notice.activeSelf);
    }

    [Fact]
    public void LanguageShowsMissingMarksAndRemovesStringsByContent()
    {
        string missing = "text";
        // A mark missing from the table writes a message naming it, into a string or into a Text's
        // text.
        LanguageManager.Add("NO_SUCH_MARK", ref missing);
        Assert.Equal("#lang=English>NO_SUCH_MARK does not exists.", missing);
        Text label = Scene.FadingRect.GetComponentsInChildren<Text>()[0];
        LanguageManager.Add("NO_SUCH_LABEL", ref label);
        Assert.Equal("#lang=English>NO_SUCH_LABEL does not exists.", label.text);

        string restart = "";
        LanguageManager.Add("RESTART", ref restart);
        Assert.Equal("Restart", restart);
        // Remove finds the entry by its content: the string holding Restart drops the RESTART
        // mark, and the label drops its Text.
        LanguageManager.Remove(ref restart);
        Assert.DoesNotContain("RESTART", LanguageManager._marks);
        LanguageManager.Remove(ref label);
        Assert.DoesNotContain(label, LanguageManager._texts);
    }

    [Fact]
    public void InventoryWrapsRowsAndColumnsAndSizesTheContent()
    {
        Inventory inventory = Scene.BuildingsInventory;
        // Thirty items placed 104 apart wrap after 15 per line: item 14 sits at 14 * 104 = 1456
        // and item 15 starts the next row, and the content reaches 1552. Docking left swaps the
        // axes, so the same numbers run downwards and across.
        RectTransform[] items = Scene.Root.GetComponentsInChildren<IReplace>()[0].Replace(0, 30);

        Assert.Equal(new Vector2(1456f, 0f), items[14].anchoredPosition);
        Assert.Equal(new Vector2(0f, -104f), items[15].anchoredPosition);
        Assert.Equal(1552f, inventory.ContentTransform.offsetMax.x);

        inventory.SetInventoryAlignment(Inventory.Alignment.Left);
        Assert.Equal(new Vector2(0f, -1456f), items[14].anchoredPosition);
        Assert.Equal(new Vector2(104f, 0f), items[15].anchoredPosition);
        Assert.Equal(1552f, inventory.ContentTransform.rect.height);
        Assert.Equal(new Vector2(1f, 0.5f), inventory.ScrollRectTransform.pivot);
    }

    [Fact]
    public void ScoreSourceFillClampsAndNeverLowersAStarButFillNowDoesNotClamp()
    {
        Scene.RuntimeBuilder.ScorePreview.gameObject.SetActive(true);
        ScoreSource preview = Scene.RuntimeBuilder.ScorePreviewStars;
        Image[] stars = preview.GetComponentsInChildren<Image>();

        // 80 then 50 add up to 130 percent, held at 100. After a reset, 80 then -300 gives -220,
        // held at 0, yet the stars stay at 2.4 stars. FillNow's 150 is kept as is and fills every
        // star.
        preview.Fill(80f, 8, 1f);
        preview.Fill(50f, 5, 1f);
        Assert.Equal(100f, preview.GetFillPercent());
        preview.Reset();
        preview.Fill(80f, 8, 1f);
        Play(1.1f);
        preview.Fill(-300f, 0, 0f);
        Play(1.1f);
        Assert.Equal(0f, preview.GetFillPercent());
        Assert.Equal(new[] { 1f, 1f, 0.4f }, stars.Select(s => (float)Math.Round(s.fillAmount, 3)));

        preview.Reset();
        preview.FillNow(150f, 15, 2f);
        Assert.Equal(150f, preview.GetFillPercent());
        Assert.All(stars, s => Assert.Equal(1f, s.fillAmount));
    }

    [Fact]
    public void NewFadeCancelsTheOldCallback()
    {
        string called = "";
        // A second StartFading before the first ends replaces it, so only the second callback
        // runs.
        Scene.FadingRect.StartFading(1f, 0f, () => called += "first");
        Play(0.5f);
        Scene.FadingRect.StartFading(1f, 0f, () => called += "second");
        Play(1.1f);
        Assert.Equal("second", called);
    }

    [Fact]
    public void QRCodeOfEmptyTextIsNullAndUnreadableTexturesReadNullOrEmpty()
    {
        // Empty text writes no texture, and a blank texture reads as null.
        Assert.Null(QuickResponseCode.WriteQRCode(""));
        Assert.Null(QuickResponseCode.ReadQRCode(new Texture2D(256, 256)));

        Texture2D code = QuickResponseCode.WriteQRCode("house-roof");
        // Apply with true as its second argument makes the texture no longer readable: ReadQRCode
        // then gives null, and ReadUnreadableQRCode an empty string.
        code.Apply(false, true);
        Assert.Null(QuickResponseCode.ReadQRCode(code));
        Assert.Equal("", QuickResponseCode.ReadUnreadableQRCode(code));
    }

    [Fact]
    public void MaterialFactoryCachesByShaderAndRejectsUnknownShaders()
    {
        var factory = new MaterialFactory();

        // Get caches one material per shader name. An unknown shader throws an ArgumentException
        // that names it.
        Assert.Same(factory.Get("Standard"), factory.Get("Standard"));
        Assert.Equal("PostFX - Standard", factory.Get("Standard").name);
        var error = Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Uber"));
        Assert.Equal("Shader not found (Hidden/Post FX/Uber)", error.Message);
    }
}
