namespace RALLETO.NWT
{
    /// <summary>
    /// Enumeration of available Nwt statuses.
    /// </summary>
    enum NwtStatus
    {
        /// <summary>
        /// Nwt is disconnected.
        /// </summary>
        Disconnected = 0,
        /// <summary>
        /// Nwt is connected but login isn't done.
        /// </summary>
        Connected = 1,
        /// <summary>
        /// Nwt is connected and login is succeeded, so we can operate with the sensors.
        /// </summary>
        Online = 2,
        /// <summary>
        /// Nwt is busy with some operation.
        /// </summary>
        Busy = 3
    }
}
