// Stand-in for NGUI 2.x: BetterList<T>, NGUI's growable list (here a thin wrapper over List<T>).
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T> {
	readonly List<T> items = new List<T>();

	public int size { get { return items.Count; } }

	public T this[int i] {
		get { return items[i]; }
		set { items[i] = value; }
	}

	public void Add(T item) { items.Add(item); }

	public bool Contains(T item) { return items.Contains(item); }

	public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }

	IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
}
