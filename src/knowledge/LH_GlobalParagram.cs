using UnityEngine;

namespace knowledge
{
    /// <summary>Values the scenes hand on to each other.</summary>
    public class LH_GlobalParagram
    {
        /// <summary>The scene that opened myzuoping, where its exit returns.</summary>
        public static string sceneName_Manage;

        /// <summary>0 idle, -1 practice playing, 1 preview (试听) playing.</summary>
        public static int shitingState;

        // The practice scene's tracks: file:// address of each, null when the piece has none.
        public static string accompaniment_LoadPath;
        public static string guzhengone_LoadPath;
        public static string guzhengtwo_LoadPath;
        public static string clip_Suffix = FW_WordSources.strAudioExe;
        public static AudioType clip_AudioType = FW_WordSources.atAudioType;

        public static string currentSoundID;
        public static string currentSoundName;
        public static string currentVideoName;
        /// <summary>"筝一" or "筝二": the part the student played.</summary>
        public static string currentGuzhengXName;

        // The take: -1 not yet done, 1 done; times are yyyyMMddHHmmss.
        public static int isUpload_currentRecordClip = -1;
        public static int isSave_currentRecordClip = -1;
        public static string uploadTime_currentRecordClip;
        public static string saveTime_currentRecordClip;
        /// <summary>Length of the take in whole seconds.</summary>
        public static string playtime_currentRecordClip;
        public static string filepath_soundWaveSave;
        public static string url_soundMp3Upload;
        public static string filepath_soundMp3Save;

        // The upload thread's hand-over: the MP3, the reply, and 1 once the reply is in.
        public static byte[] byte_clipToMp3;
        public static string http_response;
        public static volatile int isOver_UploadThread = -1;
        /// <summary>The buffering indicator (LH_HuanChong hands itself on).</summary>
        public static GameObject huanchong_GO;

        public static int userID
        {
            get
            {
                return FW_LoadingNewScript.m_nSID;
            }
        }

        // Recording times, in Time.timeSinceLevelLoad.
        public static float time_startRecord;
        public static float time_stopRecord;
        public static float time_recordSpend;

        /// <summary>The page of the piece list shown, and the one shown before it.</summary>
        public static int currentPage;
        public static int beforeCurrentPage;

        /// <summary>Click sound of the piece list (a blank clip: the sound file is art not held here).</summary>
        public static AudioClip clickclip = AudioClip.Create("clickclip", 2205, 1, 44100, false);
    }
}
