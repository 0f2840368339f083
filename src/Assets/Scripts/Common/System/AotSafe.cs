using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// AOT環境でも安全に回せる foreach (iOS の AOT 対策)
/// 非ジェネリックなコレクションにも ForEach を付ける
/// </summary>
public static class AotSafe
{
	/// <summary>
	/// 型付きコレクションの各要素に action を実行する
	/// </summary>
	public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
	{
		foreach (T item in new List<T>(source)) {
			action(item);
		}
	}

	/// <summary>
	/// 非ジェネリックなコレクションの各要素を T として action を実行する
	/// </summary>
	public static void ForEach<T>(this IEnumerable source, Action<T> action)
	{
		List<T> items = new List<T>();
		foreach (object item in source) {
			items.Add((T)item);
		}
		items.ForEach(action);
	}

	/// <summary>
	/// 非ジェネリックなコレクションの各要素に action を実行する
	/// </summary>
	public static void ForEach(this IEnumerable source, Action<object> action)
	{
		ForEach<object>(source, action);
	}
}
