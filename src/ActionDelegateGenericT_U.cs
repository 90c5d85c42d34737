/// <summary>
/// Generic callback that takes two inputs of types T and U and returns nothing.
/// </summary>
public delegate void ActionDelegate<T, U>(T input1, U input2);
