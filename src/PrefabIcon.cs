/*
 * Holds the sprite that RuntimeBuilder puts on a building's inventory button.
 */
using UnityEngine;

public class PrefabIcon : MonoBehaviour
{
    public Sprite Icon;
}
