/*
 * Asset pairing each mark with the translation at its index in Strings.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class Language : ScriptableObject
{
    [HideInInspector]
    public List<string> Marks = new List<string>(),
        Strings = new List<string>();
}
