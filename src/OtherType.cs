/*
 * Arithmetic operator kinds from None to Divide, plus observable and observer interfaces whose
 * Subscribe returns an IDisposable.
 */
using UnityEngine;
using System;

public enum EOperator
{
    None,
    Plus,
    Minus,
    Multiply,
    Divide,
};
public interface IObservable<T>
{
	IDisposable Subscribe(IObserver<T> observer);
};
public interface IObserver<T>
{
	void OnCompleted();

	void OnError(Exception error);

	void OnNext(T oValue);
};
