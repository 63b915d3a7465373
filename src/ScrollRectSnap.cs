/*
 * Snaps a horizontal list under grid to one child after a drag, easing the grid's anchored
 * position toward that child and shrinking the other children to 0.9 scale. Awake caches the
 * children. Dragging halts any running snap, and OnEndDrag either returns to the previous choice
 * after a quick flick or picks the child nearest the grid's position. Each drag start raises
 * onStartScrolling and each snap raises onSnapElement.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using strange.extensions.signal.impl;

public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{

    public RectTransform grid;
    public float cellWidth = 200f;
    private List<RectTransform> scrollItems;

    private Vector3 m_snapPosition = Vector3.zero;
    private bool m_isSnapping;
    private Vector3 m_startDragPosition = Vector3.zero;
    private float m_startDragTime;

    public Signal onStartScrolling = new Signal();
    public Signal<RectTransform> onSnapElement = new Signal<RectTransform>();

    private Vector3 snapDampVel = Vector3.zero;
    private RectTransform lastSnappedElement;

    /// <summary>
    /// Re-reads the grid's direct children in order; snapping only considers this cached list, so
    /// it needs re-reading after children change.
    /// </summary>
    public void LoadItems()
    {
        scrollItems = new List<RectTransform>();

        for (int i = 0; i < grid.childCount; i++)
        {
            scrollItems.Add(grid.GetChild(i) as RectTransform);
        }
        if (scrollItems.Count > 0)
        {
            lastSnappedElement = scrollItems[0];
        }
    }

    void Awake()
    {
        m_snapPosition = Vector3.zero;
        m_isSnapping = false;
        LoadItems();
    }

    void Update()
    {
        if (!m_isSnapping) return;

        // m_snapPosition.y stays 0, so y eases to 0 along with x, and easing continues every frame
        // until a drag clears m_isSnapping.
        grid.anchoredPosition = Vector3.SmoothDamp(grid.anchoredPosition, m_snapPosition, ref snapDampVel, 0.05f);
    }

    public void SnapToFirst()
    {
        if (scrollItems.Count == 0) return;
        SnapTo(scrollItems[0]);
    }

    public void SnapTo(RectTransform snapElement)
    {
        if (snapElement == null) return;
        m_isSnapping = true;
        // Places the element half a cell from the grid origin: an element at x 300 with cellWidth
        // 200 gives a target grid x of -200.
        m_snapPosition.x = -snapElement.anchoredPosition.x + cellWidth / 2f;
        lastSnappedElement = snapElement;

        UpdateCanvasGroups(lastSnappedElement);

        onSnapElement.Dispatch(snapElement);
    }

    public void UpdateCanvasGroups(RectTransform selected)
    {
        for (int i = 0; i < scrollItems.Count; i++)
        {
            bool isSelected = selected == scrollItems[i];
            scrollItems[i].transform.localScale = isSelected ? Vector3.one : new Vector3(0.9f, 0.9f, 0.9f);
        }
    }

    private RectTransform FindElementAtCursor(float cursorPosition)
    {
        RectTransform best = null;
        float minDistance = float.MaxValue;

        for (int i = 0; i < scrollItems.Count; i++)
        {
            float distance = Mathf.Abs(scrollItems[i].anchoredPosition.x - cursorPosition);
            if (distance < minDistance)
            {
                best = scrollItems[i];
                minDistance = distance;
            }
        }

        return best;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        onStartScrolling.Dispatch();

        m_isSnapping = false;
        m_startDragPosition = grid.anchoredPosition;
        m_startDragTime = Time.time;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        float now = Time.time;
        float tapThreshold = 0.15f;
        float dragThreshold = 60f;
        float dragVariation = 0f;
        float minMovement = 1f;

        dragVariation = Mathf.Abs(m_startDragPosition.x - grid.anchoredPosition.x);

        // Drags shorter than one unit start no snap, so the grid stays where the drag left it.
        if (dragVariation < minMovement)
        {
            return;
        }

        // A flick under 0.15 s covering more than 60 units returns to the previously snapped
        // element instead of picking a new one.
        bool isFast = Mathf.Abs(now - m_startDragTime) < tapThreshold && dragVariation > dragThreshold;
        // Inverse of the SnapTo formula: grid x -230 with cellWidth 200 gives 330, and the child
        // nearest 330 is picked.
        float gridPosition = -grid.anchoredPosition.x + cellWidth / 2f;

        if (isFast)
        {
            SnapTo(lastSnappedElement);
        }
        else
        {
            RectTransform picked = FindElementAtCursor(gridPosition);
            // FindElementAtCursor returns null only when the list is empty.
            if (picked == null) return;
            SnapTo(picked);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Stops Update from pulling the grid while the user drags.
        m_isSnapping = false;
    }

}
