// Stand-in for NGUI 2.x: BetterList<T>, NGUI's growable list (here a thin wrapper over List<T>).
using System.Collections.Generic;

public class BetterList<T> {
	readonly List<T> items = new List<T>();

	public void Add(T item) { items.Add(item); }

	public bool Contains(T item) { return items.Contains(item); }
}
