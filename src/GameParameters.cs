/*
 * Database row holding one named parameter value, keyed by its unique Name.
 */
using SQLite4Unity3d;
using UnityEngine;

public class GameParameters  {

	[PrimaryKey]
	public string Name{get;set;}
	public string Value{get;set;}

	public override string ToString()
	{
		return string.Format("[GameParameters: Name={0}, Value={1}]", Name, Value);
	}
}
