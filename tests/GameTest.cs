using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tests share one world (the stand-in's loop and the game's statics), so they run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scene (which runs its first frame) and plays it as a player would.
/// </summary>
public abstract class GameTest
{
    protected const float Frame = 1f / 60f;

    protected readonly GameScene Scene = new GameScene();

    protected static void Play(float seconds)
    {
        EngineLoop.Play(seconds);
    }

    protected static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        EngineLoop.Step(Frame);
        Input.SetKey(key, false);
    }

    protected void Click(string name)
    {
        Assert.True(Scene.Click(Scene.FindButton(name)), name);
    }

    /// <summary>
    /// A start button, then the first building's delay and label fade.
    /// </summary>
    protected void StartRun(string button = "Start")
    {
        Click(button);
        Play(2.1f);
    }

    protected Button BuildingButton(int building)
    {
        return Scene.InventoryManager.ButtonsLevel1[building];
    }

    protected Button PartButton(int building, int part)
    {
        return Scene.InventoryManager.ButtonsLevel2[building][part];
    }

    protected bool Locked(Button button)
    {
        return button.GetComponent<LockTarget>().GetLockTarget().gameObject.activeSelf;
    }

    /// <summary>
    /// Unlocks the part by its code, opens its building's parts when they are closed and clicks it.
    /// </summary>
    protected bool Place(int building, int part)
    {
        Scene.Unlocker.SetBuildingState(Scene.Builder.Buildings[building].SharedQRCodes[part], true, false);
        if (!PartButton(building, part).gameObject.activeInHierarchy)
            Scene.Click(BuildingButton(building));
        bool clicked = Scene.Click(PartButton(building, part));
        EngineLoop.Step(Frame);
        return clicked;
    }

    protected ScoreSource Stars(int building)
    {
        return BuildingButton(building).GetComponent<ScoreTarget>().ScoreSource;
    }

    protected static string Shown(GameObject root, string name)
    {
        return root.GetComponentsInChildren<Text>(true).First(t => t.name == name).text;
    }

    protected string World
    {
        get { return Program.Tree(Scene.Placement.transform); }
    }
}
