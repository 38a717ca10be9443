/// <summary>
/// One row of the local RecordList table (a saved recording), as zuoping reads it.
/// </summary>
public class Record
{
	public string strRecordPath;
	public string acc0;
	public string acc1;
	public string acc2;
	public int nUpload;
	public string strUploadTime;
	public string strPlayTime;
	public string strMusicID;
	public string Musicname;
	public string recordtime;
}
