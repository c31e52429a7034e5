/// <summary>
/// Pairs a zone identifier with its zone type; both are set only by the constructor, with no
/// validation of either value.
/// </summary>
public class ADCVideoZone
{
	//------------------------------
	// Attributes
	//------------------------------
	public ADCVideoZoneType zoneType 				= null;
	public string zoneId 							= string.Empty;

	//------------------------------
	// Constructor
	//------------------------------
	public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType)
	{
		zoneId 			= newZoneId;
		zoneType 		= newVideoZoneType;
	}
}
