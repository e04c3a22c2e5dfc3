/*
 * Declares coroutine object generation plus start and stop test calls.
 */
using System;
using System.Collections;

namespace BelmeZa
{
    public interface IQualityTester
    {
        IEnumerator GenerateObjects(Action<float> a_TimeToProcess);
        void StartTest();
        void StopTest();
    }
}
