/*
 * Tracks which child pieces of each building are unlocked, using the per-building lists held by
 * Builder, and looks them up by building and child index or by a scanned QR code string. Queries
 * and changes return the private State values as ints, with NoResult when the index or code
 * matches nothing. A change writes the flag, calls RuntimeBuilder.UpdateBuilding for that piece,
 * and can show a notice panel with the piece's localised name and texture. On start a coroutine
 * waits until RuntimeBuilder has been started for half a second, then creates hidden copies of
 * every child prefab and registers them with LanguageManager.
 */
using EasyAR;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildingsUnLocker : MonoBehaviour
{
    /// <summary>
    /// The numeric values are what the public methods return, so callers compare the ints against
    /// 0, 1 and 2.
    /// </summary>
    private enum State
    {
        Locked = 0,
        Unlocked = 1,
        NoResult = 2,
    }

    [SerializeField]
    private Builder Builder;

    [SerializeField]
    private RuntimeBuilder RuntimeBuilder;

    [SerializeField]
    private RectTransform Parent;
    [SerializeField]
    private Texture2D BaseIcon;
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Text Label;
    [SerializeField]
    private GameObject UIScannedQR;

    /// <summary>
    /// Sprite made for the latest index-based notice, kept so the next index-based notice can
    /// destroy it.
    /// </summary>
    private Sprite _iconSprite;

    /// <summary>
    /// Flattens every building's SharedQRCodes into one array, building by building and in code
    /// order within each; duplicate codes are kept.
    /// </summary>
    public string[] GetAllQRCodes()
    {
        List<string> codes = new List<string>();
        for (int i = 0; i < Builder.Buildings.Count; i++)
        {
            for (int j = 0; j < Builder.Buildings[i].SharedQRCodes.Count; j++)
            {
                codes.Add(Builder.Buildings[i].SharedQRCodes[j]);
            }
        }

        return codes.ToArray();
    }

    public int GetBuildingState(int building, int child)
    {
        if(building >= 0 && building < Builder.Buildings.Count && child >= 0 && child < Builder.Buildings[building].Childs.Count)
        {
            // The bounds check uses the Childs count but reads IsChildsUnlocked, so both lists are
            // indexed per child in the same order.
            return Builder.Buildings[building].IsChildsUnlocked[child] == true ? ((int)State.Unlocked) : ((int)State.Locked);
        }

        return ((int)State.NoResult);
    }

    public int GetBuildingState(string qrc)
    {
        for (int i = 0; i < Builder.Buildings.Count; i++)
        {
            for (int j = 0; j < Builder.Buildings[i].SharedQRCodes.Count; j++)
            {
                Debug.Log(Builder.Buildings[i].SharedQRCodes[j]);
                if (Builder.Buildings[i].SharedQRCodes[j] == qrc)
                {
                    Debug.Log(Builder.Buildings[i].IsChildsUnlocked.Count);
                    // The code's position j in SharedQRCodes is used as the child index into
                    // IsChildsUnlocked, so codes and flags share one order per building; the first
                    // matching code wins.
                    return Builder.Buildings[i].IsChildsUnlocked[j] == true ? ((int)State.Unlocked) : ((int)State.Locked);
                }
            }
        }

        return ((int)State.NoResult);
    }

    public int SetBuildingState(int building, int child, bool state, bool notify)
    {
        if (building >= 0 && building < Builder.Buildings.Count && child >= 0 && child < Builder.Buildings[building].Childs.Count)
        {
            Builder.Buildings[building].IsChildsUnlocked[child] = state;

            // Called after the flag is written, even when the new state equals the old one.
            RuntimeBuilder.UpdateBuilding(building, child);
            if (notify)
            {
                Label.text = LanguageManager.GetNameOfGb(Builder.Buildings[building].Childs[child].name);

                Texture2D tex = Builder.Buildings[building].SharedTextures[child];
                // Each notice creates a new sprite over the whole texture, centred pivot, and destroys
                // the previous notice's sprite.
                if (_iconSprite) Destroy(_iconSprite);
                Icon.sprite = _iconSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

                Parent.gameObject.SetActive(true);
            }

            // Reports the state just written, not the previous one.
            return state == true ? ((int)State.Unlocked) : ((int)State.Locked);
        }

        return ((int)State.NoResult);
    }

    /// <summary>
    /// Works like the index overload but finds the child by its QR code; the inner loop runs over
    /// the Childs count, so codes stored beyond the last child are never matched.
    /// </summary>
    public int SetBuildingState(string qrc, bool state, bool notify)
    {
        for (int i = 0; i < Builder.Buildings.Count; i++)
        {
            for (int j = 0; j < Builder.Buildings[i].Childs.Count; j++)
            {
                if (Builder.Buildings[i].SharedQRCodes[j] == qrc)
                {
                    Builder.Buildings[i].IsChildsUnlocked[j] = state;
                    Debug.Log(Builder.Buildings[i].IsChildsUnlocked[j]);
                    RuntimeBuilder.UpdateBuilding(i, j);
                    if (notify)
                    {
                        Label.text = LanguageManager.GetNameOfGb(Builder.Buildings[i].Childs[j].name);

                        Texture2D tex = Builder.Buildings[i].SharedTextures[j];
                        Icon.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

                        Parent.gameObject.SetActive(true);
                    }

                    return state == true ? ((int)State.Unlocked) : ((int)State.Locked);
                }
            }
        }

        return ((int)State.NoResult);
    }

    public void QRCodeAlreadyScanned()
    {
        UIScannedQR.SetActive(true);
    }

    private IEnumerator StartDelayed(float delay)
    {
        float elapsed = 0.0f;
        // Time only accumulates on frames where RuntimeBuilder.IsStarted is true; at 60 fps a 0.5
        // s delay needs about 30 started frames, however long startup itself took.
        while (elapsed < delay)
        {
            if (RuntimeBuilder.IsStarted)
            {
                elapsed += Time.deltaTime;
            }
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < Builder.Buildings.Count; i++)
        {
            for (int j = 0; j < Builder.Buildings[i].Childs.Count; j++)
            {
                // Each child prefab gets one copy, hidden from the hierarchy, parked 100 units
                // along world x, handed to LanguageManager under the prefab's name and then
                // deactivated.
                GameObject go = Instantiate(Builder.Buildings[i].Childs[j]);
                go.hideFlags = HideFlags.HideInHierarchy;
                go.transform.position = Vector3.right * 100.0f;

                LanguageManager.Add(Builder.Buildings[i].Childs[j].name, ref go);
                go.SetActive(false);
            }
        }
    }

    private void Start()
    {
        StartCoroutine(StartDelayed(0.5f));
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.U))
        {
            // Pressing U unlocks a randomly picked child and shows its notice.
            var building = Random.Range(0, Builder.Buildings.Count - 1);
            var child = Random.Range(0, Builder.Buildings[building].Childs.Count - 1);
            SetBuildingState(building, child, true, true);
        }
    }
}
