/*
 * Sends load, save and delete requests to a list of ISavedGameStorage providers and joins their
 * asynchronous replies. ForEachProvider starts every provider. When the last one reports that it
 * is finished, it queues the completion on the UI task queue. LoadState collects all fetched
 * records, keeps the newest per storage type and merges those with equal bytes. It then either
 * returns the single survivor or lets the caller pick through a ConflictSolver. The chosen game is
 * then saved to active providers and deleted from inactive ones. Init must supply the provider
 * list before any other call.
 */
namespace Hollywood.Models
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using FenbeVex.Core.Tasks;
	using FenbeVex.IoC;
	using FenbeVex.Pokerist;
	using UnityEngine;

	public class SavedGameStorage2 :
		IDisposable
	{
		/// <summary>
		/// Lets GroupBy treat byte arrays with equal contents as one key.
		/// </summary>
		private class CompareData : IEqualityComparer<byte[]>
		{
			public bool Equals(byte[] x, byte[] y)
			{
				return (x == y) || (x != null && y != null && x.SequenceEqual(y));
			}

			public int GetHashCode(byte[] obj)
			{
				if (obj == null)
				{
					return 0;
				}
				unchecked
				{
					// Folds each byte in as hash*31+byte, with overflow wrapping; {1,2} gives
					// (17*31+1)*31+2 = 16370.
					int hash = 17;
					foreach (var value in obj)
					{
						hash = hash * 31 + value;
					}
					return hash;
				}
			}
		}

		[Inject]
		private ILogger logger;

		[Inject]
		private IUITaskQueue uiQueue;

		private IList<ISavedGameStorage> providers;

		public SavedGameStorage2()
		{}

		public void Init(IList<ISavedGameStorage> providers)
		{
			this.providers = providers;
		}

		public void Dispose()
		{
			IList<ISavedGameStorage> removeProviders = providers;
			providers = null;
			foreach (var provider in removeProviders) {
				provider.Dispose();
			}
		}

		public void LoadState(Action<SavedGameStorage.RemoteSavedGame> onDone, Action<String> onError, Action<SavedGameStorage.ConflictSolver> conflictSolvingCallback)
		{
			logger.Log("[SavedGameStorage2] Loading state...");

			var resultGames = new List<SavedGameStorage.RemoteSavedGame>();
			ForEachProvider(
				(provider, iterationFinished) =>
				{
					provider.FetchRecords(
						games =>
						{
							// The lock keeps appends from replies that arrive at the same time
							// from corrupting the list.
							lock (resultGames)
							{
								resultGames.AddRange(games);
							}
							iterationFinished();
						},
						errorMessage =>
						{
							logger.Log(string.Format("[SavedGameStorage2] Error fetching gmaes from {0}: {1}", provider.GetType().Name, errorMessage));
							// A failed fetch still counts as finished, so the other providers'
							// results are still processed; this provider adds no records.
							iterationFinished();
						}
					);
				},
				() =>
					{
						LogSavedGames(resultGames);
						var games = ReduceTheAmountOfGames(resultGames);
						if (games.Count != resultGames.Count)
						{
							logger.Log(string.Format("[SavedGameStorage2] Reduced saved games count by {0}", resultGames.Count - games.Count));
							LogSavedGames(games);
						}
						// Zero or one record after reduction means there is no conflict; with
						// zero, onDone receives null.
						if (games.Count <= 1)
						{
							if (onDone != null)
							{
								// This takes the single reduced record, if any.
								InUIQueue(onDone)(games.FirstOrDefault());
							}
						}
						else
						{
							// With two or more distinct records the caller chooses. onDone(game)
							// runs only after every provider has saved or deleted, through
							// ForEachProvider's queued completion.
							InUIQueue(conflictSolvingCallback)(new SavedGameStorage.ConflictSolver(games, game =>
							{
								SolveConflict(
									game,
									games,
									() =>
									{
										onDone(game);
									}
								);
							}));
						}
					}
			);
		}

		public void SaveState(byte[] data, string preview, Action onDone, Action<SavedGameStorage.ConflictSolver> conflictSolvingCallback)
		{
			ForEachProvider(
				(provider, iterationFinished) =>
				{
					// Inactive providers are skipped but still count as finished, so the counter
					// can reach zero.
					if (!provider.IsActive)
					{
						iterationFinished();
						return;
					}
					// Errors also count as finished, so onDone runs even if every save failed.
					provider.SaveGame(
						preview,
						data,
						true,
						iterationFinished,
						errorMessage => iterationFinished()
					);
				},
				onDone
			);
		}

		public void Reset(Action onDone)
		{
			ForEachProvider(
				(provider, iterationFinished) => provider.DeleteGame(iterationFinished, errorMessage => iterationFinished()),
				onDone
			);
		}

		private IList<SavedGameStorage.RemoteSavedGame> ReduceTheAmountOfGames(IList<SavedGameStorage.RemoteSavedGame> games)
		{
			// Example: records X(t1,A), X(t2,B) and Y(t3,B). The first pass keeps the newest per
			// type, X(t2,B) and Y(t3,B). The second pass merges them because their bytes are equal
			// and keeps the one typed "local", or else the first one. Records with null data also
			// group together.
			var groupedByType = games.GroupBy(x => x.type).Select(group => group.OrderByDescending(x => x.time).First());
			var groupedByData = groupedByType.GroupBy(x => x.data, new CompareData()).Select(group => group.FirstOrDefault(x => x.type == "local") ?? group.First());
			return groupedByData.ToList();
		}

		private void LogSavedGames(IList<SavedGameStorage.RemoteSavedGame> games)
		{
			logger.Log(string.Format("[SavedGameStorage2] There are {0} saved games found.", games.Count));
			foreach (var game in games)
			{
				logger.Log(string.Format("[SavedGameStorage2] -- {0}: {1} on {2} at {3}", game.type, game.name, game.deviceName, game.time));
			}
		}

		private void SolveConflict(SavedGameStorage.RemoteSavedGame game, IList<SavedGameStorage.RemoteSavedGame> games, Action onDone)
		{
			ForEachProvider(
				(provider, iterationFinished) =>
				{
					if (provider.IsActive)
					{
						provider.SaveGame(
							game.preview,
							game.data,
							true,
							iterationFinished,
							errorMessage => iterationFinished()
						);
					}
					else
					{
						provider.DeleteGame(
							iterationFinished,
							errorMessage => iterationFinished()
						);
					}
				},
				onDone
			);
		}

		private void ForEachProvider(Action<ISavedGameStorage, Action> iteration, Action onDone)
		{
			// itemsLeft is shared by the closure and decremented atomically, and only the call
			// that brings it to zero queues onDone. With no providers the count never reaches zero
			// by decrement, so onDone never runs.
			var itemsLeft = providers.Count;
			var whenCompleteOneIteration = new Action(() =>
			{
				if (Interlocked.Decrement(ref itemsLeft) == 0 && onDone != null)
				{
					InUIQueue(onDone)();
				}
			});
			// A provider may finish inline before the later providers start; this is harmless
			// because the count starts at the full total.
			foreach (var provider in providers)
			{
				iteration(provider, whenCompleteOneIteration);
			}
		}

		private Action InUIQueue(Action action)
		{
			// Calling the returned delegate queues a Task on uiQueue instead of running the action
			// straight away.
			return () => uiQueue.Add(new Task(action));
		}

		private Action<T> InUIQueue<T>(Action<T> action)
		{
			return parameter => uiQueue.Add(new Task(() => action(parameter)));
		}
	}
}
