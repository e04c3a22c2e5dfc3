/*
 * An enumerator-style request that reports completion and the exception it ended with, if any.
 */
using System;
using System.Collections;

namespace BelmeZa.CommonInterface.GameAsset
{
	public interface IRequest : IEnumerator
	{
		bool Completed { get; }
		
		Exception Exception { get; }
	}
}
