/*
 * Checks that GamePlayData takes its tuning values from the GameParameters table read through
 * Yosh's connection. Each check adds GamePlayData to a new GameObject after the table has been
 * edited, so the values come from the table as it stands then. The finally block puts back the
 * edited rows and re-adds the deleted one.
 */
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
		// The table as shipped gives a water height of 274.
		Assert.Equal(274, GameObject.Find("GameScripts").GetComponent<GamePlayData>().gameParams.waterHeight);
		try
		{
			Yosh.Instance.Connection.Execute("UPDATE GameParameters SET Value = ? WHERE Name = ?", "300", "WaterHeight");
			Assert.Equal(300, new GameObject("Read").AddComponent<GamePlayData>().gameParams.waterHeight);
			// A row missing from the table keeps that value's default.
			Yosh.Instance.Connection.Execute("DELETE FROM GameParameters WHERE Name = ?", "DropFallSpeed");
			Assert.Equal(300, new GameObject("Missing").AddComponent<GamePlayData>().gameParams.dropFallSpeed);

			// One value that cannot be parsed throws away every value read from the table.
			// WaterHeight, still 300 in the table, reads as 274, and ScoreForDrop reads as 3, and
			// the error is logged.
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
			// INSERT OR IGNORE re-adds the deleted row and leaves it alone if it is already there.
			Yosh.Instance.Connection.Execute("INSERT OR IGNORE INTO GameParameters (Name, Value) VALUES (?, ?)", "DropFallSpeed", "300");
		}
	}
}
