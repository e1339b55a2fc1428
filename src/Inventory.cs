/*
 * Lays out an inventory panel docked to one edge, with a scroll view, its content items and two
 * scrollbars. Settings for each alignment sit in InventoryAlignmentData at the enum value's index,
 * which CurrentInventoryAlignmentData holds for every layout method. SetInventoryAlignment stores
 * both, positions the panel, scroll view and viewport (which re-lays the content and raises
 * OnInventoryUpdate), then places the scrollbars. UpdateContentLayout can also run alone after
 * children change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Transform))]
public class Inventory : MonoBehaviour
{
    public delegate void OnInventoryLayoutUpdate();

    /// <summary>
    /// None hides the scroll view and skips content layout; Top and Bottom lay items in rows, Right
    /// and Left in columns. The values 0 to 4 index InventoryAlignmentData.
    /// </summary>
    public enum Alignment
    {
        None,
        Top,
        Bottom,
        Right,
        Left
    }

    /// <summary>
    /// None hides the matching scrollbar through its CanvasGroup rather than deactivating it.
    /// </summary>
    public enum VerticalScrollbarAlignment
    {
        None,
        Right,
        Left
    }

    public enum HorizontalScrollbarAlignment
    {
        None,
        Top,
        Bottom
    }

    [HideInInspector]
    public Alignment InventoryAlignment;
    /// <summary>
    /// Index into InventoryAlignmentData used by every layout method. Only SetInventoryAlignment
    /// keeps it in step with InventoryAlignment; assigning the field directly leaves the old index
    /// in use.
    /// </summary>
    [HideInInspector]
    public int CurrentInventoryAlignmentData;

    /// <summary>
    /// Anchor and pivot presets, named by the point of the rect they mark.
    /// </summary>
    private static Vector2
        middleLeft = new Vector2(0.0f, 0.5f),
        upperCenter = new Vector2(0.5f, 1.0f),
        lowerCenter = new Vector2(0.5f, 0.0f),
        middleRight = new Vector2(1.0f, 0.5f),
        halfOne = new Vector2(0.5f, 0.5f);



    [HideInInspector]
    public RectTransform InventoryTransform;
    [HideInInspector]
    public RectTransform ScrollRectTransform;
    [HideInInspector]
    public ScrollRect ScrollRect;
    [HideInInspector]
    public RectTransform ViewportTransform;
    [HideInInspector]
    public RectTransform ContentTransform;

    [HideInInspector]
    public RectTransform VerticalScrollbarTransform;
    [HideInInspector]
    public RectTransform VerticalScrollbarHandleTransform;
    [HideInInspector]
    public CanvasGroup VerticalScrollbarCanvas;
    [HideInInspector]
    public Scrollbar VerticalScrollbar;
    [HideInInspector]
    public RectTransform HorizontalScrollbarTransform;
    [HideInInspector]
    public RectTransform HorizontalScrollbarHandleTransform;
    [HideInInspector]
    public CanvasGroup HorizontalScrollbarCanvas;
    [HideInInspector]
    public Scrollbar HorizontalScrollbar;

    /// <summary>
    /// Raised at the end of UpdateInventoryLayout when the alignment is not None; calling
    /// UpdateContentLayout alone, as IReplace does, does not raise it.
    /// </summary>
    public OnInventoryLayoutUpdate OnInventoryUpdate;

    /// <summary>
    /// One entry per Alignment name, five in all, so None also owns a slot.
    /// </summary>
    [HideInInspector]
    public InventoryData[] InventoryAlignmentData = new InventoryData[System.Enum.GetNames(typeof(Alignment)).Length];

    /// <summary>
    /// Layout settings for one alignment. Rect fields are read as insets: position becomes
    /// offsetMin and the negated size becomes offsetMax, so (10, 20, 30, 40) pulls the edges in by
    /// 10 left, 20 bottom, 30 right and 40 top.
    /// </summary>
    [System.Serializable]
    public struct InventoryData
    {
        public float Size, Offset;
        public Rect Bounds, ViewportPadding;

        /// <summary>
        /// Divides the active item count, so it must be nonzero; UpdateContentLayout shows how it
        /// limits wrapping.
        /// </summary>
        public int ItemConstraints;
        public Vector2 ItemSpacing;

        public VerticalScrollbarAlignment VScrollbarAlignment;
        public float VScrollSize, VScrollOffset;
        public Rect VScrollHandlePadding;

        public HorizontalScrollbarAlignment HScrollbarAlignment;
        public float HScrollSize, HScrollOffset;
        public Rect HScrollHandlePadding;
    }

    public int GetInventoryData()
    {
        return GetInventoryData(InventoryAlignment);
    }

    /// <summary>
    /// Convert.ToInt32 yields the enum's underlying value, so Alignment.Right gives 3.
    /// </summary>
    public int GetInventoryData(Alignment alignment)
    {
        return System.Convert.ToInt32(alignment);
    }

    /// <summary>
    /// Casts without a range check; values outside 0 to 4 make later lookups index past
    /// InventoryAlignmentData.
    /// </summary>
    public void SetInventoryAlignment(int alignment)
    {
        SetInventoryAlignment((Alignment)alignment);
    }

    /// <summary>
    /// The index must be stored before the Update calls, since each reads the data through it.
    /// UpdateInventoryLayout also re-lays the content, so the scrollbars are placed last.
    /// </summary>
    public void SetInventoryAlignment(Alignment alignment)
    {
        InventoryAlignment = alignment;

        CurrentInventoryAlignmentData = GetInventoryData(InventoryAlignment);

        UpdateInventoryLayout();
        UpdateVerticalScrollbarLayout();
        UpdateHorizontalScrollbarLayout();
    }


    static void SetRectAnchor(ref RectTransform rectTransform, Vector2 anchorMin, Vector2 anchorMax, Vector2 pivot)
    {
        rectTransform.anchorMin = anchorMin;
        rectTransform.anchorMax = anchorMax;
        rectTransform.pivot = pivot;
    }

    /// <summary>
    /// For a rect stretched along one axis, the zero size component that callers pass keeps it
    /// matching its parent on that axis.
    /// </summary>
    static void SetRectBounds(ref RectTransform rectTransform, Vector2 position, Vector2 size)
    {
        rectTransform.anchoredPosition = position;
        rectTransform.sizeDelta = size;
    }

    /// <summary>
    /// Despite the parameter names, the arguments are the lower-left and upper-right corner offsets
    /// from the anchors; callers pass a negated size as the second argument to inset the right and
    /// top edges.
    /// </summary>
    static void SetStretchedRectBounds(ref RectTransform rectTransform, Vector2 position, Vector2 size)
    {
        rectTransform.offsetMin = position;
        rectTransform.offsetMax = size;
    }



    public void UpdateContentLayout()
    {
        if (InventoryAlignment != Alignment.None)
        {
            // Gathers active children in sibling order; inactive ones take no slot in the layout.
            List<RectTransform> items = new List<RectTransform>();

            for (int i = 0; i != ContentTransform.childCount; i++)
            {
                RectTransform child = ContentTransform.GetChild(i) as RectTransform;

                if (child.parent == ContentTransform)
                {
                    if (child.gameObject.activeSelf)
                    {
                        items.Add(child);
                    }
                }
            }

            Vector2
                itemSpacing = InventoryAlignmentData[CurrentInventoryAlignmentData].ItemSpacing;

            // Integer division gives the least number of items placed in a line before a wrap is
            // tested. With 10 items and ItemConstraints 2 it is 5, so a line wraps no sooner than
            // its sixth item. With ItemConstraints 1 it equals the item count, so nothing wraps
            // and all items form one line.
            int
                itemConstraints = InventoryAlignmentData[CurrentInventoryAlignmentData].ItemConstraints,
                itemXCount = 0,
                itemYCount = items.Count / itemConstraints;

            float
                xPos = 0.0f,
                yPos = 0.0f;

            if (InventoryAlignment == Alignment.Top || InventoryAlignment == Alignment.Bottom)
            {
                float
                    maxXPos = 0.0f;

                for (int i = 0; i < items.Count; i++)
                {
                    RectTransform
                        item = items[i];

                    // Anchor and pivot at the content's top-left, so anchoredPosition is measured
                    // from that corner: x grows rightward and rows go down as yPos turns negative.
                    SetRectAnchor(ref item, Vector2.up, Vector2.up, Vector2.up);
                    SetRectBounds(ref item, new Vector2(xPos, yPos), item.sizeDelta);

                    // Zero-width items keep their slot position but do not move the next item
                    // along.
                    if (item.sizeDelta.x != 0.0f)
                    {
                        xPos += item.sizeDelta.x + itemSpacing.x;
                    }
                    
                    // The wrap test runs after placing the item, so the item whose right side plus
                    // spacing passes the viewport width stays on the current row. Its height sets
                    // the step down, and the count resets without the increment below.
                    if (itemXCount >= itemYCount)
                    {
                        if (xPos > ViewportTransform.rect.width)
                        {
                            maxXPos = Mathf.Max(maxXPos, xPos);
                            xPos = 0.0f;

                            yPos -= item.sizeDelta.y + itemSpacing.y;

                            itemXCount = 0;
                            continue;
                        }
                    }

                    itemXCount++;
                }

                // A single line, whether unwrappable or never wrapped, takes its running width,
                // which still includes the trailing spacing; otherwise the widest wrapped row is
                // used with one spacing removed.
                if (itemConstraints == 1 || yPos == 0.0f)
                {
                    maxXPos = xPos;
                }
                else
                {
                    maxXPos -= itemSpacing.x;
                }

                // Content is never narrower than the viewport plus 0.1: a 300-wide viewport with
                // 250-wide rows gives 300.1.
                maxXPos = Mathf.Max(ViewportTransform.rect.width+0.1f, maxXPos);

                // Content stretches the full height along the left edge and extends rightward by
                // maxXPos from its anchors.
                SetRectAnchor(ref ContentTransform, Vector2.zero, Vector2.up, middleLeft);
                SetStretchedRectBounds(ref ContentTransform, Vector2.zero, new Vector2(maxXPos, 0.0f));
            }
            else
            {
                float
                    maxYPos = 0.0f;

                // Same flow turned a quarter: items go down a column, the wrap test uses the
                // viewport height, and a wrap starts a new column to the right, shifted by the
                // wrapping item's width plus spacing.
                for (int i = 0; i < items.Count; i++)
                {
                    RectTransform
                       item = items[i];

                    SetRectAnchor(ref item, Vector2.up, Vector2.up, Vector2.up);
                    // yPos grows positive here and is negated so items run downward from the
                    // top-left corner.
                    SetRectBounds(ref item, new Vector2(xPos, -yPos), item.sizeDelta);

                    if (item.sizeDelta.y != 0.0f)
                    {
                        yPos += item.sizeDelta.y + itemSpacing.y;
                    }

                    if (itemXCount >= itemYCount)
                    {
                        if (yPos > ViewportTransform.rect.height)
                        {
                            maxYPos = Mathf.Max(maxYPos, yPos);
                            yPos = 0.0f;

                            xPos += item.sizeDelta.x + itemSpacing.x;

                            itemXCount = 0;
                            continue;
                        }
                    }

                    itemXCount++;
                }

                if (itemConstraints == 1 || xPos == 0.0f)
                {
                    maxYPos = yPos;
                }
                else
                {
                    maxYPos -= itemSpacing.y;
                }

                maxYPos = Mathf.Max(ViewportTransform.rect.height + 0.1f, maxYPos);
                // Content stretches the full width along the top edge; these offsets put its
                // bottom on that edge and its top maxYPos above it.
                SetRectAnchor(ref ContentTransform, Vector2.up, Vector2.one, upperCenter);
                SetStretchedRectBounds(ref ContentTransform, Vector2.zero, new Vector2(0.0f, maxYPos));
                // Zeroing the vertical anchored position moves the upper-centre pivot, and with it
                // the top edge, onto the viewport's top, so the content hangs down with height
                // maxYPos.
                ContentTransform.anchoredPosition = new Vector2(ContentTransform.anchoredPosition.x, 0.0f);
            }
        }
    }
     

    public void UpdateInventoryLayout()
    {
        // With None the scroll view is deactivated and nothing else runs: no content layout and no
        // OnInventoryUpdate.
        if (InventoryAlignment == Alignment.None)
        {
            ScrollRect.gameObject.SetActive(false);
        }
        else
        {
            ScrollRect.gameObject.SetActive(true);

            switch (InventoryAlignment)
            {
                // Each case insets the panel by Bounds, then anchors the scroll view along the
                // chosen edge with its pivot on the side facing the panel. It extends Size
                // outward, and Offset moves it further out (negative moves it inward). For Top,
                // its bottom sits on the panel's top edge, raised by Offset; Bottom, Right and
                // Left mirror this with negated offsets where outward is negative.
                case Alignment.Top:
                    {
                        SetStretchedRectBounds(ref InventoryTransform, InventoryAlignmentData[CurrentInventoryAlignmentData].Bounds.position,
                            -InventoryAlignmentData[CurrentInventoryAlignmentData].Bounds.size);

                        SetRectAnchor(ref ScrollRectTransform, Vector2.up, Vector2.one, lowerCenter);
                        SetRectBounds(ref ScrollRectTransform, new Vector2(0.0f, InventoryAlignmentData[CurrentInventoryAlignmentData].Offset),
                            new Vector2(0.0f, InventoryAlignmentData[CurrentInventoryAlignmentData].Size));

                        // The viewport fills the scroll view, inset by ViewportPadding; this step
                        // is the same in all four cases.
                        SetRectAnchor(ref ViewportTransform, Vector2.zero, Vector2.one, halfOne);
                        SetStretchedRectBounds(ref ViewportTransform, InventoryAlignmentData[CurrentInventoryAlignmentData].ViewportPadding.position,
                            -InventoryAlignmentData[CurrentInventoryAlignmentData].ViewportPadding.size);
                    }
                    break;

                case Alignment.Bottom:
                    {
                        SetStretchedRectBounds(ref InventoryTransform, InventoryAlignmentData[CurrentInventoryAlignmentData].Bounds.position,
                            -InventoryAlignmentData[CurrentInventoryAlignmentData].Bounds.size);

                        SetRectAnchor(ref ScrollRectTransform, Vector2.zero, Vector2.right, upperCenter);
                        SetRectBounds(ref ScrollRectTransform, new Vector2(0.0f, -InventoryAlignmentData[CurrentInventoryAlignmentData].Offset),
                            new Vector2(0.0f, InventoryAlignmentData[CurrentInventoryAlignmentData].Size));

                        SetRectAnchor(ref ViewportTransform, Vector2.zero, Vector2.one, halfOne);
                        SetStretchedRectBounds(ref ViewportTransform, InventoryAlignmentData[CurrentInventoryAlignmentData].ViewportPadding.position,
                            -InventoryAlignmentData[CurrentInventoryAlignmentData].ViewportPadding.size);
                    }
                    break;

                case Alignment.Right:
                    {
                        SetStretchedRectBounds(ref InventoryTransform, InventoryAlignmentData[CurrentInventoryAlignmentData].Bounds.position,
                            -InventoryAlignmentData[CurrentInventoryAlignmentData].Bounds.size);

                        SetRectAnchor(ref ScrollRectTransform, Vector2.right, Vector2.one, middleLeft);
                        SetRectBounds(ref ScrollRectTransform, new Vector2(InventoryAlignmentData[CurrentInventoryAlignmentData].Offset, 0.0f),
                            new Vector2(InventoryAlignmentData[CurrentInventoryAlignmentData].Size, 0.0f));

                        SetRectAnchor(ref ViewportTransform, Vector2.zero, Vector2.one, halfOne);
                        SetStretchedRectBounds(ref ViewportTransform, InventoryAlignmentData[CurrentInventoryAlignmentData].ViewportPadding.position,
                            -InventoryAlignmentData[CurrentInventoryAlignmentData].ViewportPadding.size);
                    }
                    break;

                case Alignment.Left:
                    {
                        SetStretchedRectBounds(ref InventoryTransform, InventoryAlignmentData[CurrentInventoryAlignmentData].Bounds.position,
                            -InventoryAlignmentData[CurrentInventoryAlignmentData].Bounds.size);

                        SetRectAnchor(ref ScrollRectTransform, Vector2.zero, Vector2.up, middleRight);
                        SetRectBounds(ref ScrollRectTransform, new Vector2(-InventoryAlignmentData[CurrentInventoryAlignmentData].Offset,0.0f),
                            new Vector2(InventoryAlignmentData[CurrentInventoryAlignmentData].Size, 0.0f));

                        SetRectAnchor(ref ViewportTransform, Vector2.zero, Vector2.one, halfOne);
                        SetStretchedRectBounds(ref ViewportTransform, InventoryAlignmentData[CurrentInventoryAlignmentData].ViewportPadding.position,
                            -InventoryAlignmentData[CurrentInventoryAlignmentData].ViewportPadding.size);
                    }
                    break;
            }

            // Runs after the viewport is sized because the wrap tests read ViewportTransform.rect.
            UpdateContentLayout();

            if (OnInventoryUpdate != null) OnInventoryUpdate();
        }
    }

    public void UpdateVerticalScrollbarLayout()
    {
        // Reads only the current data entry, so visibility does not depend on the panel alignment.
        // Hiding keeps the object active but makes it invisible, non-interactable and transparent
        // to raycasts.
        if (InventoryAlignmentData[CurrentInventoryAlignmentData].VScrollbarAlignment == VerticalScrollbarAlignment.None)
        {
            VerticalScrollbarCanvas.alpha = 0.0f;
            VerticalScrollbarCanvas.interactable = false;
            VerticalScrollbarCanvas.blocksRaycasts = false;
        }
        else
        {
            VerticalScrollbarCanvas.alpha = 1.0f;
            VerticalScrollbarCanvas.interactable = true;
            VerticalScrollbarCanvas.blocksRaycasts = true;

            switch (InventoryAlignmentData[CurrentInventoryAlignmentData].VScrollbarAlignment)
            {
                case VerticalScrollbarAlignment.Right:
                    {
                        // Pinned to that edge like the Right and Left scroll view, stretched along
                        // it, VScrollSize wide and moved outward by VScrollOffset.
                        SetRectAnchor(ref VerticalScrollbarTransform, Vector2.right, Vector2.one, middleLeft);
                        SetRectBounds(ref VerticalScrollbarTransform, new Vector2(InventoryAlignmentData[CurrentInventoryAlignmentData].VScrollOffset, 0.0f),
                            new Vector2(InventoryAlignmentData[CurrentInventoryAlignmentData].VScrollSize, 0.0f));

                        // The handle is centred and inset by VScrollHandlePadding, read the same
                        // way as Bounds.
                        VerticalScrollbarHandleTransform.pivot = halfOne;
                        SetStretchedRectBounds(ref VerticalScrollbarHandleTransform, InventoryAlignmentData[CurrentInventoryAlignmentData].VScrollHandlePadding.position,
                            -InventoryAlignmentData[CurrentInventoryAlignmentData].VScrollHandlePadding.size);
                    }
                    break;

                case VerticalScrollbarAlignment.Left:
                    {
                        SetRectAnchor(ref VerticalScrollbarTransform, Vector2.zero, Vector2.up, middleRight);
                        SetRectBounds(ref VerticalScrollbarTransform, -new Vector2(InventoryAlignmentData[CurrentInventoryAlignmentData].VScrollOffset, 0.0f),
                            new Vector2(InventoryAlignmentData[CurrentInventoryAlignmentData].VScrollSize, 0.0f));

                        VerticalScrollbarHandleTransform.pivot = halfOne;
                        SetStretchedRectBounds(ref VerticalScrollbarHandleTransform, InventoryAlignmentData[CurrentInventoryAlignmentData].VScrollHandlePadding.position,
                            -InventoryAlignmentData[CurrentInventoryAlignmentData].VScrollHandlePadding.size);
                    }
                    break;
            }
        }
    }

    public void UpdateHorizontalScrollbarLayout()
    {
        // Same scheme as the vertical scrollbar, using the H fields and the top or bottom edge.
        if (InventoryAlignmentData[CurrentInventoryAlignmentData].HScrollbarAlignment == HorizontalScrollbarAlignment.None)
        {
            HorizontalScrollbarCanvas.alpha = 0.0f;
            HorizontalScrollbarCanvas.interactable = false;
            HorizontalScrollbarCanvas.blocksRaycasts = false;
        }
        else
        {
            HorizontalScrollbarCanvas.alpha = 1.0f;
            HorizontalScrollbarCanvas.interactable = true;
            HorizontalScrollbarCanvas.blocksRaycasts = true;

            switch (InventoryAlignmentData[CurrentInventoryAlignmentData].HScrollbarAlignment)
            {
                case HorizontalScrollbarAlignment.Top:
                    {
                        SetRectAnchor(ref HorizontalScrollbarTransform, Vector2.up, Vector2.one, lowerCenter);
                        SetRectBounds(ref HorizontalScrollbarTransform, new Vector2(0.0f, InventoryAlignmentData[CurrentInventoryAlignmentData].HScrollOffset),
                            new Vector2(0.0f, InventoryAlignmentData[CurrentInventoryAlignmentData].HScrollSize));

                        HorizontalScrollbarHandleTransform.pivot = halfOne;
                        SetStretchedRectBounds(ref HorizontalScrollbarHandleTransform, InventoryAlignmentData[CurrentInventoryAlignmentData].HScrollHandlePadding.position,
                            -InventoryAlignmentData[CurrentInventoryAlignmentData].HScrollHandlePadding.size);
                    }
                    break;

                case HorizontalScrollbarAlignment.Bottom:
                    {
                        SetRectAnchor(ref HorizontalScrollbarTransform, Vector2.zero, Vector2.right, upperCenter);
                        SetRectBounds(ref HorizontalScrollbarTransform, -new Vector2(0.0f, InventoryAlignmentData[CurrentInventoryAlignmentData].HScrollOffset),
                            new Vector2(0.0f, InventoryAlignmentData[CurrentInventoryAlignmentData].HScrollSize));
                        
                        HorizontalScrollbarHandleTransform.pivot = halfOne;
                        SetStretchedRectBounds(ref HorizontalScrollbarHandleTransform, InventoryAlignmentData[CurrentInventoryAlignmentData].HScrollHandlePadding.position,
                            -InventoryAlignmentData[CurrentInventoryAlignmentData].HScrollHandlePadding.size);
                    }
                    break;
            }
        }
    }
}
