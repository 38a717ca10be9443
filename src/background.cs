/// <summary>
/// The accompaniment tracks of an uploaded song: id and address of up to four tracks.
/// </summary>
public class background
{
	public string bg1id;
	public string bg1_path;
	public string bg2id;
	public string bg2_path;
	public string bg3id;
	public string bg3_path;
	public string bg4id;
	public string bg4_path;
}
