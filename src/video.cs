using System.Collections.Generic;

/// <summary>
/// The student's uploaded videos, with their reviews, by row index.
/// </summary>
public class video
{
	public List<Refile> Refile;
	public List<remark> Refile_remark;
}
