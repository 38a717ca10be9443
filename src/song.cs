using System.Collections.Generic;

/// <summary>
/// The student's uploaded songs, with their reviews and accompaniments, by row index.
/// </summary>
public class song
{
	public List<Refile> Refile;
	public List<remark> Refile_remark;
	public List<background> background;
}
