namespace knowledge
{
    /// <summary>
    /// The upload thread: posts LH_GlobalParagram.byte_clipToMp3 to url_soundMp3Upload, puts
    /// the server's reply into http_response and sets isOver_UploadThread to 1. A post that gets no
    /// reply sets nothing, so the caller's 5 s wait reports the failure.
    /// </summary>
    public class LH_MyThread
    {
        string thread_Name;

        public LH_MyThread(string name)
        {
            thread_Name = name;
        }

        public void Run()
        {
            string reply = LH_UploadFileScript.HttpUploadByteFile(LH_GlobalParagram.url_soundMp3Upload, LH_GlobalParagram.filepath_soundMp3Save, LH_GlobalParagram.byte_clipToMp3);
            if (reply.StartsWith("{"))
            {
                LH_GlobalParagram.http_response = reply;
                LH_GlobalParagram.isOver_UploadThread = 1;
            }
        }
    }
}
