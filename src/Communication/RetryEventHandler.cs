namespace SyteVia.API.Common.Communication
{
    /// <summary>
    /// The wrapper for the <see cref="RetryEventArgs"/> event.
    /// </summary>
    /// <param name="sender">The object sending the event.</param>
    /// <param name="e">The event info.</param>
    public delegate void RetryEventHandler(object sender, RetryEventArgs e);
}
