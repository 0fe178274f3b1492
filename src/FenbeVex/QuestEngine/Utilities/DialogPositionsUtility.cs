/*
 * Groups quest dialog buttons that stand close together on x and merges each group onto one button
 * position that lists the group's quests. Buttons are ordered via CustomOrderBy on button x. A new
 * group starts when a button lies more than 400 to the right of the one before it. In each group,
 * the members whose quest has no seconds left move to the middle member's position and all get the
 * same quest array.
 */
using System.Collections.Generic;
using System.Linq;
using FenbeVex.Configs;
using FenbeVex.Controller;
using FenbeVex.Controllers.Commands.Quests;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.IoC;
using FenbeVex.IoC.MCVS;
using FenbeVex.QuestEngine.Models;
using FenbeVex.QuestEngine.UI;
using FenbeVex.Utilities;
using UnityEngine;

namespace FenbeVex.QuestEngine.Utilities
{
    public class DialogPosition
    {
        public bool pointerRight = false;
        public Vector3 position = Vector3.zero;
        public Transform parent = null;
    }

    public class DialogPositionsUtility : Injectable, IUtility
    {
        private const int MIN_DIALOG_DISTANCE = 400;
        [Inject] private GlobalViewModel viewModel;
        [Inject] private ITimeProvider timeProvider;
        [Inject] private ILogger logger;

        public void FixDialogPositions()
        {
            List<IDialogButtonView> dialogs = new List<IDialogButtonView>();

            var qdict = viewModel.quests.questsView;
            var questsView = qdict.Values;
            foreach (QuestVisualModel v in questsView)
            {
                // Any exception while reading a view skips that view silently.
                try
                {
                    if (v != null && v.dialogButton != null && v.dialogButton.transform != null)
                    {
                        dialogs.Add(v.dialogButton);
                    }
                }
                catch
                {
                }
            }

            // A single button gets a null quest list; with no buttons nothing happens.
            if (dialogs.Count == 1)
            {
                dialogs[0].SetQuests(null);
            }
            else if (dialogs.Count > 1)
            {
                dialogs.CustomOrderBy(x => x.GetButtonPositionX());

                Dictionary<int, List<IDialogButtonView>> dict = new Dictionary<int, List<IDialogButtonView>>();
                int key = 0;
                dict[key] = new List<IDialogButtonView>();
                dict[key].Add(dialogs.First());
                // Each button is compared only with the one before it, so chained buttons can make
                // a group wider than 400. For x values 0, 300 and 800: 0+400 is not below 300, so
                // 300 joins group 0; 300+400 is below 800, so 800 starts group 1.
                for (int index = 1; index < dialogs.Count; index++)
                {
                    IDialogButtonView prev = dialogs[index - 1];
                    IDialogButtonView current = dialogs[index];
                    int currentPosX = current.GetButtonPositionX();
                    int prevPosX = prev.GetButtonPositionX();

                    if (prevPosX + MIN_DIALOG_DISTANCE < currentPosX)
                    {
                        key++;
                        dict[key] = new List<IDialogButtonView>();
                    }

                    dict[key].Add(current);
                }

                foreach (KeyValuePair<int, List<IDialogButtonView>> pair in dict)
                {
                    int index = pair.Key;
                    List<IDialogButtonView> t = pair.Value;

                    // For an even count this takes the upper middle; with four members it is index
                    // 2. The anchor is chosen before filtering, so it may be a button that does
                    // not move.
                    int mid = t.Count / 2;
                    IDialogButtonView v = t[mid];
                    Vector3 targetPos = v.GetPosition();
                    Vector3 targetButtonPos = v.GetButtonPosition();

                    List<QuestModel> quests = new List<QuestModel>();
                    // Only members with a quest whose SecondsLeft is zero or less are moved and
                    // listed; the other members are left as they are.
                    t = t.FindAll(x => x.Quest != null && x.Quest.SecondsLeft(timeProvider) <= 0);
                    foreach (IDialogButtonView s in t)
                    {
                        QuestModel quest = s.Quest;
                        quests.Add(quest);
                    }

                    foreach (IDialogButtonView dialogButtonView in t)
                    {
                        dialogButtonView.useOriginalPosition = false;
                        dialogButtonView.SetPosition(targetPos);
                        dialogButtonView.SetButtonPosition(targetButtonPos);
                        dialogButtonView.SetQuests(quests.ToArray());
                    }
                }
            }
        }
    }
}
