/// <summary>
/// Delegate types for events with one typed argument or none.
/// </summary>
public delegate void SingleDelEvent<T>(T value);
public delegate void SingleEvent();
