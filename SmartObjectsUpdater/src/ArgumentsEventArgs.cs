/*
 * Carries an array of argument strings as event data for subscribers.
 */
using System;

public sealed class ArgumentsEventArgs : EventArgs
{
    public string[] Arguments;

    public ArgumentsEventArgs(string[] arguments)
    {
        Arguments = arguments;
    }
}
