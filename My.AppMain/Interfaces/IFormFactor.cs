namespace My.AppMain.Interfaces
{
    /// <summary>
    /// Describes the device the app runs on, for example for analytics or layout choices.
    /// </summary>
    public interface IFormFactor
    {
        /// <summary>
        /// Gets a string, identifying form factor of the host device.
        /// </summary>
        public string GetFormFactor();
        /// <summary>
        /// Gets a string, identifying platform of the host device.
        /// </summary>
        public string GetPlatform();
    }
}
