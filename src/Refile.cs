/// <summary>
/// One uploaded song or video of the student, from song.php.
/// </summary>
public class Refile
{
	public string ID;
	public string Song_id;
	public string song_name;
	public string song_length;
	public string song_path;
	public string upload_time;
	public float score;
	public int display;
	public int feedback;
}
