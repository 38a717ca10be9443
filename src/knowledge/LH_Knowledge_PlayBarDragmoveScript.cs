/*
 * Lets a click on the play bar set the playback time of the three backing tracks. On the frame the
 * left button goes down inside the configured pixel rectangle, the x position is turned into a
 * fraction between the left and right edges. That fraction of each clip's length becomes the time
 * of every AudioSource that has a clip.
 */
using UnityEngine;
namespace knowledge
{
    /// <summary>
    /// Reads the position of a click inside a screen rectangle, given in pixels, as a fraction
    /// across the play bar, and moves the tracks' playback to it.
    /// </summary>
    public class LH_Knowledge_PlayBarDragmoveScript : MonoBehaviour
    {
        /// <summary>
        /// Edges are screen pixels; Input.mousePosition counts y from the bottom, so up_EdgePoint
        /// is the larger y.
        /// </summary>
        [SerializeField]
        private float left_EdgePoint; [SerializeField] private float right_EdgePoint;
        [SerializeField]
        private float up_EdgePoint; [SerializeField] private float down_EdgePoint;
        float rate;
        void Start()
        {

        }
        void Update()
        {
            // Only the press frame is handled; holding or moving the mouse afterwards triggers
            // nothing more.
            if (Input.GetMouseButtonDown(0))
            {
                DragmovePlayBar(left_EdgePoint, right_EdgePoint, up_EdgePoint, down_EdgePoint);
            }
        }
        private void DragmovePlayBar(float leftEdgePositionPoint, float rightEdgePositionPoint, float upEdgePositionPoint, float downEdgePositionPoint)
        {
            // Bounds use the fields directly while the arithmetic uses the parameters; Update
            // passes the same field values, so both agree.
            if (Input.mousePosition.x >= left_EdgePoint)
            {
                if (Input.mousePosition.x <= right_EdgePoint)
                {
                    if (Input.mousePosition.y <= up_EdgePoint)
                    {
                        if (Input.mousePosition.y >= down_EdgePoint)
                        {
                            // The loop body ends in break, so it runs at most once per press; on
                            // the press frame the button is held, so it is entered.
                            while (Input.GetMouseButton(0))
                            {
                                // Both branches compute the same fraction, so the release state
                                // does not change the result.
                                if (Input.GetMouseButtonUp(0))
                                {
                                    if (Input.mousePosition.x >= left_EdgePoint)
                                    {
                                        if (Input.mousePosition.x <= right_EdgePoint)
                                        {
                                            if (Input.mousePosition.y <= up_EdgePoint)
                                            {
                                                if (Input.mousePosition.y >= down_EdgePoint)
                                                {
                                                    float divisorPoint = rightEdgePositionPoint - leftEdgePositionPoint;
                                                    float leftDividendPoint = Input.mousePosition.x - leftEdgePositionPoint;
                                                    // With left 100, right 500 and x 300: 200 / 400
                                                    // gives 0.5.
                                                    rate = leftDividendPoint / divisorPoint;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (Input.mousePosition.x >= left_EdgePoint)
                                    {
                                        if (Input.mousePosition.x <= right_EdgePoint)
                                        {
                                            if (Input.mousePosition.y <= up_EdgePoint)
                                            {
                                                if (Input.mousePosition.y >= down_EdgePoint)
                                                {
                                                    float divisorPoint = rightEdgePositionPoint - leftEdgePositionPoint;
                                                    float leftDividendPoint = Input.mousePosition.x - leftEdgePositionPoint;
                                                    rate = leftDividendPoint / divisorPoint;
                                                }
                                            }
                                        }
                                    }
                                }
                                // The same three track objects whose sources the finish button
                                // stops.
                                foreach (string track in new string[] { "ToggleOfAccompaniment", "ToggleOfGuzheng1", "ToggleOfGuzheng2" })
                                {
                                    AudioSource source = GameObject.Find("PanelOfRightDown/" + track).GetComponent<AudioSource>();
                                    // A source with no clip is skipped; a fraction of 0.5 on a 60
                                    // s clip sets time to 30 s.
                                    if (source.clip != null) { source.time = rate * source.clip.length; }
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
