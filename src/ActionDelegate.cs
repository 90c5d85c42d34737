/// <summary>
/// Void callbacks taking three to six generic arguments; they share one name because their
/// type-parameter counts differ.
/// </summary>
public delegate void ActionDelegate<T, U, W> (T input1, U input2, W input3);

public delegate void ActionDelegate<T, U, W, X> (T input1, U input2, W input3, X input4);

public delegate void ActionDelegate<T, U, W, X, Y> (T input1, U input2, W input3, X input4, Y input5);

public delegate void ActionDelegate<T, U, W, X, Y, Z> (T input1, U input2, W input3, X input4, Y input5, Z input6);
