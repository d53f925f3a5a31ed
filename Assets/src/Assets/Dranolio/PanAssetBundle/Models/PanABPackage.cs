/*
 * Groups asset bundle definitions under a package identifier and sums their file sizes.
 */
using System;

namespace Assets.Dranolio.PanAssetBundle.Models
{
    [Serializable]
    public class PanABPackage
    {
        public PanABPackageIdentifiers ABPackageIdentifier;

        public PanABDefinition[] ABDefinitions;
        public bool LoadManually;

        public PanABPackage()
        {
        }

        /// <summary>
        /// An empty array gives 0. Sizes 100 and 250 give 350, but a single -1 gives -1.
        /// </summary>
        public int GetTotalFileSize()
        {
            int totalFileSize = 0;

            foreach (PanABDefinition abDefinition in ABDefinitions)
            {
                if (abDefinition.FileSize == -1)
                {
                    return -1;
                }

                totalFileSize += abDefinition.FileSize;
            }

            return totalFileSize;
        }
    }
}
