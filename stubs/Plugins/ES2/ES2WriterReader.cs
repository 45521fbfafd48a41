// Stand-in for Easy Save 2's ES2Writer and ES2Reader: a writer made by Create(identifier) keeps the values written, in
// order, and Save() stores them under that identifier (as a JSON array, in ES2's files); a reader made by
// Create(identifier) gives them back in the same order. A Vector3 is kept as [x, y, z].
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public class ES2Writer : IDisposable
{
	readonly string identifier;
	readonly JsonArray values = new JsonArray();

	ES2Writer(string identifier) { this.identifier = identifier; }

	public static ES2Writer Create(string identifier) { return new ES2Writer(identifier); }

	public void Write<T>(T param)
	{
		values.Add(param is Vector3 v ? new JsonArray(v.x, v.y, v.z) : JsonSerializer.SerializeToNode(param));
	}

	public void Save() { ES2.Write(identifier, values.DeepClone()); }

	public void Dispose() { }
}

public class ES2Reader : IDisposable
{
	readonly JsonArray values;
	int position;

	ES2Reader(JsonArray values) { this.values = values; }

	public static ES2Reader Create(string identifier) { return new ES2Reader(ES2.Read(identifier).AsArray()); }

	public T Read<T>()
	{
		JsonNode node = values[position++];
		if (typeof(T) == typeof(Vector3))
			return (T)(object)new Vector3((float)node[0], (float)node[1], (float)node[2]);
		return node.Deserialize<T>();
	}

	public void Dispose() { }
}
