/*
 * The Initializer instance stores its CollisionTarget in DBFX.CollisionTarget, and every other
 * instance sets that as plane 0 of its particle collision, so the initializer must start first.
 */
using UnityEngine;

public class DestructionBuildFX : MonoBehaviour
{
    #region Variables
    [SerializeField]
    Transform CollisionTarget;

    [SerializeField]
    bool Initializer = false;
    #endregion

    #region Callbacks
    private void Start()
    {
        if (!Initializer)
        {
            ParticleSystem ps = GetComponent<ParticleSystem>();
            ps.collision.SetPlane(0, DBFX.CollisionTarget);
        }
        else
            DBFX.CollisionTarget = CollisionTarget;
    }
    #endregion
}
