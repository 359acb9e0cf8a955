// Stand-in for the GameAnalytics SDK's entry point: design events go into GA_Queue in memory and
// nothing is sent.
using System.Collections;
using UnityEngine;

public static class GA
{
	public static GA_API API = new GA_API();

	public static void LogWarning(string message)
	{
		Debug.LogWarning(message);
	}
}

public class GA_API
{
	public GA_Design Design = new GA_Design();
}

public class GA_Design
{
	public void NewEvent(string eventName)
	{
		CreateNewEvent(eventName, null, null);
	}

	public void NewEvent(string eventName, float value)
	{
		CreateNewEvent(eventName, value, null);
	}

	public void NewEvent(string eventName, float? value, Vector3 position)
	{
		CreateNewEvent(eventName, value, position);
	}

	private void CreateNewEvent(string eventName, float? value, Vector3? position)
	{
		Hashtable parameters = new Hashtable();
		parameters.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.EventID], eventName);
		if (value != null)
		{
			parameters.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Value], value.Value);
		}
		if (position != null)
		{
			parameters.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.X], position.Value.x);
			parameters.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Y], position.Value.y);
			parameters.Add(GA_ServerFieldTypes.Fields[GA_ServerFieldTypes.FieldType.Z], position.Value.z);
		}
		GA_Queue.AddItem(parameters, GA_Submit.CategoryType.GA_Event, true);
	}
}
