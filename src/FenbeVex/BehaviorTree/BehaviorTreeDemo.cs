/*
 * Scene script that drives a BehaviorTreeCanavs from three buttons. Awake sets up an IoC container
 * and registers CoroutineExecutor as a singleton before Start builds the tree and injects and
 * initializes its nodes. The buttons then start the tree, stop it, or reapply the serialized
 * delay.
 */
using NodeEditorFramework;
using UnityEngine;
using UnityEngine.UI;
using FenbeVex.IoC;
using FenbeVex.Utilities;

namespace FenbeVex.BehaviorTree
{
	public class BehaviorTreeDemo : MonoBehaviour
	{
		[SerializeField]
		private LegacyNodeCanvas nodeCanvas;

		[SerializeField]
		private Button startButton;

		[SerializeField]
		private Button stopButton;

		[SerializeField]
		private Button updateButton;

		private BehaviorTreeCanavs behaviorTreeCanavs;

		[SerializeField]
		private float behaviorTreeDelay = 0.5f;

		private void Awake()
		{
			var ioc = new IoC.IoC1();
			ioc.SetContainer();
			ioc.RegisterSingelton<CoroutineExecutor, CoroutineExecutor>(true);
		}

		private void Start()
		{
			startButton.onClick.AddListener(StartButtonClicked);
			stopButton.onClick.AddListener(StopButtonClicked);
			updateButton.onClick.AddListener(UpdateButtonClicked);

			behaviorTreeCanavs = new BehaviorTreeCanavs();
			behaviorTreeCanavs.Delay = behaviorTreeDelay;
			behaviorTreeCanavs.Init(nodeCanvas);
		}

		/// <summary>
		/// Removes every listener on the three buttons, including any added elsewhere.
		/// </summary>
		private void OnDestroy()
		{
			startButton.onClick.RemoveAllListeners();
			stopButton.onClick.RemoveAllListeners();
			updateButton.onClick.RemoveAllListeners();
		}

		private void StartButtonClicked()
		{
			behaviorTreeCanavs.Start();
		}

		private void StopButtonClicked()
		{
			behaviorTreeCanavs.Stop();
		}

		private void UpdateButtonClicked()
		{
			// Waits that begin after this use the new delay, and the next Start copies it into the
			// nodes.
			behaviorTreeCanavs.Delay = behaviorTreeDelay;
		}
	}
}
