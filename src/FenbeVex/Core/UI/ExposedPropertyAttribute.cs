/*
 * Attribute that carries an optional default value, which stays null when none is given.
 */
using System;

namespace FenbeVex.Core.UI {
	public class ExposedPropertyAttribute : Attribute {
		public object defaultValue { get; private set; }

		public ExposedPropertyAttribute(object defaultValue = null) {
			this.defaultValue = defaultValue;
		}
	}
}
