using System.Linq;

using Hollywood.Views.HeaderViews;

using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.IoC;
using FenbeVex.IoC.Commands;
using FenbeVex.IoC.Events;
using FenbeVex.Localization;
using FenbeVex.ResourcesEngine;
using FenbeVex.UI;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Events;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserResourceEngine.Utils;

namespace Assets.FenbeVex.Game.GameResourceSystem.Utils
{
    using global::FenbeVex.Utilities;

    public class ResourceCommandExecutor : Injectable, IResourceCommandExecutor
    {

		[Inject]
		PopUpManager popupManager;

		[Inject]
		ICommandExecutor commandExecutor;

        /// <summary>
        /// Checks the command for resource errors. If there are none, the command is executed;
        /// otherwise a popup asking for more resources is shown for each of them.
        /// </summary>
        /// <returns><c>true</c>, if command was executed, <c>false</c> otherwise.</returns>
        /// <param name="command">Command.</param>
        public bool Execute(Command command)
        {
            // Injection must come first so the command can compute its execution errors.
            command.Inject();

            // Only resource errors block execution; other error kinds are ignored here.
            var resourceErrors = command.ExecutionErrors.FindAll(x => x is ResourceError).ToList();
            var n = resourceErrors.Count;
            if (n == 0)
            {
				commandExecutor.Execute(command);

				return true;
            }

            // One out-of-resource popup is shown per missing resource, so several can stack.
            for (int i = 0, j = n; i < j; ++i)
            {
                var resourceError = resourceErrors[i] as ResourceError;
                var resourceId = resourceError.targetResource.id;
                var popup = popupManager.Show<OutOfResourcePopup>();
                // The resource id is cast straight to the enum, so ids must match its values.
                popup.InitView((global::FenbeVex.Enums.GameResourceEnum)resourceId);
            }
            return false;
        }

    }
}
