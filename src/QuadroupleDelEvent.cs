/*
 * Generic delegate types for events that carry two, three or four typed arguments.
 */
using UnityEngine;

public delegate void DubbleDelEvent<T, U>(T value, U value2);
public delegate void TrippleDelEvent<T, U, I>(T value, U value2, I value3);
public delegate void QuadroupleDelEvent<T, U, I, K>(T value, U value2, I value3, K value4);
