/*
 * Holds one reward as a type, quantity, specific id and customization id, with its serialized
 * fields stored under short keys. Factory methods build an instance from a loot probability or a
 * reward definition, or copy another instance. The two template sources evaluate their quantity
 * formula to an integer with NCalcUtil. A null reward definition or null copy source yields a
 * default reward of one soft currency.
 */
using FullSerializer;
using com.garrarel.conman.reward.loot;


public class RewardData {
	public static readonly RewardData Empty = new RewardData();

	[fsProperty( "t" )]
	public ERewardType Type;

	/// <summary>
	/// This property is not serialized and no factory here sets it, so copies and loaded instances
	/// keep its default value.
	/// </summary>
	public ERewardOrigin RewardOrigin { get; set; }

	[fsProperty( "q" )]
	public int Quantity;

	[fsProperty( "sid" )]
	public int SpecificId;

	[fsProperty( "cid" )]
	public int CustomizationId;
	
    public static RewardData FromProbability( com.garrarel.conman.reward.loot.RewardProbability aProbability ) {
	    RewardData rewardData = new RewardData {
		    Type = ( ERewardType ) ( byte ) aProbability.type,
		    Quantity = NCalcUtil.Evaluate( aProbability.quantityFormula, 0 ),
		    SpecificId = aProbability.specificId
	    };
		return rewardData;
    }

	public static RewardData FromRewardData( RewardData aRewardData ) {
		if ( aRewardData == null ) {
			return new RewardData {Type = ERewardType.SoftCurrency, Quantity = 1};
		}

		RewardData rewardData = new RewardData {
			Type = aRewardData.Type,
			Quantity = aRewardData.Quantity,
			SpecificId = aRewardData.SpecificId,
			CustomizationId = aRewardData.CustomizationId
		};
		return rewardData;
	}

	/// <summary>
	/// Unlike FromRewardData, this leaves CustomizationId at 0.
	/// </summary>
	public static RewardData FromData( com.garrarel.conman.reward.type.Reward aData ) {
		if ( aData == null ) {
			return new RewardData {Type = ERewardType.SoftCurrency, Quantity = 1};
		}
		
		RewardData rewardData = new RewardData {
			Type = ( ERewardType ) ( byte ) aData.type,
			Quantity = NCalcUtil.Evaluate( aData.quantityFormula, 0 ),
			SpecificId = aData.specificId,
		};
		return rewardData;
	}
	
	public override string ToString() {
		return string.Format( "[RewardData Type={0}, Quantity={1}, SpecificId={2}, CustomizationId={3}]", Type, Quantity,
			SpecificId, CustomizationId );
	}
}
