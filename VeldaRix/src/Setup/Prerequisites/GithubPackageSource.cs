/*
 * Names a release source by repository, with an optional asset name filter; the one-argument
 * constructor leaves the filter as an empty string.
 */
namespace VeldaRix.Setup.Prerequisites
{
    public class GithubPackageSource
    {
        public string Repository { get; set; }
        public string AssetNameFilter { get; set; }

        public GithubPackageSource(string repository, string assetNameFilter)
        {
            Repository = repository;
            AssetNameFilter = assetNameFilter;
        }

        public GithubPackageSource(string repository)
        {
            Repository = repository;
            AssetNameFilter = string.Empty;
        }
    }
}
