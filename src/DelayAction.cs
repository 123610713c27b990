/*
 * Holds an end time, an untyped tag, and a callback taking this object.
 */
using System;

public class DelayAction  {

    public DateTime endTime;
    public object tag;
    /// <summary>
    /// The callback receives this instance, so it can read endTime and tag.
    /// </summary>
    public Action<DelayAction> delayAction;

    public DelayAction()
    {

    }
}
