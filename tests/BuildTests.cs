using QUADETRA.QUADETRAYosh;
using UnityEngine;
using Xunit;

// The game's tuning values come from the shipped GameParameters table through GateReleaseManager and Yosh.
public class BuildTests : GameTest
{
	[Fact]
	public void GamePlayDataReadsTheParameterTableAndFallsBackOnABadRow()
	{
		StartToMenu();
		Assert.Equal(274, GameObject.Find("GameScripts").GetComponent<GamePlayData>().gameParams.waterHeight);
		try
		{
			Yosh.Instance.Connection.Execute("UPDATE GameParameters SET Value = ? WHERE Name = ?", "300", "WaterHeight");
			Assert.Equal(300, new GameObject("Read").AddComponent<GamePlayData>().gameParams.waterHeight);

			Yosh.Instance.Connection.Execute("UPDATE GameParameters SET Value = ? WHERE Name = ?", "lots", "ScoreForDrop");
			GamePlayData fallback = new GameObject("Fallback").AddComponent<GamePlayData>();
			Assert.Equal(274, fallback.gameParams.waterHeight);
			Assert.Equal(3, fallback.gameParams.scoreForDrop);
			Assert.Contains("Error retrieving game parameter", Log);
		}
		finally
		{
			Yosh.Instance.Connection.Execute("UPDATE GameParameters SET Value = ? WHERE Name = ?", "274", "WaterHeight");
			Yosh.Instance.Connection.Execute("UPDATE GameParameters SET Value = ? WHERE Name = ?", "3", "ScoreForDrop");
		}
	}
}
