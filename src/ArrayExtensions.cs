using System.Collections.Generic;

// The game's array helper: ToDynList copies an array into a new List.
public static class ArrayExtensions
{
	public static List<T> ToDynList<T>(this T[] items)
	{
		return new List<T>(items);
	}
}
