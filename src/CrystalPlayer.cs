using System.Collections.Generic;

/// <summary>
/// Container for player information
/// </summary>
public class CrystalPlayer
{
	/// <summary>
	/// True if user is associated with a crystal account
	/// </summary>
	public bool isCrystaluser;
	
	/// <summary>
	/// True is user is associated with a Facebook account
	/// </summary>
	public bool isFacebookUser;

	/// <summary>
	/// True if user is associated with a Twitter account
	/// </summary>
	public bool isTwitterUser;
	
    /// <summary>
    /// Number of crystal friends for this player
    /// </summary>
    public int numCrystalFriends;

    /// <summary>
    /// Number of crystal friends whom have played this game
    /// </summary>
    public int numCrystalFriendsWithGame;
	
    /// <summary>
    /// Gifts that user has available to claim
	/// </summary>
	public IList<string> gifts;

	/// <summary>
	/// Number of gifts left to be sent by user
	/// </summary>
	public IDictionary<string, int> giftsLeftToSend;
	
	/// <summary>
	/// Player alias
	/// </summary>
	public string alias;
	
	/// <summary>
	/// Badge number for device
	/// </summary>
	public int badgeNumber;
	
    /// <summary>
    /// Crystal id's for this player's crystal friends
    /// </summary>
    public IList<string> crystalfriendIds;

    /// <summary>
    /// Crystal player id for this player
    /// </summary>
    public string crystalPlayerId;
	
	/// <summary>
	/// Constructor
	/// </summary>
	public CrystalPlayer ()
	{
	}
}
