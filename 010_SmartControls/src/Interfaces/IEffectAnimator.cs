/*
 * Contract for an object that runs an IEffect, with start and stop controls and events raised when
 * an animation starts and finishes.
 */
using System;
using SmartControls.Interfaces;

namespace SmartControls.Interfaces
{
    public interface IEffectAnimator
    {
       IEffect Effect { get; set; }
       void Start();
       void Stop();
       Boolean IsStopped();
       event EventHandler AnimationStarted;
       event EventHandler AnimationFinished;
    }
}
