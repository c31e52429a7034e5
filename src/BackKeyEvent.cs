using System;
using System.Collections.Generic;

/// <summary>
/// The back key's handlers, the last registered on top. Each open panel registers its close
/// action and unregisters it when it goes away.
/// </summary>
public static class BackKeyEvent
{
	private static List<Action> handlers = new List<Action>();

	public static void Register(Action handler)
	{
		handlers.Remove(handler);
		handlers.Add(handler);
	}

	public static void UnRegister(Action handler)
	{
		handlers.Remove(handler);
	}

	/// <summary>
	/// Runs the top handler and returns true, or returns false when none is registered. The
	/// handler stays registered until its panel unregisters it.
	/// </summary>
	public static bool Back()
	{
		if (handlers.Count == 0) {
			return false;
		}
		handlers[handlers.Count - 1]();
		return true;
	}

	public static void Clear()
	{
		handlers.Clear();
	}
}
