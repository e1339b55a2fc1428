/*
 * Hands out the RectTransform that RuntimeBuilder toggles as a lock overlay.
 */
using UnityEngine;

public class LockTarget : MonoBehaviour
{
    #region Variables
    [SerializeField]
    RectTransform Target;
    #endregion
    #region Methods
    public RectTransform GetLockTarget()
    {
        return Target;
    }
    #endregion
}
