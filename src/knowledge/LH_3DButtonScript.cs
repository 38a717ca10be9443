using UnityEngine;

namespace knowledge
{
    /// <summary>
    /// A button on a 3D object's collider that the scripts poll: IsSwitch is 1 while it is held,
    /// IsDoSth turns true on a click and stays so until the script that acts on it clears it.
    /// While disabled it takes no clicks.
    /// </summary>
    public class LH_3DButtonScript : MonoBehaviour
    {
        public int IsSwitch;
        public bool IsDoSth;

        void OnMouseDown()
        {
            if (enabled)
            {
                IsSwitch = 1;
            }
        }

        void OnMouseUp()
        {
            IsSwitch = 0;
        }

        void OnMouseUpAsButton()
        {
            if (enabled)
            {
                IsDoSth = true;
            }
        }
    }
}
