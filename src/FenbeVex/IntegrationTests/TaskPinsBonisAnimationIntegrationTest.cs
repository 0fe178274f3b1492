/*
 * Drives a TaskPinView through a fixed sequence from Unity's coroutine Start. The view is
 * initialised and given data, then the serialized close and open buttons are clicked through
 * SimulateOnClick with timed waits between clicks. Start dereferences all three serialized fields,
 * so each must be assigned before play.
 */
using UnityEngine;
using System.Collections;
using FenbeVex.UI;
using Hollywood.Views.QuestsViews;
using FenbeVex.QuestEngine.Models;
using UnityEngine.UI;
using FenbeVex.Utilities;
using FenbeVex.QuestEngine.Configs;

namespace FenbeVex.IntegrationTests
{
    public class TaskPinsBonisAnimationIntegrationTest : MonoBehaviour
    {
        [SerializeField]
        private TaskPinView taskPinView;
        [SerializeField]
        private ExtendedButton closeButton;
        [SerializeField]
        private ExtendedButton openButton;

        private IEnumerator Start()
        {
            taskPinView.Init();

            QuestModel questModel = new QuestModel();
            questModel.Init(ScriptableObject.CreateInstance<QuestConfig>(), new QuestVO());

            // SetData is called twice: first with literal text, count, direction and pin type,
            // then with a quest model built from a new QuestConfig and an empty QuestVO.
            taskPinView.SetData("Test Task", 5, DirectionEnum.Left, null, TaskPinType.Desperate);
            taskPinView.SetData(questModel, 1, null);
            yield return new WaitForSeconds(0.5f);

            closeButton.gameObject.SimulateOnClick();

            yield return new WaitForSeconds(0.5f);

            // Five open clicks 0.1 s apart begin 0.5 s after the close click, and a final 1 s wait
            // ends the coroutine.
            openButton.gameObject.SimulateOnClick();
            yield return new WaitForSeconds(0.1f);
            openButton.gameObject.SimulateOnClick();
            yield return new WaitForSeconds(0.1f);
            openButton.gameObject.SimulateOnClick();
            yield return new WaitForSeconds(0.1f);
            openButton.gameObject.SimulateOnClick();
            yield return new WaitForSeconds(0.1f);
            openButton.gameObject.SimulateOnClick();

            yield return new WaitForSeconds(1f);
        }  
    }
}
