/*
 * Applies a player's choice of a home item, for one location and item type, to the player image
 * model. ExecutionErrors adds two checks to the base errors: that the item is already owned and
 * that it belongs to the given location. Execute itself just calls SelectItem and reports success.
 */
using FenbeVex.Game.PlayerImageSystem;
using FenbeVex.Game.PlayerImageSystem.Models;
using FenbeVex.IoC.Commands;
using FenbeVex.LocationSystem;
using FenbeVex.QuestEngine.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace FenbeVex.Controllers.Commands
{
	using FenbeVex.Utilities;
	public class SelectPlayerImageItemCommand : Command
	{
		private LocationConfig location;
		private string itemType;
		private HomeItemConfig item;
		private PlayerImageModel playerImage;

		public SelectPlayerImageItemCommand(LocationConfig location, string itemType, HomeItemConfig item, PlayerImageModel playerImage)
		{
			this.itemType = itemType;
			this.item = item;
			this.location = location;
			this.playerImage = playerImage;
		}

		public override CommandResult Execute()
		{
			playerImage.SelectItem(location, itemType, item);
			return new CommandResult(true, true);
		}

		public override CommandError[] ExecutionErrors
		{
			get
			{
				List<CommandError> errors = base.ExecutionErrors.ToList();
				if(!playerImage.ContainsItem(item)) {
					errors.Add(new CommandError("Player item " + item.id + " not yet bought"));
				}
				// Both errors can be reported together, since each check runs on its own.
				if(item.location != location) {
					errors.Add(new CommandError("Can not buy item for the wrong location"));
				}

				return errors.ToArray();
			}
		}
	}
}
