/*
 * Reports a fixed "Web" form factor, and uses the runtime's OS version string as the platform; it
 * is marked browser-only.
 */
using System;
using System.Runtime.Versioning;

namespace My.Norrivan.Services
{
    [SupportedOSPlatform("browser")]
    public class FormFactor : My.AppMain.Interfaces.IFormFactor
    {
        public string GetFormFactor()
        {
            return "Web";
        }

        public string GetPlatform()
        {
            return Environment.OSVersion.ToString();
        }

    }
}
