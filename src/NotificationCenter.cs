using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Global string-keyed publish/subscribe hub. Callbacks run in the order they were added; a
/// callback may add or remove callbacks while a post runs (the post works on a copy of the list).
/// </summary>
public class NotificationCenter
{
	public delegate void callback(UnityEngine.Object sender);

	static NotificationCenter mgr = new NotificationCenter();

	Dictionary<string, List<callback>> _callbacks = new Dictionary<string, List<callback>>();

	public static NotificationCenter getI
	{
		get
		{
			return mgr;
		}
	}

	public void addCallback(string notificationName, callback callback_in)
	{
		if (!_callbacks.ContainsKey(notificationName))
		{
			_callbacks.Add(notificationName, new List<callback>());
		}
		_callbacks[notificationName].Add(callback_in);
	}

	public void removeCallback(string notificationName, callback callback_in)
	{
		if (_callbacks.ContainsKey(notificationName))
		{
			_callbacks[notificationName].Remove(callback_in);
		}
	}

	/// <summary>
	/// A callback removed by an earlier one during the same post is skipped.
	/// </summary>
	public void postNotification(string notificationName, UnityEngine.Object sender)
	{
		if (!_callbacks.ContainsKey(notificationName))
			return;

		List<callback> current = _callbacks[notificationName];
		foreach (callback c in current.ToArray())
		{
			if (current.Contains(c))
			{
				c(sender);
			}
		}
	}

	/// <summary>
	/// Drops every subscription (the level is being destroyed).
	/// </summary>
	public void flush()
	{
		_callbacks.Clear();
	}
}
