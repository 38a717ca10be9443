/*
 * Measures the size a layout-driven UI element would take, without waiting for the next layout
 * pass. The RectTransform and ContentSizeFitter are looked up on first use and cached.
 * GetPreferredSize rebuilds the layout at once, then reads each axis according to the fitter's
 * mode for that axis.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ContentSizeFitter))]
public class ContentImmediate : MonoBehaviour
{
    private RectTransform m_RectTransform;
    private ContentSizeFitter m_ContentSizeFitter;

    /// <summary>
    /// Looked up on first access and reused after that; the null check also looks it up again if
    /// the cached reference becomes null.
    /// </summary>
    private RectTransform rectTransform
    {
        get
        {
            if (m_RectTransform == null)
            {
                m_RectTransform = GetComponent<RectTransform>();
            }
            return m_RectTransform;
        }
    }

    private ContentSizeFitter contentSizeFitter
    {
        get
        {
            if (m_ContentSizeFitter == null)
            {
                m_ContentSizeFitter = GetComponent<ContentSizeFitter>();
            }
            return m_ContentSizeFitter;
        }
    }

    public Vector2 GetPreferredSize()
    {
        // The rebuild runs first so that LayoutUtility reads sizes from this frame's content, not
        // from the last layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        return new Vector2(HandleSelfFittingAlongAxis(0), HandleSelfFittingAlongAxis(1));
    }

    private float HandleSelfFittingAlongAxis(int axis)
    {
        ContentSizeFitter.FitMode fitting = (axis == 0 ? contentSizeFitter.horizontalFit : contentSizeFitter.verticalFit);
        // A MinSize axis reports the minimum size; PreferredSize and Unconstrained both report the
        // preferred size.
        if (fitting == ContentSizeFitter.FitMode.MinSize)
            return LayoutUtility.GetMinSize(rectTransform, axis);
        else
            return LayoutUtility.GetPreferredSize(rectTransform, axis);
    }
}
