// Stand-in for Easy Save 2's ES2Writer and ES2Reader: a writer keeps the values written, in order; a reader made
// from it gives them back in the same order.
using System.Collections.Generic;

public class ES2Writer
{
	internal readonly List<object> values = new List<object>();

	public void Write<T>(T param) { values.Add(param); }
}

public class ES2Reader
{
	readonly List<object> values;
	int position;

	public ES2Reader(ES2Writer writer) { values = writer.values; }

	public T Read<T>() { return (T)values[position++]; }
}
