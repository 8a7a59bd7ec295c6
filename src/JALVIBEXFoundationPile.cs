/// <summary>
/// A face-up pile built up from ace to king in one suit.
/// </summary>
public class JALVIBEXFoundationPile : JALVIBEXCardPile
{
	/// <summary>
	/// One of FoundationA to FoundationD.
	/// </summary>
	public ECardLocation location = ECardLocation.FoundationA;

	public override ECardLocation GetLocationEnum()
	{
		return location;
	}
}
