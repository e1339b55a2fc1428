/*
 * Keeps a static registry of localized targets: plain strings, UI Text components and GameObject
 * names. Each kind is stored as a target list paired with a list of marks. Add looks the mark up
 * in the current Language and writes the translation at the same index, or a placeholder naming
 * the language and mark. SetupLanguage switches language and rewrites every registered target. The
 * static members use _instance, which Awake sets, so a manager must have awoken before any Add.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageManager : MonoBehaviour
{
    public Language Language;

    /// <summary>
    /// Lists are paired by index (_marks with _strings, _marksForText with _texts), and every Add
    /// and Remove keeps each pair aligned.
    /// </summary>
    public static List<string> _marks = new List<string>(),
        _strings = new List<string>(),
        _marksForText = new List<string>();
    public static List<Text> _texts = new List<Text>();

    public static List<string> _marksForGBName = new List<string>();
    public static List<GameObject> _gbNames = new List<GameObject>();

    public static LanguageManager _instance;

    public void SetupLanguage(Language language)
    {
        Language = language;

        for (int i = 0; i < _marks.Count; i++)
        {
            int
                languageDataID = language.Marks.IndexOf(_marks[i]);

            if(languageDataID != -1)
            {
                // Language.Marks and Language.Strings are parallel, so the mark's index picks its
                // translation.
                _strings[i] = language.Strings[languageDataID];
            }
            else
            {
                _strings[i] = "#lang=" + language.name + ">" + _marks[i] + " does not exists.";
            }
        }

        for (int i = 0; i < _marksForText.Count; i++)
        {
            int
                languageDataID = language.Marks.IndexOf(_marksForText[i]);
                
            if (languageDataID != -1)
            {
                _texts[i].text = language.Strings[languageDataID];
            }
            else
            {
                _texts[i].text = "#lang=" + language.name + ">" + _marksForText[i] + " does not exists.";
            }
        }

        for (int i = 0; i < _marksForGBName.Count; i++)
        {
            int
                languageDataID = language.Marks.IndexOf(_marksForGBName[i]);
                
            // Also requires that index to exist in Strings; otherwise the placeholder is written.
            if (languageDataID != -1 && languageDataID < language.Strings.Count)
            {
                _gbNames[i].name = language.Strings[languageDataID];
            }
            else
            {
                _gbNames[i].name = "#lang=" + language.name + ">" + _marksForGBName[i] + " does not exists.";
            }
        }
    }

    /// <summary>
    /// Returns the current translated name of the first object registered under this mark.
    /// </summary>
    public static string GetNameOfGb(string mark)
    {
        int
                gbId = _marksForGBName.IndexOf(mark);

        if (gbId != -1)
        {
            return _gbNames[gbId].name;
        }
        else
        {
            return "#lang=" + _instance.Language.name + ">" + mark + " does not exists.";
        }
    }

    /// <summary>
    /// Only the caller's variable is set during the call; the registry keeps its own copy of the
    /// string, so a later SetupLanguage updates _strings but not the caller's variable.
    /// </summary>
    public static void Add(string mark, ref string text)
    {
        _marks.Add(mark);

        int
            languageDataID = _instance.Language.Marks.IndexOf(mark);

        if (languageDataID !=-1)
        {
            text = _instance.Language.Strings[languageDataID];
        }
        else
        {
            text = "#lang=" + _instance.Language.name + ">" + mark + " does not exists.";
        }
        _strings.Add(text);
    }

    public static void Add(string mark, ref Text text)
    {
        _marksForText.Add(mark);
        _texts.Add(text);

        int
            languageDataID = _instance.Language.Marks.IndexOf(mark);

        if (languageDataID != -1)
        {
            text.text = _instance.Language.Strings[languageDataID];
        }
        else
        {
            text.text = "#lang=" + _instance.Language.name + ">" + mark + " does not exists.";
        }
    }

    public static void Add(string mark, ref GameObject gb)
    {
        _marksForGBName.Add(mark);
        _gbNames.Add(gb);

        int
            languageDataID = _instance.Language.Marks.IndexOf(mark);

        if (languageDataID != -1)
        {
            gb.name = _instance.Language.Strings[languageDataID];
        }
        else
        {
            gb.name = "#lang=" + _instance.Language.name + ">" + mark + " does not exists.";
        }
    }

    /// <summary>
    /// Matches by string value, so among equal entries only the first is removed.
    /// </summary>
    public static void Remove(ref string text)
    {
        int
            textId = _strings.IndexOf(text);

        if (textId != -1)
        {
            _marks.RemoveAt(textId);
            _strings.RemoveAt(textId);
        }
    }

    public static void Remove(ref Text text)
    {
        int
            textId = _texts.IndexOf(text);

        if (textId != -1)
        {
            _marksForText.RemoveAt(textId);
            _texts.RemoveAt(textId);
        }
    }

    public static void Remove(ref GameObject gb)
    {
        int
            gbId = _gbNames.IndexOf(gb);

        if (gbId != -1)
        {
            _marksForGBName.RemoveAt(gbId);
            _gbNames.RemoveAt(gbId);
        }
    }

    /// <summary>
    /// The most recently awakened manager becomes the one all static calls use.
    /// </summary>
    void Awake()
    {
        _instance = this;
    }
}
