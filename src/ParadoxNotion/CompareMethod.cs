/*
 * Five comparisons; EqualTo comes first, so it is the default value 0.
 */
using System;

namespace ParadoxNotion
{
	///Comparison methods enum
	public enum CompareMethod
	{
		EqualTo,
		GreaterThan,
		LessThan,
		GreaterOrEqualTo,
		LessOrEqualTo
	}
}
