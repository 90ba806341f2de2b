/*
 * Task kinds and states with explicit integer codes, plus a base task record holding type, status,
 * id and number.
 */
namespace DradeZa.v1
{
	/// <summary>
	/// Codes have gaps (13 to 19, 23, 24, 26 to 29), so casting an int to this type can yield an
	/// undefined value; renumbering members would change those codes.
	/// </summary>
	public enum StoreTaskType : int
	{
		Inbound					=  1,
		Outbound				=  2,
		Movement				=  3,
		Inventory				=  4,
		InboundMarking			=  5,
		OutboundMarking			=  6,
		RouteToBucket			=  7,
		RouteFromBucket			=  8,
		Shipment				=  9,
		Receiving				= 10,
		Weighting				= 11,
		PS						= 12,
		CustomerReclamation		= 20,
		SupplierReclamation		= 21,
		RouteReclamation		= 22,
		Returning				= 25,
		FullInventory			= 30,
		PartialInventory		= 31,
		BucketMovement			= 32,
		WeighingCarriage		= 33,
		RouteWeighing			= 34,
		QualityMovement			= 35,
		SizingOperation			= 36,
		Preconsolidation		= 37,
		Consolidation			= 38,
		Subsorting				= 39,
		OutboundPicking			= 40,
		HubMarking				= 41,
		WeightRepackaging		= 42,
		MasterRepackaging		= 43,
		BucketRepackaging		= 44,
		KitPackaging			= 45
	}

	public enum StoreTaskStatus : int
	{
		/// <summary>
		/// Zero is the default, so a new BaseStoreTask starts as NotActive.
		/// </summary>
		NotActive				= 0,
		New						= 1,
		Active					= 2,
		Closed					= 3,
		Canceled				= 4
	}

	public class BaseStoreTask
	{
		/// <summary>
		/// Starts at 0, which matches no StoreTaskType member until set.
		/// </summary>
		public StoreTaskType Type;
		public StoreTaskStatus Status;
		public string ID = string.Empty;
		public string Number = string.Empty;
	}
}
