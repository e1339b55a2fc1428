/*
 * Stores a commentary string on a GameObject, hidden in the Inspector.
 */
using UnityEngine;
using EasyAR;

[RequireComponent(typeof(Transform))]
public class Comment : MonoBehaviour
{
    #region Variables
    [HideInInspector]
    public string Commentary;
    #endregion
}
