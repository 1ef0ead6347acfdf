/*
 * Outcome of one step in a process chain: its position and name, timing, success, whether the
 * chain may continue, and any exception and messages. The sync controllers set Index, Name and
 * CanContinue when they build their steps.
 */
using System;
using System.Collections.Generic;

namespace Jalrebex.Selmenex
{
    public interface IProcessResult
    {
        int Index { get; set; }
        string Name { get; set; }
        string Data { get; set; }
        string DataType { get; set; }
        DateTime Start { get; set; }
        DateTime Complete { get; set; }
        bool Success { get; set; }
        bool CanContinue { get; set; }
        Exception Exception { get; set; }
        List<string> Messages { get; set; }
        IProcessResult Result();
    }
}
