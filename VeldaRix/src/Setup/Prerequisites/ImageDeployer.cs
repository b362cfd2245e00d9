/*
 * Names the ways an image can be deployed, and FfuImageEdition selects DismFfuProvider.
 */
using NLog;
using VeldaRix.Wrappers;

namespace VeldaRix.Setup.Prerequisites
{
    public enum ImageDeployer
    {
        WIMGAPI,
        wimlib,
        DismFfuProvider,
    }
}
