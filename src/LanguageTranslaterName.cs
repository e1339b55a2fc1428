/*
 * On Start, registers this object's name as the mark and translates it.
 */
using UnityEngine;

public class LanguageTranslaterName : MonoBehaviour
{
    GameObject gb;
    void Start()
    {
        gb = gameObject;
        LanguageManager.Add(gameObject.name, ref gb);
    }
}
