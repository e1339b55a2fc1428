/*
 * Creates and toggles a two-level button inventory in which each first-level button owns a list of
 * second-level buttons at the same index, and only one list is visible at a time. Showing a list
 * aligns the second-level panel like the first level, and hiding it sets that alignment to 0.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#endregion

public class InventoryManager : MonoBehaviour
{
    #region Variables
    [SerializeField]
    Inventory InventoryLevel1;

    [SerializeField]
    IReplace InventoryReplaceLevel1;

    [SerializeField]
    Inventory InventoryLevel2;

    [SerializeField]
    IReplace InventoryReplaceLevel2;

    [HideInInspector]
    public List<Button> ButtonsLevel1 = new List<Button>();

    [HideInInspector]
    public List<List<Button>> ButtonsLevel2 = new List<List<Button>>();

    /// <summary>
    /// Index of the list last shown, or -1 before any; hiding a list does not clear it.
    /// </summary>
    private int _lastShowedButtonsLevel2 = -1;
    #endregion
    #region Methods
    public void UpdateInventoryLayout()
    {
        // Realigns only while the second level is not at alignment 0, the value HideButtonsLevel2
        // sets.
        if (InventoryLevel2.CurrentInventoryAlignmentData != 0)
            InventoryLevel2.SetInventoryAlignment(InventoryLevel1.CurrentInventoryAlignmentData);
    }

    /// <summary>
    /// Swaps one new element in at childPosition and appends an empty list, so this must run before
    /// AddButtonLevel2 for the same index.
    /// </summary>
    public Button AddButtonLevel1(int childPosition)
    {
        Button result = InventoryReplaceLevel1.Replace(childPosition, 1)[0].GetComponent<Button>();
        ButtonsLevel1.Add(result);
        ButtonsLevel2.Add(new List<Button>());
        return result;
    }

    /// <summary>
    /// New second-level buttons start hidden until ShowButtonsLevel2 reveals their list.
    /// </summary>
    public Button AddButtonLevel2(int childPosition, int index)
    {
        Button result = InventoryReplaceLevel2.Replace(childPosition, 1)[0].GetComponent<Button>();
        result.gameObject.SetActive(false);
        ButtonsLevel2[index].Add(result);
        return result;
    }

    public void HideButtonsLevel2(int index)
    {
        for (int count = ButtonsLevel2[index].Count, j = 0; j != count; j++)
            ButtonsLevel2[index][j].gameObject.SetActive(false);
        InventoryLevel2.SetInventoryAlignment(0);
    }

    public void ShowButtonsLevel2(int index)
    {
        if (_lastShowedButtonsLevel2 != -1)
            HideButtonsLevel2(_lastShowedButtonsLevel2);
        _lastShowedButtonsLevel2 = index;
        for (int count = ButtonsLevel2[index].Count, j = 0; j != count; j++)
            ButtonsLevel2[index][j].gameObject.SetActive(true);
        InventoryLevel2.SetInventoryAlignment(InventoryLevel1.CurrentInventoryAlignmentData);
    }
    #endregion
}
