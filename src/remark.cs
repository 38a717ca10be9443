using System.Collections.Generic;

/// <summary>
/// The teachers' reviews of one song or video: remark text and score under the same index.
/// </summary>
public class remark
{
	public Dictionary<int, string> remark_;
	public Dictionary<int, string> score;
}
