/*
 * Holds the migration version number as a writable static field.
 */
using UnityEngine;

namespace FenbeVex.Core.Migration {
	public static class MigrationConstants {
		public static int CurrentVersion = 1;
	}
}
