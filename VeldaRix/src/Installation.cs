/*
 * Groups the chosen disk, image, edition, drivers, UEFI package and options that SetupProcess
 * reads when it runs.
 */
namespace VeldaRix
{
    public class Installation
    {
        #region Installation Elements
        public Disk disk;
        public Image image;
        public ImageEdition imageEdition;
        public DriversPackage driversPackage;
        public UEFIPackage uefiPackage;
        public InstallOptions installOptions;
        #endregion
    }
}
