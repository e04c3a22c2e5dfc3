/*
 * Converts an AnalyticSaveData to a flat dictionary of named fsData values and back with fixed
 * code, so FullSerializer does not need to inspect the type's members. DoSerialize writes twenty
 * flags and counters under string keys, and DoDeserialize reads the same keys back into the object
 * that CreateInstance supplies. The key strings are the only link between the two methods, so each
 * key written must be read back with the same spelling and a compatible type, or that value is
 * lost on load.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

namespace FullSerializer.Speedup {
		public class AnalyticSaveData_DirectConverter : fsDirectConverter<AnalyticSaveData> {

		/// <summary>
		/// Copies each property into serialized under its key, and most keys repeat the property
		/// name. Renaming a key here needs the same change in DoDeserialize, and data saved under
		/// the old key will no longer be found. The fsResult returned by each SerializeMember call
		/// is not looked at, and result stays Success.
		/// </summary>
		protected override fsResult DoSerialize(AnalyticSaveData model, Dictionary<string, fsData> serialized) {
			var result = fsResult.Success;
			SerializeMember(serialized, "AnalyticInitialized", model.AnalyticInitialized);
			SerializeMember(serialized, "FirstHCPuchaseLogged", model.FirstHCPuchaseLogged);
			SerializeMember(serialized, "AccountCreationDate", model.AccountCreationDate);
			SerializeMember(serialized, "NumberSessionPlayed", model.NumberSessionPlayed);
			SerializeMember(serialized, "ShopSoftCurrencyVisits", model.ShopSoftCurrencyVisits);
			SerializeMember(serialized, "ShopHardCurrencyVisits", model.ShopHardCurrencyVisits);
			SerializeMember(serialized, "ShopConBagVisits", model.ShopConBagVisits);
			SerializeMember(serialized, "HardCurrencyEarnedFree", model.HardCurrencyEarnedFree);
			SerializeMember(serialized, "HardCurrencyBought", model.HardCurrencyBought);
			SerializeMember(serialized, "SoftCurrencyEarnedFree", model.SoftCurrencyEarnedFree);
			SerializeMember(serialized, "SoftCurrencyBought", model.SoftCurrencyBought);
			SerializeMember(serialized, "BattleTotal", model.BattleTotal);
			SerializeMember(serialized, "BattleWon", model.BattleWon);
			SerializeMember(serialized, "GoldconBagBought", model.GoldconBagBought);
			SerializeMember(serialized, "GoldconBagReceivedAsGift", model.GoldconBagReceivedAsGift);
			SerializeMember(serialized, "HardCurrencyOwnedTotal", model.HardCurrencyOwnedTotal);
			SerializeMember(serialized, "HardCurrencySpentTotal", model.HardCurrencySpentTotal);
			SerializeMember(serialized, "SoftCurrencyOwnedTotal", model.SoftCurrencyOwnedTotal);
			SerializeMember(serialized, "SoftCurrencySpentTotal", model.SoftCurrencySpentTotal);
			// This key differs from the name of the property it stores, and DoDeserialize reads
			// the same key back into the same property.
			SerializeMember(serialized, "TotalRecordings", model.TotalEveryplayRecordings);

			return result;
		}

		/// <summary>
		/// Looks up each key by name in data, so these reads do not have to follow the order of
		/// DoSerialize. Because model is passed by ref, the caller sees every assignment.
		/// </summary>
		protected override fsResult DoDeserialize(Dictionary<string, fsData> data, ref AnalyticSaveData model) {
			var result = fsResult.Success;

			// In this explicit-typed form and in the var form below, the out argument overwrites
			// the local, so the local's starting value has no effect.
			bool AnalyticInitialized;
			DeserializeMember(data, "AnalyticInitialized", out AnalyticInitialized);
			model.AnalyticInitialized = AnalyticInitialized;
			// Here var takes the type from the model property, so the value read changes type
			// along with the property. The copied value itself is replaced by the out call.
			var FirstHCPuchaseLogged = model.FirstHCPuchaseLogged;
			DeserializeMember(data, "FirstHCPuchaseLogged", out FirstHCPuchaseLogged);
			model.FirstHCPuchaseLogged = FirstHCPuchaseLogged;
			var AccountCreationDate = model.AccountCreationDate;
			DeserializeMember(data, "AccountCreationDate", out AccountCreationDate);
			model.AccountCreationDate = AccountCreationDate;
			var NumberSessionPlayed = model.NumberSessionPlayed;
			DeserializeMember(data, "NumberSessionPlayed", out NumberSessionPlayed);
			model.NumberSessionPlayed = NumberSessionPlayed;
			var ShopSoftCurrencyVisits = model.ShopSoftCurrencyVisits;
			DeserializeMember(data, "ShopSoftCurrencyVisits", out ShopSoftCurrencyVisits);
			model.ShopSoftCurrencyVisits = ShopSoftCurrencyVisits;
			var ShopHardCurrencyVisits = model.ShopHardCurrencyVisits;
			DeserializeMember(data, "ShopHardCurrencyVisits", out ShopHardCurrencyVisits);
			model.ShopHardCurrencyVisits = ShopHardCurrencyVisits;
			var ShopConBagVisits = model.ShopConBagVisits;
			DeserializeMember(data, "ShopConBagVisits", out ShopConBagVisits);
			model.ShopConBagVisits = ShopConBagVisits;
			var HardCurrencyEarnedFree = model.HardCurrencyEarnedFree;
			DeserializeMember(data, "HardCurrencyEarnedFree", out HardCurrencyEarnedFree);
			model.HardCurrencyEarnedFree = HardCurrencyEarnedFree;
			var HardCurrencyBought = model.HardCurrencyBought;
			DeserializeMember(data, "HardCurrencyBought", out HardCurrencyBought);
			model.HardCurrencyBought = HardCurrencyBought;
			var SoftCurrencyEarnedFree = model.SoftCurrencyEarnedFree;
			DeserializeMember(data, "SoftCurrencyEarnedFree", out SoftCurrencyEarnedFree);
			model.SoftCurrencyEarnedFree = SoftCurrencyEarnedFree;
			var SoftCurrencyBought = model.SoftCurrencyBought;
			DeserializeMember(data, "SoftCurrencyBought", out SoftCurrencyBought);
			model.SoftCurrencyBought = SoftCurrencyBought;
			var BattleTotal = model.BattleTotal;
			DeserializeMember(data, "BattleTotal", out BattleTotal);
			model.BattleTotal = BattleTotal;
			var BattleWon = model.BattleWon;
			DeserializeMember(data, "BattleWon", out BattleWon);
			model.BattleWon = BattleWon;
			var GoldconBagBought = model.GoldconBagBought;
			DeserializeMember(data, "GoldconBagBought", out GoldconBagBought);
			model.GoldconBagBought = GoldconBagBought;
			var GoldconBagReceivedAsGift = model.GoldconBagReceivedAsGift;
			DeserializeMember(data, "GoldconBagReceivedAsGift", out GoldconBagReceivedAsGift);
			model.GoldconBagReceivedAsGift = GoldconBagReceivedAsGift;
			var HardCurrencyOwnedTotal = model.HardCurrencyOwnedTotal;
			DeserializeMember(data, "HardCurrencyOwnedTotal", out HardCurrencyOwnedTotal);
			model.HardCurrencyOwnedTotal = HardCurrencyOwnedTotal;
			var HardCurrencySpentTotal = model.HardCurrencySpentTotal;
			DeserializeMember(data, "HardCurrencySpentTotal", out HardCurrencySpentTotal);
			model.HardCurrencySpentTotal = HardCurrencySpentTotal;
			var SoftCurrencyOwnedTotal = model.SoftCurrencyOwnedTotal;
			DeserializeMember(data, "SoftCurrencyOwnedTotal", out SoftCurrencyOwnedTotal);
			model.SoftCurrencyOwnedTotal = SoftCurrencyOwnedTotal;
			var SoftCurrencySpentTotal = model.SoftCurrencySpentTotal;
			DeserializeMember(data, "SoftCurrencySpentTotal", out SoftCurrencySpentTotal);
			model.SoftCurrencySpentTotal = SoftCurrencySpentTotal;

			// Declared as Int32, so the stored value is read back as a 32-bit integer before it is
			// assigned to the property.
			System.Int32 TotalRecordings;
			DeserializeMember(data, "TotalRecordings", out TotalRecordings);
			model.TotalEveryplayRecordings = TotalRecordings;

			return result;
		}

		/// <summary>
		/// Ignores data and storageType and returns a freshly constructed object for DoDeserialize
		/// to fill. Any member that DoDeserialize does not read keeps its constructor value.
		/// </summary>
		public override object CreateInstance(fsData data, Type storageType) {
			return new AnalyticSaveData();
		}
	}

}
