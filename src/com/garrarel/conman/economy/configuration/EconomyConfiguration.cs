/*
 * Groups serializable economy settings: four currency multipliers that start at 1.0 and three
 * speed-up cost formulas kept as plain strings. Nothing here applies the multipliers or reads the
 * formulas; the class only stores them and formats them as text.
 */
using UnityEngine;
using System;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.economy.configuration
{
	[Serializable]
	public class EconomyConfiguration : Template {

		public double softCurrencyReceivedMultiplier = 1.0;

		public double softCurrencyCostMultiplier = 1.0;
		
		public double hardCurrencyReceivedMultiplier = 1.0;
		
		public double hardCurrencyCostMultiplier = 1.0;

		/// <summary>
		/// Formula text is stored as given; nothing here parses or checks it, so an empty or null
		/// value passes through unchanged.
		/// </summary>
		public string speedUpCostFormula;
		
		public string speedUpRepairCostFormula;
		
		public string speedUpSuperfanHealingCostFormula;

		public EconomyConfiguration(): base() {
		}
		
		public override string ToString() {
			return "[EconomyConfiguration softCurrencyReceivedMultiplier=\"" + this.softCurrencyReceivedMultiplier + "\", softCurrencyCostMultiplier=\"" + this.softCurrencyCostMultiplier + "\", hardCurrencyReceivedMultiplier=\"" + this.hardCurrencyReceivedMultiplier + "\", hardCurrencyCostMultiplier=\"" + this.hardCurrencyCostMultiplier + "\", speedUpCostFormula=\"" + this.speedUpCostFormula + "\", speedUpRepairCostFormula=\"" + this.speedUpRepairCostFormula + "\", speedUpSuperfanHealingCostFormula=\"" + this.speedUpSuperfanHealingCostFormula + "\"]";
		}
	}
}
