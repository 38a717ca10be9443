using UnityEngine;

namespace knowledge
{
    /// <summary>
    /// The buffering indicator shown during an upload: it hands itself to LH_GlobalParagram, starts
    /// hidden and turns while enabled.
    /// </summary>
    public class LH_HuanChong : MonoBehaviour
    {
        void Awake()
        {
            LH_GlobalParagram.huanchong_GO = gameObject;
            gameObject.SetActive(false);
        }

        void Update()
        {
            transform.Rotate(0f, 0f, -360f * Time.deltaTime);
        }
    }
}
