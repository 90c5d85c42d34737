/// <summary>
/// Generic one-argument converter that maps an input of one type to an output of another.
/// </summary>
public delegate TOutput ConvertDelegate<TInput, TOutput>(TInput input);
