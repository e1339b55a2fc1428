// The example does Unity's part and no more: it loads the game scene, runs frames, hands the
// player's typed commands to the stand-in's input and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads one command per line from the console and turns it into a simulated input, a click or a
/// reflective call, then steps the engine loop and prints the results.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame step is 1/60 s, about 0.0167 s.
    /// </summary>
    const float Frame = 1f / 60f;

    static GameScene _scene;
    /// <summary>
    /// Holds the last value a "call" returned, which a later call can pass as an argument by
    /// writing "$".
    /// </summary>
    static object _last;

    public static void Main()
    {
        // With the invariant culture, numbers parse and print with a period, so "0.5" reads the
        // same on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        _scene = new GameScene();
        Console.WriteLine("Commands: click NAME | building I | part I J | key KEY | hold KEY[+KEY] SECONDS | mouse DX DY SECONDS");
        Console.WriteLine("          orient ORIENTATION | type FIELD TEXT | call COMPONENT METHOD ARGS... | wait SECONDS | show");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Echoing piped input interleaves each command with its output in a transcript.
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            // Words inside double quotes stay together without the quotes. For example, type Name
            // "two words" gives the words type, Name and two words.
            string[] words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try
            {
                Execute(words);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
            {
                Console.WriteLine("Can't run \"" + line + "\": " + e.Message);
            }
        }
    }

    static void Execute(string[] words)
    {
        switch (words[0])
        {
            case "click":
                Click(_scene.FindButton(words[1]), words[1]);
                break;
            case "building":
                Click(_scene.InventoryManager.ButtonsLevel1[int.Parse(words[1])], "building " + words[1]);
                break;
            case "part":
                Click(_scene.InventoryManager.ButtonsLevel2[int.Parse(words[1])][int.Parse(words[2])], "part " + words[1] + " " + words[2]);
                break;
            case "key":
                KeyCode key = Enum.Parse<KeyCode>(words[1], true);
                // The key is down for exactly one frame and is released afterwards.
                Input.SetKey(key, true);
                EngineLoop.Step(Frame);
                Input.SetKey(key, false);
                return;
            case "hold":
                // Keys joined by "+" are held together. For example, hold W+LeftShift 2 presses
                // both keys for about two seconds.
                KeyCode[] keys = words[1].Split('+').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray();
                foreach (KeyCode held in keys) Input.SetKey(held, true);
                Wait(float.Parse(words[2]));
                foreach (KeyCode held in keys) Input.SetKey(held, false);
                return;
            case "mouse":
                // Mouse button 1 is held together with the axis values for the whole wait, then
                // everything returns to zero.
                Input.SetMouseButton(1, true);
                Input.SetAxis("Mouse X", float.Parse(words[1]));
                Input.SetAxis("Mouse Y", float.Parse(words[2]));
                Wait(float.Parse(words[3]));
                Input.SetAxis("Mouse X", 0f);
                Input.SetAxis("Mouse Y", 0f);
                Input.SetMouseButton(1, false);
                return;
            case "orient":
                Input.deviceOrientation = Enum.Parse<DeviceOrientation>(words[1], true);
                break;
            case "type":
                // Only an active field can be typed into, because inactive ones are left out of
                // this search. The remaining words are joined with single spaces.
                InputField field = _scene.Root.GetComponentsInChildren<InputField>().FirstOrDefault(f => f.name == words[1]);
                if (field == null || !field.interactable) Console.WriteLine(words[1] + " is not editable");
                else field.text = string.Join(" ", words.Skip(2));
                break;
            case "call":
                Call(words);
                break;
            case "wait":
                Wait(float.Parse(words[1]));
                return;
            case "show":
                Show();
                return;
            default:
                Console.WriteLine("Unknown command " + words[0]);
                return;
        }
        EngineLoop.Step(Frame);
    }

    /// <summary>
    /// Frames in real time, so the game's clock and its timestamps agree.
    /// </summary>
    static void Wait(float seconds)
    {
        // Each step advances by the real time elapsed since the previous one, about 10 ms per
        // step. The loop tests the time before it sleeps, so it can run slightly past the given
        // seconds, and zero seconds runs no frame.
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0.0;
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            Thread.Sleep(10);
            double now = clock.Elapsed.TotalSeconds;
            EngineLoop.Step((float)(now - last));
            last = now;
        }
    }

    static void Click(Button button, string line)
    {
        if (!_scene.Click(button)) Console.WriteLine(line + " can't be clicked");
    }

    #region call
    /// <summary>
    /// A public method of the scene's component, named by its object or its type, of the scene's
    /// MaterialFactory or of a static class of the game; the arguments are parsed to its parameters.
    /// </summary>
    static void Call(string[] words)
    {
        // The search includes inactive objects and takes the first component whose object name or
        // type name matches and that has a method with the requested name.
        object target = _scene.Root.GetComponentsInChildren<Component>(true).FirstOrDefault(c => (c.name == words[1] || c.GetType().Name == words[1]) && c.GetType().GetMethods().Any(m => m.Name == words[2]));
        if (target == null && words[1] == "MaterialFactory") target = _scene.Materials;
        // Without a component, the name is looked up as a type in RuntimeBuilder's assembly, which
        // makes its static methods callable.
        Type type = target?.GetType() ?? typeof(RuntimeBuilder).Assembly.GetTypes().FirstOrDefault(t => t.Name == words[1]);
        // Overloads are tried in order. The first one whose parameter count matches and whose
        // every argument parses is invoked, and a failed parse jumps to next to try the following
        // overload.
        foreach (MethodInfo method in type?.GetMethods() ?? new MethodInfo[0])
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (method.Name != words[2] || parameters.Length != words.Length - 3) continue;
            object[] args = new object[parameters.Length];
            for (int i = 0; i < args.Length; i++)
                if (!TryParse(words[i + 3], parameters[i].ParameterType, out args[i])) goto next;
            try
            {
                _last = method.Invoke(method.IsStatic ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                // The exception from inside the called method is printed and not thrown again, so
                // the loop continues.
                Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                return;
            }
            if (method.ReturnType != typeof(void)) Console.WriteLine("= " + Describe(_last));
            return;
        next:;
        }
        Console.WriteLine("No method " + words[1] + "." + words[2] + " takes those arguments");
    }

    static bool TryParse(string word, Type type, out object value)
    {
        // For ref and out parameters, the word is parsed as the element type.
        if (type.IsByRef) type = type.GetElementType();
        value = null;
        // "$" is used only when the last result fits this parameter's type; otherwise the word is
        // parsed as usual.
        if (word == "$" && type.IsInstanceOfType(_last)) value = _last;
        else if (type == typeof(string)) value = word;
        else if (type.IsEnum) value = Enum.Parse(type, word, true);
        else if (type == typeof(Action)) value = (Action)(() => Console.WriteLine("callback " + word));
        else if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            // The two languages are matched by name first. If neither matches, the first object
            // with that name that yields a value wins; an object lacking the component returns
            // null, so the search moves on.
            value = new[] { _scene.English, _scene.Russian }.FirstOrDefault(l => l.name == word && type.IsInstanceOfType(l));
            foreach (Transform t in _scene.Root.GetComponentsInChildren<Transform>(true))
                if (value == null && t.name == word)
                    value = type == typeof(GameObject) ? t.gameObject : (object)t.GetComponent(type);
        }
        else
            try { value = Convert.ChangeType(word, type, CultureInfo.InvariantCulture); }
            catch (FormatException) { }
        // The word "null" passes a null argument for any non-string type; for a string parameter
        // it passes the text "null".
        return value != null || word == "null";
    }

    static string Describe(object value)
    {
        // Unity's object check makes destroyed objects print as null.
        if (value == null || value is UnityEngine.Object o && !o) return "null";
        if (value is string text) return "\"" + text + "\"";
        // An unnamed texture is described by its size and its decoded QR content.
        if (value is Texture2D texture)
            return texture.name.Length > 0 ? texture.name : "texture " + texture.width + "x" + texture.height + " reading " + Describe(QuickResponseCode.ReadQRCode(texture, texture.width, texture.height));
        // Strings are matched before IEnumerable because a string is itself enumerable and would
        // otherwise print as a list of characters.
        if (value is System.Collections.IEnumerable items) return "[" + string.Join(", ", items.Cast<object>().Select(Describe)) + "]";
        if (value is UnityEngine.Object named) return value.GetType().Name + " " + named.name;
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
    #endregion

    #region show
    /// <summary>
    /// The active UI with what each object shows, then the visible building parts, the camera, the
    /// wheel and the effects.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("Screen:");
        ShowUi(_scene.Canvas, 1);
        Console.WriteLine("World:");
        foreach (GameObject placement in new[] { _scene.Placement, _scene.PolygonPlacement })
            if (placement.activeInHierarchy) Console.WriteLine("  " + Tree(placement.transform));
        Transform camera = _scene.Camera.transform;
        Console.WriteLine("  Camera: position " + camera.position + ", angles " + camera.eulerAngles);
        ExampleWheelController wheel = _scene.Wheel.GetComponent<ExampleWheelController>();
        Console.WriteLine("  Wheel: spin " + _scene.Wheel.GetComponent<Rigidbody>().angularVelocity + ", _MotionAmount " + wheel.motionVectorRenderer.material.GetFloat("_MotionAmount"));
        foreach (DestructionBuildFX effect in UnityEngine.Object.FindObjectsOfType<DestructionBuildFX>())
            if (effect.GetComponent<ParticleSystem>())
                Console.WriteLine("  Effect " + effect.name + ": collision plane " + Describe(effect.GetComponent<ParticleSystem>().collision.GetPlane(0)));
    }

    static void ShowUi(Transform t, int depth)
    {
        // Checking activeSelf skips an inactive object together with all its children.
        if (!t.gameObject.activeSelf) return;
        var details = new List<string>();
        Text text = t.GetComponent<Text>();
        // The Text inside an InputField is skipped because the field's own entry reports its text.
        if (text && !t.parent.GetComponent<InputField>()) details.Add("\"" + text.text + "\"");
        InputField input = t.GetComponent<InputField>();
        if (input) details.Add("input \"" + input.text + "\"" + (input.interactable ? "" : " read-only"));
        Button button = t.GetComponent<Button>();
        if (button) details.Add(button.interactable ? "button" : "button (disabled)");
        LockTarget lockTarget = t.GetComponent<LockTarget>();
        if (lockTarget && lockTarget.GetLockTarget().gameObject.activeSelf) details.Add("locked");
        Image image = t.GetComponent<Image>();
        if (image && image.sprite) details.Add("sprite " + Describe(image.sprite.texture));
        ScoreSource stars = t.GetComponent<ScoreSource>();
        // Prints the three star fill amounts, for example 1.00/0.50/0.00.
        if (stars) details.Add("stars " + string.Join("/", stars.GetComponentsInChildren<Image>(true).Select(s => s.fillAmount.ToString("0.00"))));
        GridLayoutGroup grid = t.GetComponent<GridLayoutGroup>();
        if (grid) details.Add("padding left " + grid.padding.left);
        if (t.eulerAngles.z != 0f) details.Add("turned " + t.eulerAngles.z);
        Inventory inventory = t.GetComponent<Inventory>();
        if (inventory) details.Add("docked " + inventory.InventoryAlignment);
        CanvasGroup group = t.GetComponent<CanvasGroup>();
        if (group) details.Add("alpha " + group.alpha.ToString("0.00"));
        // Objects with nothing to report are not printed, but their children are still walked, one
        // level deeper in indentation.
        if (details.Count > 0) Console.WriteLine(new string(' ', depth * 2) + t.name + ": " + string.Join(", ", details));
        for (int i = 0; i < t.childCount; i++)
            ShowUi(t.GetChild(i), depth + 1);
    }

    public static string Tree(Transform t)
    {
        // Only active children are listed, in nested form, for example Parent(A(B, C)).
        var children = Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.activeSelf).Select(Tree).ToList();
        return children.Count == 0 ? t.name : t.name + "(" + string.Join(", ", children) + ")";
    }
    #endregion
}
