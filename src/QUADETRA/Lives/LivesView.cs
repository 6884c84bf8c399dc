/*
 * Draws one lives manager's hearts and countdown text in a UI container. It builds a heart object
 * for each life plus one hidden extra life, repaints them when the manager raises its events, and
 * each frame updates the message and the partly filled heart. Start runs Init before
 * SubscribeEvents because both use the manager Init fetches. OnDisable drops the subscriptions,
 * and OnEnable restores them and rebuilds the hearts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QUADETRA.Lives
{
	public class LivesView : MonoBehaviour
	{
		public LivesIdentifiers managerIdentifier;
		public Sprite fullLifeSprite;
		public Sprite emptyLifeSprite;
		public Sprite extraLifeSprite;
		public LayerMask layer;
		public int lifeSortingOrder;
		public string lifeSortingLayer;
		private Text textObj;
		private RectTransform livesContainerObj;

		private LivesManager manager;

		private List<LivesLife> livesList;
		private LivesLife extraLife;

		private LivesLife currFillingLife;
		private int prevFillingIndex = 0;

		private  int layerIndex;
		private bool init;
		private bool subscribed;
		
		void Awake()
		{
			textObj = transform.FindChild("DisplayText").GetComponent<Text>();
			livesContainerObj = transform.FindChild("LivesContainer").GetComponent<RectTransform>();

			// Converts the mask to a layer number; e.g. a mask value of 256 gives layer 8. The
			// object and all its children are then moved to that layer.
			layerIndex = (int) Mathf.Log(layer.value, 2);
			gameObject.layer = layerIndex;
			foreach (Transform child in gameObject.GetComponentsInChildren<Transform>())
			{
				child.gameObject.layer = layerIndex;
			}
		}
		
		void Start()
		{
			Init();
			SubscribeEvents();
		}

		void OnEnable()
		{
			// Shown again after OnDisable: listen again and catch up on what changed meanwhile.
			if(init && !subscribed)
			{
				SubscribeEvents();
				SetLives();
			}
		}

		void OnDisable()
		{
			UnsubscribeEvents();
		}

		public void Init()
		{
			// SetLives reads the manager, so the lookup must come first; setting init afterwards
			// lets Update and OnEnable act.
			manager = LivesFactory.Get(managerIdentifier);
			SetLives();

			init = true;
		}

		private void SetLives()
		{
			CreateLives();
			ShowLives();

			// The extra heart is built hidden, so it is shown only when the manager holds an extra
			// life ready to use.
			if(manager.CanConsumeExtraLife())
			{
				ShowExtraLife();
			}
		}

		/// <summary>
		/// Rebuilds from scratch: old hearts are destroyed, then maxLives normal hearts plus one
		/// extra heart are spaced by the normal count. E.g. a container 300 wide with 5 lives gives
		/// 60 per heart at -120, -60, 0, 60 and 120, with the extra heart at 180.
		/// </summary>
		private void CreateLives()
		{
			if(livesList != null)
			{
				DestroyLives();
			}

			livesList = new List<LivesLife>();

			int maxLives = manager.GetMaxLivesAmount();

			float lifeContainerWidth = livesContainerObj.sizeDelta.x;

			//Get width of one heart
			float heartOffset = lifeContainerWidth / maxLives;

			//Get starting point to spawn hearts
			float startSpawnPoint = -(lifeContainerWidth / 2) + (heartOffset * 0.5f);

			for(int index = 0; index < maxLives + 1; index++)
			{
				GameObject go = new GameObject();
				go.transform.localScale = Vector3.one;
				go.AddComponent<RectTransform>();
				go.AddComponent<LivesLife>();
				go.layer = layerIndex;
				go.transform.SetParent(livesContainerObj.transform);
				go.transform.localPosition = new Vector3(startSpawnPoint, 0, 0);
				go.name = "Life_" + (index + 1);

				if(index == maxLives)
				{
					// The last object is the extra-life heart, kept out of livesList and hidden
					// until ShowExtraLife.
					go.GetComponent<LivesLife>().InitRenewableLife(LivesLife.LifeType.RewardedVideo, this, layerIndex, lifeSortingOrder, lifeSortingLayer);
					extraLife = go.GetComponent<LivesLife>();
					extraLife.SetRewardedLife(false);
				}
				else
				{
					go.GetComponent<LivesLife>().InitRenewableLife(LivesLife.LifeType.Normal, this, layerIndex, lifeSortingOrder, lifeSortingLayer);
					livesList.Add(go.GetComponent<LivesLife>());
				}

				startSpawnPoint += heartOffset;
			}
		}

		/// <summary>
		/// With the extra life, spacing uses maxLives plus one slots; e.g. 300 wide with 5 lives
		/// gives 50 each, from -125 to 125, with the extra heart last. Without it, only the normal
		/// hearts are respread, and the hidden extra heart stays where it was.
		/// </summary>
		private void RearrangeLives(bool addExtraLife)
		{
			int maxLives = manager.GetMaxLivesAmount();

			if(addExtraLife)
			{
				maxLives += 1;

				float lifeContainerWidth = livesContainerObj.sizeDelta.x;

				//Get width of one heart
				float heartOffset = lifeContainerWidth / maxLives;

				//Get start point to spawn hearts
				float startSpawnPoint = -(lifeContainerWidth / 2) + (heartOffset * 0.5f);

				for(int index = 0; index < maxLives; index++)
				{
					if(index == maxLives - 1)
					{
						extraLife.transform.localPosition = new Vector3(startSpawnPoint, 0, 0);
					}
					else
					{
						livesList[index].transform.localPosition = new Vector3(startSpawnPoint, 0, 0);
					}

					startSpawnPoint += heartOffset;
				}
			}
			else
			{
				float lifeContainerWidth = livesContainerObj.sizeDelta.x;

				//Get width of one heart
				float heartOffset = lifeContainerWidth / maxLives;

				//Get start point to spawn hearts
				float startSpawnPoint = -(lifeContainerWidth / 2) + (heartOffset * 0.5f);

				for(int index = 0; index < maxLives; index++)
				{
					livesList[index].transform.localPosition = new Vector3(startSpawnPoint, 0, 0);

					startSpawnPoint += heartOffset;
				}
			}
		}
		
		private void DestroyLives()
		{
			if(livesList != null)
			{
				foreach(LivesLife life in livesList)
				{
					Destroy(life.gameObject);
				}
			}

			if(extraLife != null)
			{
				Destroy(extraLife.gameObject);
			}

			livesList.Clear();
		}
		
		private void SubscribeEvents()
		{
			subscribed = true;

			// A changed maximum needs the hearts rebuilt; the other events only change which
			// hearts show full or empty.
			manager.onSetLives += SetLives;
			manager.onLivesAdded += ShowLives;
			manager.onLivesConsumed += ShowLives;
			manager.onLivesRefilled += ShowLives;
			manager.onExtraLifeAdded += ShowExtraLife;
			manager.onExtraLifeConsumed += HideExtraLife;
		}
		
		private void UnsubscribeEvents()
		{
			if(!subscribed)
			{
				return;
			}

			subscribed = false;
			
			manager.onSetLives -= SetLives;
			manager.onLivesAdded -= ShowLives;
			manager.onLivesConsumed -= ShowLives;
			manager.onLivesRefilled -= ShowLives;
			manager.onExtraLifeAdded -= ShowExtraLife;
			manager.onExtraLifeConsumed -= HideExtraLife;
		}

		private void ShowLives()
		{
			int currLivesAmount = manager.GetCurrentLives();
			int maxLivesAmount = manager.GetMaxLivesAmount();

			//Set available lives as full lifes
			for(int index = 0; index < currLivesAmount; index++)
			{
				LivesLife life = livesList[index];
				life.SetLife(LivesLife.LifeStatus.Full);
			}

			//Set not available lives as empty lifes
			for(int index = currLivesAmount; index < maxLivesAmount; index++)
			{
				LivesLife life = livesList[index];
				life.SetLife(LivesLife.LifeStatus.Empty);
			}
		}

		private void ShowExtraLife()
		{
			RearrangeLives(true);
			extraLife.SetRewardedLife(true);
		}

		private void HideExtraLife()
		{
			RearrangeLives(false);
			extraLife.SetRewardedLife(false);
		}

		private void DisplayMessage()
		{
			textObj.text = manager.MessageToDisplay();
		}

		/// <summary>
		/// The manager sets fillLifeIndex to the current life count, so it points at the first
		/// empty heart; e.g. 3 of 5 lives fills the fourth heart. An index past the last heart
		/// fills nothing.
		/// </summary>
		private void DisplayFillLife()
		{
			LivesManager.FillLife fillLife = manager.GetPercentageToNextLife();
            
			// When no life is filling, the last filling heart is completed so it is not left
			// partly drawn.
			if(!manager.CanFill())
			{
				if(currFillingLife != null && currFillingLife.GetStatus() != LivesLife.LifeStatus.Full)
				{
					currFillingLife.SetLife(LivesLife.LifeStatus.Full);
				}
				return;
			}

			// If the filling index moved, the old heart is settled. A lower index means a life was
			// used, so it turns empty; a higher one means a life was gained, so it turns full.
			if(currFillingLife != null && livesList.Count > fillLife.fillLifeIndex && currFillingLife != livesList[fillLife.fillLifeIndex])
			{
				if(prevFillingIndex > fillLife.fillLifeIndex && currFillingLife.GetStatus() != LivesLife.LifeStatus.Empty)
				{
					currFillingLife.SetLife(LivesLife.LifeStatus.Empty);
				}
				else if(prevFillingIndex < fillLife.fillLifeIndex && currFillingLife.GetStatus() != LivesLife.LifeStatus.Full)
				{
					currFillingLife.SetLife(LivesLife.LifeStatus.Full);
				}
			}

			if(livesList.Count > fillLife.fillLifeIndex)
			{
				currFillingLife = livesList[fillLife.fillLifeIndex];
				currFillingLife.FillLife(fillLife.fillLifePercentage);
				prevFillingIndex = fillLife.fillLifeIndex;
			}
		}

		public void SetVisibility()
		{
            // Toggling active runs OnDisable or OnEnable, which drop or restore the event
            // subscriptions.
            gameObject.SetActive(!gameObject.activeSelf);
		}

		void Update()
		{
			if(!init)
				return;
			
			DisplayMessage();
			DisplayFillLife();
		}
	}
}
