/*
 * Picks random horizontal spawn positions from 101 slots spread across the screen width. It leaves
 * out the edge slots and slots near recent picks. Awake reads the buffer width and block duration
 * from GamePlayData and fills the slot table. Each GetSpawnPoint call ages the earlier picks and
 * drops those that have expired.
 */
using UnityEngine;
using System.Collections.Generic;

public class PositionGenerator : MonoBehaviour {

	float[] spawnPositions;

	public int bufferPrecent = 5;
	List<int> validChoices;

	List<SpawnPoint> blockList;

	Vector3 winSize;

	public int blockTimer =2;

	public struct SpawnPoint
	{
		public int pointIndex;
		public int blockCounter;
	}
	 	

	void Awake()
	{
		GamePlayData.InGameParametes gameParams = GameObject.FindGameObjectWithTag ("GameScripts").GetComponent<GamePlayData> ().gameParams;

		bufferPrecent = gameParams.dropBufferPercent;
		blockTimer = gameParams.dropBufferBlockTimer;
		winSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		spawnPositions = new float[101];
		initGenerator ();
	}
	public void initGenerator()
	{
		blockList = new List<SpawnPoint> ();
		// Slot i sits at (i+1)*offset - winSize.x. With winSize.x 5.1, the offset is 0.1, so slot
		// 0 is -5.0, slot 50 is 0 and slot 100 is 5.0.
		float offset = winSize.x / 51;
		for(int index=0;index<=100;index++)
		{
			spawnPositions[index] =  (index+1)*offset-winSize.x;
			if(index==50)
				spawnPositions[index] =  0;
		}
	}
	public float GetSpawnPoint()
	{
		validChoices = new List<int> ();
		for(int index=0;index<=100;index++)
		{
			validChoices.Add(index);
		}
		// Slots 0 to 5 and 95 to 100 are never offered, which leaves 89 slots, 6 to 94.
		for(int index=0;index<=5;index++)
		{
			validChoices.Remove(index);
		}
		for(int index=95;index<=100;index++)
		{
			validChoices.Remove(index);
		}
		List<SpawnPoint> newBlockList = new List<SpawnPoint> ();
		for(int counter=0;counter<blockList.Count;counter++)
		{
			SpawnPoint blocked = blockList[counter];
			blocked.blockCounter++;
			// A pick starts at 0, so with blockTimer 2 it blocks the next two calls and is dropped
			// on the third. Pick 40 with a buffer of 5 blocks slots 35 to 45.
			if(blocked.blockCounter<=blockTimer)
			{
				newBlockList.Add(blocked);
				for(int counterValidPoints = blocked.pointIndex-bufferPrecent;counterValidPoints<=blocked.pointIndex+bufferPrecent;counterValidPoints++)
				{
					int indexToRemove = validChoices.IndexOf(counterValidPoints);
					if(indexToRemove!=-1)
						validChoices.RemoveAt(indexToRemove);
				}
			}
		}
		blockList = newBlockList;

		if(validChoices.Count>0)
		{
			int randomIndex = Random.Range(0,validChoices.Count);
			SpawnPoint pick = new SpawnPoint ();
			pick.blockCounter = 0;
			pick.pointIndex = validChoices[randomIndex];
			blockList.Add(pick);
			return spawnPositions[pick.pointIndex];
		}
		// Value returned when every slot is blocked.
		return 99999;
	}

}
