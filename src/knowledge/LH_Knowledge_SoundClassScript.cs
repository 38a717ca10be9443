/*
 * Holds one sound entry's data as serialized strings that can be edited in the Unity Inspector.
 * Each private field is exposed through a property that reads or writes it directly, with no check
 * or conversion. Counts and indices are stored as text, so callers must parse them.
 */
using UnityEngine;

namespace knowledge
{
    public class LH_Knowledge_SoundClassScript : MonoBehaviour
    {
        /// <summary>
        /// SerializeField makes Unity save this private field and show it in the Inspector. The
        /// initializer only applies when no value has been saved yet.
        /// </summary>
        [SerializeField]
        private string id = "Null";
        [SerializeField]
        private string sound_Name = "Null";

        /// <summary>
        /// Stored as a string. Nothing here connects this count to how many of the three source
        /// fields are filled.
        /// </summary>
        [SerializeField]
        private string source_Num = "0";
        [SerializeField]
        private string source_01 = "Null";
        [SerializeField]
        private string source_02 = "Null";
        [SerializeField]
        private string source_03 = "Null";

        /// <summary>
        /// Both indices are text defaulting to "0". Callers must parse them before using them as
        /// positions.
        /// </summary>
        [SerializeField]
        private string index_inPage = "0";
        [SerializeField]
        private string index_inSoundList = "0";
        [SerializeField]
        private string video_name = "Null";

        /// <summary>
        /// Each setter writes the same field the Inspector edits, so a runtime assignment replaces
        /// the Inspector value for this instance.
        /// </summary>
        public string ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        public string Sound_Name
        {
            get
            {
                return sound_Name;
            }
            set
            {
                sound_Name = value;
            }
        }
        public string Source_Num
        {
            get
            {
                return source_Num;
            }
            set
            {
                source_Num = value;
            }
        }
        public string Source_01
        {
            get
            {
                return source_01;
            }
            set
            {
                source_01 = value;
            }
        }
        public string Source_02
        {
            get
            {
                return source_02;
            }
            set
            {
                source_02 = value;
            }
        }
        public string Source_03
        {
            get
            {
                return source_03;
            }
            set
            {
                source_03 = value;
            }
        }
        public string Index_inPage
        {
            get
            {
                return index_inPage;
            }
            set
            {
                index_inPage = value;
            }
        }
        public string Index_inSoundList
        {
            get
            {
                return index_inSoundList;
            }
            set
            {
                index_inSoundList = value;
            }
        }
        public string Video_Name
        {
            get
            {
                return video_name;
            }
            set
            {
                video_name = value;
            }
        }
    }//end LH_Knowledge_SoundClassScript
}
