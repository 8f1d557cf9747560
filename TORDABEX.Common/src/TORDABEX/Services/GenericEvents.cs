namespace TORDABEX.Services
{
    /// <summary>
    /// Event delegate for a callback with the remote server's response
    /// </summary>
    public delegate void ClientAsyncResultEventHandler(object sender, ClientAsyncResultEventArgs e);

    /// <summary>
    /// Raised when the gateway pushes new notifications to a subscribed client.
    /// </summary>
    public delegate void ClientNotifiedEventHandler(object sender, ClientNotifiedEventArgs e);

    /// <summary>
    /// Carries exceptions that the server forwards to the client.
    /// </summary>
    public delegate void ExceptionsHandler(object sender, ExceptionsArg e);

    public delegate void FifthLayerEventHandler(object sender, FifthLayerEventArgs e);
}
