/*
 * Base class for an applier that applies one transaction type and returns the follow-up
 * transactions it produces.
 */
using System.Collections.Generic;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.UserResourceEngine.Utils {
	public abstract class BaseGameTransactionApplier<T> where T : BaseGameTransaction {
		public abstract IList<BaseGameTransaction> Apply(T gameTransaction);
	}
}
