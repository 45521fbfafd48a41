/// <summary>
/// A callback that takes one value of type T and returns nothing.
/// </summary>
public delegate void GenericDelegate<T>(T value);
