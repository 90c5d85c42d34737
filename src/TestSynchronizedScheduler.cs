/*
 * Test scheduler that reports the local device clock as synchronized time, lets tests set
 * IsSynchronized by hand, and never contacts a server.
 */
using System;
using UnityEngine;


public class TestSynchronizedScheduler : SynchronizedScheduler
{
    public bool IsSynchronized = false;

    public new void Update()
    {
        base.Update();
    }
    public override DateTime GetSynchronizedTime()
    {
        return DateTime.Now;
    }

    public override bool IsTimeSynchronized()
    {
        return IsSynchronized;
    }

    protected override void SynchronizeTime()
    {
        
    }


    
}
