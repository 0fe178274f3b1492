/*
 * Records UI clicks and replays them. The record button toggles recording: starting saves a clone
 * of the game model and timestamp to Record_<time>.mz and starts a stopwatch. Each recorded click
 * then stores the clicked object's root-to-leaf path and the milliseconds since the previous
 * click. Finishing saves the full recording and returns to Idle. A PlayRecord event from Idle
 * saves the recording's start state, tagged with its start time, and reloads the game.
 * PlayRecordItem(startTime) finds that recording, shifts the game clock and runs a coroutine that
 * finds each path again and clicks it. Mode and recordings live in the injected view model shared
 * with the UI.
 */
namespace FenbeVex.ClickRecorderSystem
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Hollywood.Models;
    using Hollywood.Views.UI;
    using FenbeVex.Controller;
    using FenbeVex.FileStorageEngine.Scripts;
    using FenbeVex.Game;
    using FenbeVex.Game.Controller.Commands.Cheats;
    using FenbeVex.IoC;
    using FenbeVex.IoC.Events;
    using FenbeVex.Logging;
    using FenbeVex.ResourcesEngine;
    using FenbeVex.StorageSystem;
    using FenbeVex.UI;
    using FenbeVex.Utilities;
    using FenbeVex.Utilities.TimeUtils;
    using Newtonsoft.Json;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// Auto clicker manager
    /// </summary>
    public class ClickRecorderManager : IClickRecorderManager, Injectable
    {
        [Inject]
        private ClickRecorderViewModel viewModel;

        [Inject]
        private FileStorageManager fileStorageManager;

        [Inject]
        private IGameController gameController;

        [Inject]
        private IStorageManager storageManager;

        [Inject]
        private ITimeProvider timeProvider;

        [Inject]
        private ICommandExecutor commandExecutor;

        [Inject]
        private IEventManager eventManager;

        [Inject]
        private GlobalModel globalModel;

        [Inject]
        private ILogger logger;

        [Inject]
        private IResourceManager resManager;

        /// <summary>
        /// One event instance is reused for every dispatch, and its fields are overwritten each
        /// time.
        /// </summary>
        private ClickRecorderEvent clickRecorderEvent;

        private const string RECORDS_PATH = "Records";

        // This is debugging purposes, we support clicking to the objects recorded.

        private Image clickRecorderImage;

        /// <summary>
        /// Loading and saving use this absolute folder, while LoadText and DeleteFile are given
        /// RECORDS_PATH joined with the file name.
        /// </summary>
        private string RecordsAbsPath { get { return this.fileStorageManager.DefaultPath + "/" + RECORDS_PATH; } }

        public void Init()
        {
            this.clickRecorderEvent = new ClickRecorderEvent();
            // The listener is removed in Uninit. Saved recordings are read from disk only here, so
            // Init must run before the recording list is used.
            eventManager.AddListener<ClickRecorderEvent>(this.ClickRecorderEventHandler);
            this.UpdateSavedItems();

            var canvas = this.Resolve<UICanvasView>().As<Canvas>();

            var clickRecorderPointer = resManager.LoadAndInstantiate<ClickRecorderPointer>(canvas.transform);
            this.clickRecorderImage = clickRecorderPointer.As<Image>();

            // The marker is shrunk to 5% scale and moved to last sibling so it draws above its
            // siblings, then hidden until a replay shows it over a target.
            this.clickRecorderImage.transform.ScaleTo(0.05f, 0.05f, 1f);
            this.clickRecorderImage.color = new Color(255, 0, 0, 100);
            this.clickRecorderImage.transform.SetAsLastSibling();
            this.clickRecorderImage.gameObject.SetActive(false);
        }

        public void PlayRecordItem(int startTime)
        {
            // Values below 1 return at once. This includes the 0 stored just below, so a state
            // whose tag has been cleared triggers no replay.
            if (startTime < 1) return;

            var recorderItem = this.GetRecorderItem(startTime);
            if (recorderItem == null) return;

            recorderItem.startState.clickRecorderModel.currentPlayingItemStartTime = 0;
            commandExecutor.Execute(new SetPlayingRecordCommand(recorderItem.startState));

            // The state is Playing before the PlayRecord dispatch. The event handler only acts
            // from Idle, so this dispatch does not save and reload the game again.
            this.viewModel.state = ClickRecorderState.Playing;

            this.clickRecorderEvent.type = ClickRecorderEventType.PlayRecord;
            this.clickRecorderEvent.recorderItem = recorderItem;
            this.clickRecorderEvent.Dispatch();

            // Only the Hours, Minutes and Seconds components are compared, so differences in whole
            // days are dropped. For example, now 14:05:30 and recorded 12:00:00 give offsets of
            // -2, -5 and -30.
            var savedTime = TimeUtilities.ToTimeSpan(timeProvider.Timestamp);
            var currentTime = TimeUtilities.ToTimeSpan(startTime);

            var hOfsset = currentTime.Hours - savedTime.Hours;
            var mOfsset = currentTime.Minutes - savedTime.Minutes;
            var sOfsset = currentTime.Seconds - savedTime.Seconds;

            this.commandExecutor.Execute(new TimeOffsetCommand(0, 0,0, hOfsset, mOfsset,sOfsset));

            // No handle is kept. The replay stops when viewModel.state leaves Playing, which is
            // checked before each click.
            CoroutineExecutor.StartCoroutine(this.PlayRecordItem(recorderItem));
        }

        private IEnumerator PlayRecordItem(RecorderItem recorderItem)
        {
            // Spend 5 sec for app to load
            yield return new WaitForSeconds(5f);
            var index = 0;

            this.logger.Log("recorderItem.clickItems.Count: " + recorderItem.clickItems.Count);
            while (this.viewModel.state == ClickRecorderState.Playing && index < recorderItem.clickItems.Count)
            {
                var clickItem = recorderItem.clickItems[index];
                // ms is the gap since the previous click, so 1500 becomes a 1.5 s wait.
                var waitTimeInSec = clickItem.ms / 1000f;
                yield return new WaitForSeconds(waitTimeInSec);

                Transform lastObjectTransform = null;
                var childIndex = 0;
                // The path is walked from the root to the clicked object. The first entry is
                // looked up with GameObject.Find by name, which only finds active objects, and
                // each later entry is looked up under the previous transform.
                while (childIndex < clickItem.parents.Count)
                {
                    var parentGameObjectData = clickItem.parents[childIndex];

                    Transform childTransform = null;
                    if (childIndex == 0)
                    {
                        var gameObject = GameObject.Find(parentGameObjectData.name);
                        if (gameObject != null)
                        {
                            childTransform = gameObject.transform;
                        }
                    }
                    else
                    {
                        Transform childTrandformByIndex = null;
                        Transform childTrandformByName = null;

                        if (lastObjectTransform != null)
                        {
                            // Some children objects can dissapear and appear otherwise. Thus we need to fing it by Name also
                            childTrandformByName = lastObjectTransform.Find(parentGameObjectData.name);
                        }
                        else
                        {
                            yield return new WaitForSeconds(waitTimeInSec);
                            this.logger.Log("Last Object Transform could not be found as recording has wrong start state");
                            yield break;
                        }

                        // Get item by index, a safety check
                        if (parentGameObjectData.index < lastObjectTransform.childCount)
                        {
                            // Some children objects can appear and diappear otherwise. Thus we need to fing it by index also
                            childTrandformByIndex = lastObjectTransform.GetChild(parentGameObjectData.index);

                            if (childTrandformByName != null)
                            {
                                if (childTrandformByName.name == childTrandformByIndex.name)
                                {
                                    childTransform = childTrandformByIndex;
                                }
                                else
                                {
                                    childTransform = childTrandformByName;
                                }
                            }
                        }
                        else
                        {
                            childTransform = childTrandformByName;
                        }
                    }

                    // On a miss, childIndex stays the same, so the same path step is retried after
                    // waiting the click's gap again until the object appears.
                    if (childTransform != null)
                    {
                        lastObjectTransform = childTransform;
                        childIndex++;
                    }
                    else
                    {
                        logger.Log(". > Fiding child object failed: " + clickItem.ms);
                        yield return new WaitForSeconds(waitTimeInSec);
                    }
                }

                if (lastObjectTransform != null)
                {
                    logger.Log(". > Clicked: " + lastObjectTransform.gameObject.name + " " + clickItem.ms);
                    // The click and the move to the next item both happen only when the marker
                    // image exists, and the marker is created in Init.
                    if (this.clickRecorderImage != null)
                    {
                        var vector = lastObjectTransform.transform.position;

                        var pos = new Vector3(vector.x, lastObjectTransform.transform.position.y, 10);

                        this.clickRecorderImage.transform.position = pos;
                        this.clickRecorderImage.gameObject.SetActive(true);

                        // The marker stays visible for 0.5 s over the target before the click is
                        // sent.
                        yield return new WaitForSeconds(0.5f);

                        this.clickRecorderImage.gameObject.SetActive(false);

                        this.SimulateOnClick(lastObjectTransform.gameObject);
                        index += 1;
                    }
                }
                else
                {
                    // This is reached when the item has no path entries. The index does not
                    // advance, so the same item is tried again after the wait.
                    logger.Log(". > Fiding last click object failed: " + clickItem.ms);
                    yield return new WaitForSeconds(waitTimeInSec);
                }
            }
        }

        private void SimulateOnClick(GameObject gameObject)
        {
            var pointer = new PointerEventData(EventSystem.current); // pointer event for Execute
            ExecuteEvents.Execute(gameObject, pointer, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>
        /// Every saved start time is logged, then the first recording whose startTime matches
        /// exactly is returned, or null if none matches.
        /// </summary>
        private RecorderItem GetRecorderItem(int startTime)
        {
            RecorderItem recorderItem = null;

            if (this.viewModel.savedItems != null)
            {
                foreach (var item in this.viewModel.savedItems)
                {
                    logger.Log(". item startTime: " + item.startTime);
                }

                recorderItem = this.viewModel.savedItems.Find(x => x.startTime == startTime);
            }
            else
            {
                logger.Log(". recorderItem is null");
            }

            return recorderItem;
        }

        /// <summary>
        /// Each file is parsed on its own, so a corrupt one is logged and skipped. A failure to
        /// read the folder is logged as a plain message. Items are appended, so calling this twice
        /// would duplicate them.
        /// </summary>
        private void UpdateSavedItems()
        {
            try
            {
                var texts = this.fileStorageManager.LoadAllTexts(this.RecordsAbsPath);
                foreach (var text in texts)
                {
                    RecorderItem result = null;
                    if (!string.IsNullOrEmpty(text))
                    {
                        try
                        {
                            result = JsonConvert.DeserializeObject<RecorderItem>(text);
                            
                            if (result != null)
                            {
                                this.viewModel.savedItems.Add(result);
                            }
                        }
                        catch
                        {
                            this.logger.LogError(GetType().Name, "RecorderItem cannot be converted!");
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                this.logger.Log(e.Message);
            }
        }

        public void Uninit()
        {
            eventManager.RemoveListener<ClickRecorderEvent>(this.ClickRecorderEventHandler);
        }

        private void ClickRecorderEventHandler(ClickRecorderEvent e)
        {
            // Event types not listed here are ignored.
            switch (e.type)
            {
                case ClickRecorderEventType.RecordClick:
                    this.RecordClick(e.clickedObject);

                    break;

                case ClickRecorderEventType.RecordButtonClicked:
                    this.RecordButtonClickEventHandler();

                    break;

                case ClickRecorderEventType.DeleteRecord:
                    this.DeleteRecordEventHandler(e.recorderItem);

                    break;

                case ClickRecorderEventType.PlayRecord:
                    this.PlayRecordEventHandler(e.recorderItem);

                    break;
            }
        }

        private void DeleteRecordEventHandler(RecorderItem recorderItem)
        {
            // The recording is removed from the list by reference, and its file is deleted by its
            // start-time file name.
            this.viewModel.savedItems.Remove(recorderItem);

            var fileName = this.GetRecordFileName(recorderItem.startTime);
            var filePath = RECORDS_PATH + "/" + fileName;
            this.fileStorageManager.DeleteFile(filePath);
        }

        private void PlayRecordEventHandler(RecorderItem recorderItem)
        {
            this.logger.Log(". viewModel.state: " + this.viewModel.state);

            // Only Idle reacts, so play requests while recording or playing are ignored. The start
            // state, tagged with the recording's start time, is saved as the game state before the
            // reload so the game restarts from it.
            if (this.viewModel.state == ClickRecorderState.Idle)
            {
                this.viewModel.state = ClickRecorderState.Playing;
                recorderItem.startState.clickRecorderModel.currentPlayingItemStartTime = recorderItem.startTime;
                commandExecutor.Execute(new SetPlayingRecordCommand(recorderItem.startState));

                this.storageManager.Save(recorderItem.startState, null);
                this.gameController.ReloadGame(false);
            }
        }

        private void RecordClick(GameObject clickedObject)
        {
            // Clicks are captured only while recording.
            if (this.viewModel.state == ClickRecorderState.Recording && clickedObject != null)
            {
                var gameObject = clickedObject;
                if (gameObject != null)
                {
                    var index = gameObject.transform.GetSiblingIndex();
                    var recordClickItem = GetRecorderClickItem(gameObject.transform);
                    this.viewModel.currentRecordingItem.clickItems.Add(recordClickItem);

                    var otherInfo = string.Empty;
                    // The path is joined root first, for example ">Canvas>Panel>Button".
                    foreach (var p in recordClickItem.parents)
                    {
                        otherInfo += ">" + p.name;
                    }

                    var log = "#Click: " + gameObject.name + " " + this.viewModel.currentRecordingItem.startTime + " : " + otherInfo;
                    logger.Log(log);
                }
            }
        }

        private void RecordButtonClickEventHandler()
        {
            // This toggle moves Playing to Idle, which halts the replay loop, Recording to
            // finished, and Idle to recording.
            if (this.viewModel.state != ClickRecorderState.Playing)
            {
                if (this.viewModel.state == ClickRecorderState.Recording)
                {
                    var fileName = GetRecordFileName(this.viewModel.currentRecordingItem.startTime);
                    var relativePath = RECORDS_PATH + "/" + fileName;
                    // Finishing reads back the start state from the file written when recording
                    // began. If that text is empty, nothing changes and recording continues.
                    var savedStateText = this.fileStorageManager.LoadText(relativePath);
                    if (!string.IsNullOrEmpty(savedStateText))
                    {
                        var savedState = JsonConvert.DeserializeObject<RecorderItem>(savedStateText);
                        if (savedState != null)
                        {
                            viewModel.stopwatch.Reset();
                            viewModel.stopwatch.Stop();
                            this.viewModel.currentRecordingItem.startState = savedState.startState;
                            this.viewModel.currentRecordingItem.endState = this.globalModel.Clone();
                            this.viewModel.currentRecordingItem.endTime = this.timeProvider.Timestamp;

                            this.viewModel.savedItems.Add(viewModel.currentRecordingItem);

                            var json = this.viewModel.currentRecordingItem.ToJson();
                            // This overwrites the start-time file with the full recording under
                            // the same name.
                            this.fileStorageManager.SaveText(fileName, json, this.RecordsAbsPath);

                            this.viewModel.state = ClickRecorderState.Idle;
                        }
                    }
                }
                else
                {
                    // Create recording item
                    this.viewModel.currentRecordingItem = new RecorderItem();
                    // Cloning keeps the snapshot from changing as play continues.
                    this.viewModel.currentRecordingItem.startState = this.globalModel.Clone();
                    this.viewModel.currentRecordingItem.startTime = this.timeProvider.Timestamp;

                    // Save current state
                    var json = this.viewModel.currentRecordingItem.ToJson();
                    var fileName = GetRecordFileName(this.viewModel.currentRecordingItem.startTime);
                    this.fileStorageManager.SaveText(fileName, json, this.RecordsAbsPath);

                    // Change clicker manager to recorder
                    this.viewModel.state = ClickRecorderState.Recording;

                    // Click recorder stopwatch starts
                    this.viewModel.stopwatch = new Stopwatch();
                    // The stopwatch times the gap before the first click, and each click restarts
                    // it.
                    this.viewModel.stopwatch.Start();
                }
            }
            else
            {
                this.viewModel.state = ClickRecorderState.Idle;
            }
        }

        /// <summary>
        /// Walks from the clicked transform up to the root, collecting each name and sibling index,
        /// then reverses the list so the root comes first. For example, Canvas/Panel/Button gives
        /// [Canvas, Panel, Button]. The stopwatch is read and restarted once the root is reached.
        /// </summary>
        private RecorderClickItem GetRecorderClickItem(Transform transform)
        {
            var recorderClickItem = new RecorderClickItem();

            var isLastItem = false;
            var parentTransform = transform;

            while (!isLastItem)
            {
                var sibilingIndex = parentTransform.GetSiblingIndex();
                var parentObjectData = new ParentGameObject();
                parentObjectData.name = parentTransform.name;
                parentObjectData.index = sibilingIndex;

                recorderClickItem.parents.Add(parentObjectData);

                if (parentTransform.parent == null)
                {
                    recorderClickItem.ms = viewModel.stopwatch.ElapsedMilliseconds;
                    viewModel.stopwatch.Reset();
                    viewModel.stopwatch.Start();
                    isLastItem = true;
                }
                else
                {
                    parentTransform = parentTransform.parent;
                }
            }

            recorderClickItem.parents.Reverse();
            return recorderClickItem;
        }

        private string GetRecordFileName(int startTime)
        {
            // A start time of 12345 gives "Record_12345.mz".
            return "Record_" + startTime + ".mz";
        }
    }
}
