using System;

/// <summary>
/// Extension to EventArgs carrying a boolean result
/// </summary>
internal class ResultEventArgs : EventArgs
{
    /// <summary>
    /// Readonly, so the result is fixed at construction and the same for every subscriber.
    /// </summary>
    private readonly bool _result;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="result">Result</param>
    internal ResultEventArgs(bool result)
    {
        _result = result;
    }

    /// <summary>
    /// Gets the result
    /// </summary>
    internal bool Result
    {
        get { return _result; }
    }
}
