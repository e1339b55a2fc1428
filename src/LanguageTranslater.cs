/*
 * On Start, registers its Text's initial content as the mark and translates it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LanguageTranslater : MonoBehaviour
{
    void Start()
    {
        Text text = GetComponent<Text>();
        
        LanguageManager.Add(text.text, ref text);
    }
}
