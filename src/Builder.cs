using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds every building: its prefab, its parts, how the parts depend on each other and how a
/// building takes over from the one it follows.
/// </summary>
[RequireComponent(typeof(Transform))]
public class Builder : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// The lists hold one entry a part, in the order of Childs. Mask fields are Unity masks over
    /// part indices.
    /// </summary>
    [System.Serializable]
    public class Building
    {
        public string Label;
        public GameObject Prefab;
        public int ScoreValue;
        public float ScoreTime;
        public int HidingPackIndex;
        public float HidingPackDelay;
        public bool IsUnlocked;

        public List<GameObject> Childs = new List<GameObject>();
        public List<bool> Actives = new List<bool>();
        public List<bool> IsChildsUnlocked = new List<bool>();
        public List<Texture2D> SharedTextures = new List<Texture2D>();
        public List<string> SharedQRCodes = new List<string>();
        public List<int> HidingSelfElements = new List<int>();
        public List<bool> DeactivateElements = new List<bool>();

        /// <summary>
        /// Per part: the parts that must stand before its button enables.
        /// </summary>
        public List<int> RequiredElements = new List<int>();

        /// <summary>
        /// The parts of the followed building that this one takes over.
        /// </summary>
        public int RedirectElements;

        /// <summary>
        /// The parts of the followed building that must stand before the game moves on to this one.
        /// </summary>
        public int RequiredPackElements;

        /// <summary>
        /// -1 holds every bit.
        /// </summary>
        public bool GetMaskOption(int mask, int index)
        {
            return (mask & (1 << index)) != 0;
        }

        public bool GetOption(int part, int other)
        {
            return GetMaskOption(RequiredElements[part], other);
        }

        public bool GetOption(int part)
        {
            return GetMaskOption(RequiredPackElements, part);
        }
    }

    public List<Building> Buildings = new List<Building>();
    #endregion

    #region Methods
    /// <summary>
    /// Copies the prefab under parent and returns this run's building: the data of the template
    /// with its own lists, the copy as Prefab and the copy's parts as Childs, each visible only
    /// where Actives says it stands.
    /// </summary>
    public Building Instantiate(int building, GameObject prefab, Transform parent)
    {
        Building source = Buildings[building];
        GameObject copy = Instantiate(prefab, parent);
        Building result = new Building
        {
            Label = source.Label,
            Prefab = copy,
            ScoreValue = source.ScoreValue,
            ScoreTime = source.ScoreTime,
            HidingPackIndex = source.HidingPackIndex,
            HidingPackDelay = source.HidingPackDelay,
            IsUnlocked = source.IsUnlocked,
            Childs = source.Childs.ConvertAll(child => Counterpart(child.transform, prefab.transform, copy.transform).gameObject),
            Actives = new List<bool>(source.Actives),
            IsChildsUnlocked = new List<bool>(source.IsChildsUnlocked),
            SharedTextures = new List<Texture2D>(source.SharedTextures),
            SharedQRCodes = new List<string>(source.SharedQRCodes),
            HidingSelfElements = new List<int>(source.HidingSelfElements),
            DeactivateElements = new List<bool>(source.DeactivateElements),
            RequiredElements = new List<int>(source.RequiredElements),
            RedirectElements = source.RedirectElements,
            RequiredPackElements = source.RequiredPackElements
        };

        for (int i = 0; i < result.Childs.Count; i++)
            result.Childs[i].SetActive(result.Actives[i]);

        return result;
    }

    /// <summary>
    /// The object of copy that stands where part stands in prefab.
    /// </summary>
    private static Transform Counterpart(Transform part, Transform prefab, Transform copy)
    {
        return part == prefab ? copy : Counterpart(part.parent, prefab, copy).GetChild(part.GetSiblingIndex());
    }
    #endregion
}
