/*
 * Holds serializable superfan settings: a list of SuperfanButtonProbability entries, each with an
 * enabled flag, a reference id and a weight that starts at 1.0, plus one Reward given as
 * compensation for a maxed superfan. The classes only store and format these values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using allalor.localization.driver.messaging;
using com.garrarel.snowstorm.template;
using com.garrarel.conman.reward.type;
using com.garrarel.conman.inventory.superfan.type;

namespace com.garrarel.conman.inventory.superfan.configuration
{
	[Serializable]
	public class SuperfanButtonProbability {
		
		public bool enabled = true;
		
		public int referenceIdentifier;
		
		public double weight = 1.0;
		
		public SuperfanButtonProbability() {
		}
		
		public override string ToString() {
			return "[SuperfanButtonProbability enabled=\"" + this.enabled + "\", referenceIdentifier=\"" + this.referenceIdentifier + "\", weight=\"" + this.weight + "\"]";
		}
	}
	
	[Serializable]
	public class SuperfanConfiguration : Template {

		public List<SuperfanButtonProbability> superfanButtonProbabilities;
		
		/// <summary>
		/// This is a single Reward, not a list, and its text comes from Reward's own ToString.
		/// </summary>
		public Reward maxedSuperfanCompensation;
		
		public SuperfanConfiguration(): base() {
		}

		public override string ToString() {
			return "[SuperfanConfiguration superfanButtonProbabilities=\"" + this.superfanButtonProbabilities + "\", maxedSuperfanCompensation=\"" + this.maxedSuperfanCompensation + "\"]";
		}
	}
}
