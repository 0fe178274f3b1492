using UnityEngine;
using FenbeVex.Utilities;
using FenbeVex.SceneSystem;
using FenbeVex.IoC.MCVS;
using FenbeVex.UI;
using FenbeVex.LocationSystem;
using FenbeVex.IoC.Events;
using FenbeVex.IoC;
using FenbeVex.Utilities.Tweening;
using FenbeVex.Game.Events;
using Hollywood.Views.LocationSystem;
using System;
using FenbeVex.Game.ApplicationModels;
using FenbeVex.Patterns;
using FenbeVex.Common.Parallax;
using Hollywood.Configs;
using FenbeVex.Common;

namespace Hollywood.Managers
{

    public class SimpleBounds
    {
        public float left;
        public float right;
    }

	public class CameraManager : ISingleton, Injectable, IManager, ICameraManager
	{
        [Inject] private ITween tween;
		[Inject] private IEventManager eventManager;
		[Inject] private ITimeProvider timeProvider;
		[Inject] private GlobalViewModel viewModel;
		[Inject] private IScenesManager scenesManager;
		[Inject] private PopUpManager popupManager;
		[Inject] private Config config;
        [Inject] private AspectRatioUtils aspectRatioUtils;

        private float _leftInset;
        private float _rightInset;
		private float zoomYPosition;

		public event System.Action OnCenterPositionComplete;

		float zoomSize = 270;
		float zoomOutSpeed = 200;
		float zoomInSpeed = 30;

		private float cameraInitYPos;

		private Camera cam;

		private SwipeManager swipeManager;
		private bool ZOOM_ENABLED = false;

		private float initCamSize;
		private Vector3 dialogPosition;

		private Rect bounds;

		private float startX,startY;
		private float startZoom,finalX;

		float swipeSpeed = 15;
		float panSpeed = 525;
		float minDistanceForPanning = 200;
		float maxPanTime = 3f;
		float timeToMove;
		float elapsedTime;

		string curSceneName;

		public float leftInset
		{
			get{ return _leftInset; }
			set{ _leftInset = value; updateInset(); }	
		}

		public float rightInset
		{
			get{ return _rightInset; }
			set{ _rightInset = value; updateInset(); }	
		}

		public Camera Cam {
			get {
				if (cam == null) {
					cam = this.Resolve<CameraView> ().GetComponent<Camera> ();
				}
				return cam;
			}
		}

		public Vector3 Position
		{
			get { return cam.transform.position; }
			set { 
				float v = GetBoundsPositionX(value.x);
				Cam.transform.position = new Vector3(v, cameraInitYPos, cam.transform.position.z);
			}
		}

		private CameraStartView cameraStartView;
		private float _pixelsToWorld = 0f;
		private float _screenPositionClicked = 0f;
		private Vector3 _cameraPositionBeforeDrag;
		private int screenWidth = 0;

		bool drag = false;
		bool dragLeft = false;

		float dragStartX = 0f;
		float dragEndX = 0f;
		float dragDistance = 0f;

		float dragTimeStart = 0f;
		float dragTimeEnd = 0f;

		const float DRAG_MINDISTANCE = 100f;
		const float DRAG_MAXTIMEDIFF = 0.18f;
		const float DRAG_DISTANCE_REDUCE_FACTOR = 0.2f;

		public void Init()
		{
			cameraInitYPos = this.Cam.transform.position.y;
			screenWidth = Screen.width;

			swipeManager = new SwipeManager();
			swipeManager.Inject();
			swipeManager.Init();
			swipeManager.onDragging += onDraggingHandler;
			swipeManager.onDragStarted += onDragStartedHandler;
			swipeManager.onDragEnded += OnDragEnded;

			timeProvider.OnTickUpdate += CameraMovementFadeOut;

			viewModel.CameraIsMoving = false;

			timeProvider.OnTickUpdate+=OnTickUpdate;
			eventManager.AddListener<GameObjectEvent>(GameObjectEventHandler);
			swipeSpeed = config.Game.camera.cameraSwipeSpeed;
			panSpeed = config.Game.camera.cameraPanSpeed;
			maxPanTime = config.Game.camera.cameraMaxPanTime;
            if (aspectRatioUtils.IsIPad) {
                minDistanceForPanning = config.Game.camera.cameraMinDistanceForPanningIPad;
            } else {
                minDistanceForPanning = config.Game.camera.cameraMinDistanceForPanningIPhone;
            }
		}

		public void Uninit()
		{
			
			if (swipeManager != null) {
				swipeManager.onDragging -= onDraggingHandler;
				swipeManager.onDragStarted -= onDragStartedHandler;
				swipeManager.onDragEnded -= OnDragEnded;
                swipeManager = null;
			}

			if (timeProvider != null) {
				timeProvider.OnTickUpdate -= OnTickUpdate;
				timeProvider.OnTickUpdate -= CameraMovementFadeOut;
			}
		}

		public void UpdateSwipeLocked() {
			if((viewModel.ActiveConversationView != null && viewModel.ActiveConversationView.Active) 
				|| (viewModel.quests.ConversationShown && scenesManager.CurrentSceneMode == SceneMode.Normal)
				|| popupManager.PopupActive
				|| !viewModel.CanSwipeCamera)
			{
				swipeManager.CanSwipe = false;
			}
			else
			{
				swipeManager.CanSwipe = true;
			}
		}

		public float GetBoundsPositionX(float value)
		{
			float halfCamWidth = cam.GetHorizontalOrthographicSize();
			float min = bounds.x - (bounds.width / 2) + halfCamWidth - _leftInset;
			float max = bounds.x + (bounds.width / 2) - halfCamWidth + _rightInset;
			float val = value;

			val = Math.Min(Math.Max(value, min), max);
			return val;
		}

		public float GetBoundsPositionXGlobal(float value)
		{
			float halfCamWidth = cam.GetHorizontalOrthographicSize();
			float min = bounds.x - (bounds.width / 2) - _leftInset;
			float max = bounds.x + (bounds.width / 2) - halfCamWidth + _rightInset;
			float val = value;

			val = Math.Min(Math.Max(value, min), max);
			return val;
		}

		public float GetBoundsPositionY(float value)
		{
			float cameraSize = cam.orthographicSize;
			float max = cam.transform.position.y + cameraSize;
			float min = cam.transform.position.y - cameraSize;
			float val = value;

			val = Math.Min(Math.Max(value, min), max);
			return val;
		}

		public void SetZoomParameters(float cameraZoomSize, float cameraZoomYPosition)
		{
			zoomSize = cameraZoomSize;
			if(ZOOM_ENABLED)
				zoomYPosition = cameraZoomYPosition;
		}

		public void CheckForNewPosition(float targetPositionX, int targetWidth)
		{
            if (viewModel == null) {
                return;
            }
			int halfScreenWidth = screenWidth/2;
            float cameraPos = Position.x;
            float distance = cameraPos - targetPositionX;
            if (!viewModel.CameraIsMoving && Mathf.Abs(distance) > halfScreenWidth - targetWidth)
			{
				TweenCameraTo(new Vector3(targetPositionX, Position.y, Position.z));
			}
		}

		public void MoveCameraTo(float positionX)
		{
			Position = new Vector3 (positionX, Position.y, Position.z);
		}

		public void TweenCameraTo(float tweenPositionX, bool checkForDistance=true, System.Action completeAction=null)
		{
			if (cam == null) return;

			Vector3 target = new Vector3(tweenPositionX, cam.transform.position.y, cam.transform.position.z);
			TweenCameraTo (target, checkForDistance, completeAction);
		}

		public SimpleBounds SimpleBounds
		{
			get {
				float min,max;

				float halfCamWidth = cam.GetHorizontalOrthographicSize(this.zoomSize);
				min = bounds.x - (bounds.width / 2) + halfCamWidth - this._leftInset;
				max = bounds.x + (bounds.width / 2) - halfCamWidth + this._rightInset;

				return new SimpleBounds () { left = min, right = max };
			}
		}

		public void TweenCameraTo(Vector3 tweenPosition, bool checkForDistance=true, System.Action completeAction=null)
        {
            if (cam == null) return;

            SimpleBounds b = this.SimpleBounds;

			startX = Position.x;
			startZoom = cam.orthographicSize;

			timeToMove = Math.Abs(startX - tweenPosition.x)/swipeSpeed/zoomInSpeed;

			finalX = Math.Min(Math.Max(tweenPosition.x, b.left), b.right);


			float distanceToMove = Mathf.Abs(startX - finalX);


			viewModel.CameraIsMoving = true;
			bool autoCam = true;

			if (checkForDistance)
			{
				if(ZOOM_ENABLED)
					autoCam = Mathf.Abs(cam.orthographicSize - zoomSize) > 0.5f || distanceToMove > minDistanceForPanning;
				else
					autoCam = distanceToMove > minDistanceForPanning;
			}

			if(autoCam)
			{
				elapsedTime = 0;

				dialogPosition = new Vector3 (finalX,tweenPosition.y, tweenPosition.z);
				swipeManager.Lock();

				TweenTask[] tasks = new TweenTask[] {
					new TweenTask(startX, dialogPosition.x, (x)=>{Position = new Vector3(x, startY, Position.z);}),
				};

				float moveDistance = Mathf.Abs(dialogPosition.x - startX);
				float moveTime = (!viewModel.fastBot) ? (moveDistance / panSpeed) : (0f);
				moveTime = Mathf.Clamp(moveTime, 0f, maxPanTime);

				// TWEEN CHANGE: START MOVE SEQUENCE
				tween.Move(
					tasks, 
					moveTime, 
					TweenType.easeInOutQuad,
					()=>{
						if(completeAction != null)
							completeAction.Dispatch();
						OnMoveCompleted();
					});
			}
			else
			{
				Position = new Vector3(Position.x, Position.y, Position.z);
				viewModel.CameraIsMoving = false;
				if(completeAction != null)
					completeAction.Dispatch();
				OnCenterPositionComplete.Dispatch();
			}
		}

		public void ResetPosition()
		{
			if (cam == null) return;

			float halfCamWidth = bounds.x - (bounds.width / 2) + cam.GetHorizontalOrthographicSize(initCamSize);
			float halfCamWidth2 = bounds.x + (bounds.width / 2) - cam.GetHorizontalOrthographicSize(initCamSize);

			startX = cam.transform.position.x;
			startZoom = cam.orthographicSize;
			timeToMove = Math.Abs (initCamSize - startZoom) / zoomOutSpeed;

			finalX = Math.Min(Math.Max(startX, halfCamWidth), halfCamWidth2);

			elapsedTime = 0;

			swipeManager.Unlock();
		}

		public void HandleSceneOpen()
		{
			swipeManager.Lock();
		}

		public void HandleSceneLoaded(SceneSwitchParams para)
		{
            if (para.fromSameSceneTransition) {
                var parallcamera = cam.GetComponent<ParallaxCamera>();
                parallcamera.MoveParallaxAfterTransition();
                return;
            }


            bounds = para.sceneBounds;

            if (initCamSize == 0) {
                initCamSize = cam.orthographicSize;
                zoomYPosition = cam.transform.localPosition.y;
            }

            swipeManager.Unlock ();

            var parallax = cam.GetComponent<ParallaxCamera> ();
            parallax.Reset ();

			if(para.door != null)
			{
				MoveCameraToDoor(para.door, true);
			}
			else
			{
				LocationConfig locationConfig = config.Locations.GetLocationConfig(para.sceneName);
				if(locationConfig.outdoor)
				{
					DoorView[] doors = MonoBehaviour.FindObjectsOfType<DoorView>();

					foreach(DoorView door in doors)
					{
						if(door.Location != null && door.Location.SceneName == curSceneName)
						{
							float doorPosition  = door.transform.position.x;
							float doorWidth = door.GetComponent<RectTransform>().rect.width;
							if(Position.x < doorPosition)
								doorWidth = -2*doorWidth;
							cameraStartView.UpdateXPosition(doorPosition + doorWidth);
							break;
						}
					}
				}
			}
					
			curSceneName = para.sceneName;

			if(startY < 0.01f)
				startY = Position.y;
			
			//If we restart level dont mess with the camera
			if(cameraStartView != null && cam != null)
			{

				Position = new Vector3(
					cameraStartView.transform.position.x,
					Position.y,
					Position.z);
			}

			#if !UNITY_PLAYERPRISTINE
			if(cam != null)
			{
				// 1. transform a world point to a screen
				var posInWorld = cam.transform.position;
				Vector3 pointOne = cam.ScreenToWorldPoint(new Vector3(1, 0, posInWorld.z));
				Vector3 pointTwo = cam.ScreenToWorldPoint(new Vector3(2, 0, posInWorld.z));
				_pixelsToWorld = pointTwo.x - pointOne.x;
			}
			#endif
		}

		public void MoveCameraToDoor(LocationConfig door, bool moveCharacter)
		{
			swipeManager.Unlock ();

			Vector3 targetPos = Position;

				DoorView[] doors = MonoBehaviour.FindObjectsOfType<DoorView>();
				if(doors != null)
				{
					var doorView = doors.Find(x => x.Location != null && x.Location.id == door.id);

					if(doorView != null)
					{
					    targetPos.x = doorView.transform.position.x;
						UpdateCameraStartViewPosition(targetPos.x);
						Position = new Vector3(targetPos.x, Position.y, Position.z);
					}
				}	
		}

		public void UpdateCameraStartViewPosition(float xPos)
		{
			if(cameraStartView != null && cameraStartView.gameObject != null)
			{
				cameraStartView.UpdateXPosition(xPos);
			}
		}

		private void onDragStartedHandler(float x)
		{
			_screenPositionClicked = x;
			dragStartX = x;
			dragTimeStart = UnityEngine.Time.time;
			Vector3 cameraPosition = cam.transform.position;
			_cameraPositionBeforeDrag = cameraPosition;
		}
		
		private void onDraggingHandler(float x)
		{
			float xDiff = (_screenPositionClicked - x) * _pixelsToWorld;
			Position = new Vector3(_cameraPositionBeforeDrag.x + xDiff, _cameraPositionBeforeDrag.y, _cameraPositionBeforeDrag.z);
		}

		private void OnDragEnded(float x)
		{
			dragEndX = x;

			dragTimeEnd = UnityEngine.Time.time;

			float diffTime = Math.Abs(dragTimeStart - dragTimeEnd);

			dragDistance = 0.5f * Math.Abs(dragEndX - dragStartX);

			if (dragDistance > DRAG_MINDISTANCE && diffTime < DRAG_MAXTIMEDIFF)
			{
				dragLeft = dragStartX < dragEndX;
				drag = true;
			}
			else
			{
				drag = false;
			}
		}

		private void CameraMovementFadeOut(float x)
		{
			if (drag)
			{
				if (dragLeft)
				{
					Position = new Vector3(Position.x - dragDistance, Position.y, Position.z);
				}
				else
				{
					Position = new Vector3(Position.x + dragDistance, Position.y, Position.z);
				}

				dragDistance -= dragDistance * DRAG_DISTANCE_REDUCE_FACTOR;

				if (dragDistance < 1.5f)
				{
					drag = false;
				}
			}
			else
			{
				return;
			}
		}

		#region EventHandlers
		private void GameObjectEventHandler(GameObjectEvent e)
		{
			if(e.type == typeof(CameraStartView))
			{
				cameraStartView = e.transform.GetComponent<CameraStartView>();
			}
		}

		private void OnTickUpdate( float deltaTime)
		{
			UpdateSwipeLocked();
		}

		private void OnMoveCompleted()
		{
			if(ZOOM_ENABLED)
				cam.orthographicSize = zoomSize;
			Position = new Vector3(dialogPosition.x,zoomYPosition,Position.z);
			viewModel.CameraIsMoving = false;

			OnCenterPositionComplete.Dispatch();
		}

		private void ProcessZoomOut(float deltaTime)
		{
			elapsedTime += deltaTime;
			
			float perc = elapsedTime/timeToMove;

			Vector3 pos = Position;
			if(perc <= 1f)
			{
				if(ZOOM_ENABLED)
					cam.orthographicSize = Mathf.Lerp(startZoom, initCamSize,perc);
				
				Position = new Vector3(Mathf.Lerp(startX,finalX,perc),startY,pos.z);
			}
			else if(ZOOM_ENABLED)
			{
				cam.orthographicSize = initCamSize;
			}
		}

		private void ProcessMoveCamera(float deltaTime)
		{
			elapsedTime += deltaTime;
			
			float perc = elapsedTime/timeToMove;

			Vector3 pos = Position;
			if(perc <= 1f)
			{
				if(ZOOM_ENABLED)
					cam.orthographicSize = Mathf.Lerp(startZoom,zoomSize,perc);
				Position = new Vector3(Mathf.Lerp(startX,dialogPosition.x,perc),startY,pos.z);
			}
            else
			{
				if(ZOOM_ENABLED)
					cam.orthographicSize = zoomSize;
				Position = new Vector3(dialogPosition.x,zoomYPosition,pos.z);
				viewModel.CameraIsMoving = false;
				OnCenterPositionComplete.Dispatch();
			}
		}
		#endregion

		private void updateInset()
		{
			Position = Position;
		}
	}
}
