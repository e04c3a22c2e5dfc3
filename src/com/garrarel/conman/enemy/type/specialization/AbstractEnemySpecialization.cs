/*
 * An empty serializable Template subclass with no fields; its ToString always returns the same
 * fixed text.
 */
using System;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.enemy.type.specialization
{
	[Serializable]
	public class AbstractEnemySpecialization : Template {

		public AbstractEnemySpecialization(): base() {
		}

		public override string ToString() {
			return "[AbstractEnemySpecialization ]";
		}
	}
}
