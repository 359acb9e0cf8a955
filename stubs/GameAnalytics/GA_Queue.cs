// Stand-in for the GameAnalytics SDK's event queue: events stay in memory (nothing is sent), in
// the order they were added.
using System.Collections;
using System.Collections.Generic;

public class GA_Queue
{
	public class Item
	{
		public GA_Submit.CategoryType category;
		public Hashtable parameters;
	}

	public static List<Item> items = new List<Item>();

	// Nothing is sent, so events are not stacked either.
	public static void AddItem(Hashtable parameters, GA_Submit.CategoryType category, bool stack)
	{
		Item item = new Item();
		item.category = category;
		item.parameters = parameters;
		items.Add(item);
	}
}

public class GA_Submit
{
	public enum CategoryType
	{
		GA_User,
		GA_Event,
	}
}
