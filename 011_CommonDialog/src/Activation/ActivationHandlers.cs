using System;

namespace CommonDialog.Activation
{
    /// <summary>
    /// Unknow is the default value, 0.
    /// </summary>
    public enum RejectReason { Unknow, WrongId, LockedId }

    public delegate void SuccessedActivationHandler(string serial);
    public delegate void ActivationRejectedHandler(RejectReason reason);
    public delegate void ActivationErrorHandler(Exception exception);
}
