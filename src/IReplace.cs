/*
 * Clones Original count times beside this object, activates the clones and has the Inventory
 * re-lay its content. Returns the clones, or null when Original is unset or count is not positive.
 */
using UnityEngine;

public class IReplace : MonoBehaviour
{
    [SerializeField]
    Inventory Inventory;
    [SerializeField]
    RectTransform Original;
    [SerializeField]
    bool SelfDestruction;

    public RectTransform[] Replace(int index, int count)
    {
        if (Original && count > 0)
        {   
            RectTransform
                parent = (RectTransform)transform.parent;
            index = index + transform.GetSiblingIndex();

            RectTransform[]
                clones = new RectTransform[count];

            for (int i = 0; i < count; i++)
            {
                clones[i] = Instantiate(Original, parent);
                // Clone i lands at index plus this object's sibling index plus i + 1, so with this
                // object at 2 and index 0 the clones fill 3, 4, and so on.
                clones[i].SetSiblingIndex(index + (i + 1));
                clones[i].name = "IReplace: " + i;
                clones[i].gameObject.SetActive(true);
            }

            Inventory.UpdateContentLayout();

            if (SelfDestruction) Destroy(gameObject);
            
            return clones;
        }

        return null;
    }
}
