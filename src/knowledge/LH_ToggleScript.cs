using UnityEngine;

namespace knowledge
{
    /// <summary>
    /// A toggle on a 3D object's collider that the scripts poll and set through IsToggleOn; a click
    /// flips it unless it is disabled or banned (IsBan -1). On a track toggle (one given IsBan)
    /// on means its AudioSource is muted.
    /// </summary>
    public class LH_ToggleScript : MonoBehaviour
    {
        bool isToggleOn;
        int isBan;

        public bool IsToggleOn
        {
            get
            {
                return isToggleOn;
            }
            set
            {
                isToggleOn = value;
                if (isBan != 0)
                {
                    GetComponent<AudioSource>().mute = isToggleOn;
                }
            }
        }

        public int IsBan
        {
            get
            {
                return isBan;
            }
            set
            {
                isBan = value;
            }
        }

        void OnMouseUpAsButton()
        {
            if (enabled && isBan != -1)
            {
                IsToggleOn = !isToggleOn;
            }
        }
    }
}
