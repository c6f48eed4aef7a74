/// <summary>
/// Container for leaderboard entry data
/// </summary>
public class LeaderboardEntry
{
	/// <summary>
	/// The player's chosen username
	/// </summary>
	public string username;
	
	/// <summary>
	/// The player's crystal player id
	/// </summary>
	public string crystalplayerid;
	
	/// <summary>
	/// The player's position 
	/// </summary>
	public string position;
	
	/// <summary>
	/// Player's score
	/// </summary>
	public double score;
	
	/// <summary>
	/// Score percentile
	/// </summary>
	public string percentile;	
	
	/// <summary>
	/// Constructor
	/// </summary>
	public LeaderboardEntry ()
	{
	}
}
