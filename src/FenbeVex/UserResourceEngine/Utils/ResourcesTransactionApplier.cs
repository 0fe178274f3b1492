/*
 * Abstract base for appliers of resource transactions. It declares an injected game resource model
 * field and adds no Apply logic of its own.
 */
using FenbeVex.IoC;
using FenbeVex.ResourcesEngine;
using FenbeVex.UserResourceEngine.Models;

namespace FenbeVex.UserResourceEngine.Utils {
	public abstract class ResourcesTransactionApplier : BaseGameTransactionApplier<GameResourceTransaction> {

		[Inject]
		IGameResourceModel resModel;
	}
}
