namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;

    /// <summary>
    /// CustomNativeTemplateAd client interface.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Retrieves the custom native template id.
        /// </summary>
        string GetTemplateId();

        /// <summary>
        /// Gets the image corresponding to name as an array of Bytes.
        /// </summary>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Gets the list of string asset names.
        /// </summary>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets the text corresponding to key.
        /// </summary>
        string GetText(string key);

        /// <summary>
        /// Records a click on the asset corresponding to assetName.
        /// </summary>
        void PerformClick(string assetName);

        /// <summary>
        /// Records an impression of the ad.
        /// </summary>
        void RecordImpression();
    }
}
