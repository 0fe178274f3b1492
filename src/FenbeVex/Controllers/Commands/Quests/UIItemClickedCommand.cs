/*
 * Records a click on a tagged UI element by updating the checkpoint named "QuestUIItemClicked_"
 * plus the tag with the value 1. It uses the checkpoint model given to the constructor rather than
 * an injected one, and always reports success.
 */
using FenbeVex.Controllers.Commands.Quests;

using FenbeVex.IoC.Commands;
using FenbeVex.IoC;
using FenbeVex.Game.GameResourceSystem.Configs;
using FenbeVex.UserResourceEngine.Utils;
using FenbeVex.UserResourceEngine.Configs;
using FenbeVex.UserResourceEngine.Models;
using FenbeVex.UserSystem;
using FenbeVex.CheckpointSystem;
using FenbeVex.Enums;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.Controllers.Commands.Quests
{
    public class UIItemClickedCommand : FenbeVex.IoC.Commands.Command
    {
        private string itemTag;

        private ICheckpointModel checkpointsModel;

        public UIItemClickedCommand(string itemTag, ICheckpointModel checkpointsModel)
        {
            this.itemTag = itemTag;
            this.checkpointsModel = checkpointsModel;
        }

        public override CommandResult Execute()
        {
            checkpointsModel.Update("QuestUIItemClicked_" + itemTag, 1);

            return new CommandResult(true, true);
        }

    } // END CLASS
} // END NAMESPACE
