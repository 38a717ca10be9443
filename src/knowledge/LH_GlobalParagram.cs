namespace knowledge
{
    /// <summary>Values the scenes hand on to each other.</summary>
    public class LH_GlobalParagram
    {
        /// <summary>The scene that opened myzuoping, where its exit returns.</summary>
        public static string sceneName_Manage;
    }
}
